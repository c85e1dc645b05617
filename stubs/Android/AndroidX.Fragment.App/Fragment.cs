// Stand-in for AndroidX.Fragment.App.Fragment (AndroidX): lifecycle run by its FragmentManager (OnAttach, OnCreate,
// OnCreateView, OnViewCreated, OnStart, OnResume, OnPause, OnStop, OnDestroyView, OnDestroy), options menu,
// activity results, resources.
using System;
using Android.Content;
using Android.OS;
using Android.Views;
using StandIn;

namespace AndroidX.Fragment.App
{
    public partial class Fragment : Java.Lang.Object
    {
        internal enum State { None, Created, ViewCreated, Started, Resumed }

        internal State LifeState = State.None;
        internal int ContainerId;
        bool hasOptionsMenu;

        public Fragment()
        {
        }

        public Fragment(int contentLayoutId)
        {
            ContentLayoutId = contentLayoutId;
        }

        internal int ContentLayoutId { get; }

        public FragmentActivity Activity { get; internal set; }

        public Context Context => Activity;

        public FragmentManager FragmentManager => Activity?.SupportFragmentManager;

        public View View { get; internal set; }

        public string Tag { get; internal set; }

        public int Id => ContainerId;

        public Bundle Arguments { get; set; }

        public bool IsAdded => Activity != null && FragmentManager != null && FragmentManager.IsAdded(this);

        /// <summary>
        /// Unlike AndroidX, this stub does not check that the view is attached to a window.
        /// </summary>
        public bool IsVisible => IsAdded && View != null && View.Visibility == ViewStates.Visible && !IsHidden;

        public bool IsHidden { get; internal set; }

        public bool HasOptionsMenu
        {
            get => hasOptionsMenu;
            set
            {
                if (hasOptionsMenu == value)
                    return;
                hasOptionsMenu = value;
                if (IsAdded && !IsHidden)
                    Activity.InvalidateOptionsMenu();
            }
        }

        public bool MenuVisibility { get; set; } = true;

        public Android.Content.Res.Resources Resources => RequireContext().Resources;

        public LayoutInflater LayoutInflater => LayoutInflater.From(RequireContext());

        public FragmentActivity RequireActivity() => Activity ?? throw new InvalidOperationException($"Fragment {this} not attached to an activity.");

        public Context RequireContext() => RequireActivity();

        public string GetString(int resId) => RequireContext().GetString(resId);

        public void StartActivity(Intent intent) => Phone.Require().StartActivity(intent, RequireActivity(), null, -1);

        public void StartActivityForResult(Intent intent, int requestCode) => Phone.Require().StartActivity(intent, RequireActivity(), this, requestCode);

        public virtual void OnAttach(Context context) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return ContentLayoutId != 0 ? inflater.Inflate(ContentLayoutId, container, false) : null;
        }

        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }
        public virtual void OnHiddenChanged(bool hidden) { }
        public virtual void OnActivityResult(int requestCode, int resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }
        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) { }
        public virtual void OnPrepareOptionsMenu(IMenu menu) { }
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnSaveInstanceState(Bundle outState) { }

        public override string ToString() => GetType().Name + (Tag != null ? " (" + Tag + ")" : "");
    }
}
