// Stand-in for Android.App.Activity (Mono.Android): content view, title, options menu, lifecycle run by the
// device (OnCreate, OnStart, OnResume, OnPause, OnStop, OnDestroy), starting activities, results and Finish.
using System;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using StandIn;

namespace Android.App
{
    public partial class Activity : ContextThemeWrapper
    {
        internal enum State { New, Created, Started, Resumed, Paused, Stopped, Destroyed }

        FrameLayout content;
        Window window;
        string title;
        MenuImpl optionsMenu;
        bool menuDirty = true;
        internal State LifeState = State.New;
        internal Result ResultCode = Result.Canceled;
        internal Intent ResultData;
        internal Activity Caller;
        internal object CallerFragment;
        internal int RequestCode = -1;

        public Activity()
        {
        }

        public Intent Intent { get; set; }

        public Application Application => Phone.Require().Application;

        public virtual string Title
        {
            get
            {
                if (title == null)
                {
                    string label = GetType().GetCustomAttribute<ActivityAttribute>()?.Label;
                    // Without an Activity label, the title here falls back to the class name;
                    // Android uses the application's label instead.
                    title = label == null ? GetType().Name : Phone.Require().Res.Text(label);
                }
                return title;
            }
            set
            {
                title = value;
                OnTitleChanged(value);
            }
        }

        public Java.Lang.ICharSequence TitleFormatted
        {
            get => new Android.Text.SpannableString(Title);
            set => Title = value?.ToString();
        }

        public void SetTitle(int titleId) => Title = Phone.Require().Res.GetString(titleId);

        internal virtual void OnTitleChanged(string value)
        {
        }

        /// <summary>The window's content frame (android:id/content).</summary>
        internal FrameLayout Content
        {
            get
            {
                if (content == null)
                    content = new FrameLayout(this) { Id = Android.Resource.Id.Content };
                return content;
            }
        }

        public Window Window => window ?? (window = new Window(Content));

        public LayoutInflater LayoutInflater => LayoutInflater.From(this);

        public MenuInflater MenuInflater => new MenuInflater(this);

        public bool IsFinishing { get; private set; }

        public virtual void SetContentView(int layoutResID)
        {
            Content.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, Content, true);
        }

        public virtual void SetContentView(View view)
        {
            Content.RemoveAllViews();
            Content.AddView(view);
        }

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public View FindViewById(int id) => Content.FindViewById(id);

        /// <summary>Runs at once on the main thread, otherwise posts to it.</summary>
        public void RunOnUiThread(Action action)
        {
            var loop = Phone.Require().Loop;
            if (loop.IsMainThread)
                action();
            else
                loop.Enqueue(action);
        }

        public override void StartActivity(Intent intent) => Phone.Require().StartActivity(intent, this, null, -1);

        public virtual void StartActivityForResult(Intent intent, int requestCode) => Phone.Require().StartActivity(intent, this, null, requestCode);

        public void StartActivityForResult(Type type, int requestCode) => StartActivityForResult(new Intent(this, type), requestCode);

        public void SetResult(Result resultCode)
        {
            ResultCode = resultCode;
            ResultData = null;
        }

        public void SetResult(Result resultCode, Intent data)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        public virtual void Finish()
        {
            if (IsFinishing)
                return;
            IsFinishing = true;
            var phone = Phone.Require();
            phone.Loop.Enqueue(() => phone.FinishActivity(this));
        }

        /// <summary>
        /// These base lifecycle methods do nothing and never check that overrides call them;
        /// Android throws SuperNotCalledException when an override skips the base call.
        /// </summary>
        protected internal virtual void OnCreate(Bundle savedInstanceState) { }
        protected internal virtual void OnPostCreate(Bundle savedInstanceState) { }
        protected internal virtual void OnStart() { }
        protected internal virtual void OnRestart() { }
        protected internal virtual void OnResume() { }
        protected internal virtual void OnPostResume() { }
        protected internal virtual void OnPause() { }
        protected internal virtual void OnStop() { }
        protected internal virtual void OnDestroy() { }
        protected internal virtual void OnSaveInstanceState(Bundle outState) { }
        protected internal virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

        public virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;

        public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void OnBackPressed() => Finish();

        /// <summary>Marks the options menu for rebuilding; it is rebuilt on the main thread.</summary>
        public virtual void InvalidateOptionsMenu()
        {
            if (menuDirty)
                return;
            menuDirty = true;
            Phone.Require().Loop.Enqueue(() => BuildOptionsMenu());
        }

        internal MenuImpl BuildOptionsMenu()
        {
            if (!menuDirty && optionsMenu != null)
                return optionsMenu;
            menuDirty = false;
            var menu = new MenuImpl();
            if (LifeState == State.Destroyed)
                return optionsMenu = menu;
            bool show = OnCreateOptionsMenu(menu);
            show |= CreateFragmentMenus(menu);
            if (show)
                OnPrepareOptionsMenu(menu);
            optionsMenu = show ? menu : new MenuImpl();
            return optionsMenu;
        }

        internal virtual bool CreateFragmentMenus(IMenu menu) => false;

        /// <summary>A chosen menu item goes to the activity first, then to the fragments.</summary>
        internal bool DispatchOptionsItemSelected(IMenuItem item)
        {
            if (OnOptionsItemSelected(item))
                return true;
            return FragmentsOptionsItemSelected(item);
        }

        internal virtual bool FragmentsOptionsItemSelected(IMenuItem item) => false;

        internal virtual void DispatchFragments(State state)
        {
        }

        internal void PerformCreate()
        {
            // OnCreate always receives null here, even where Android would pass the saved-state
            // bundle of a recreated activity.
            OnCreate(null);
            LifeState = State.Created;
            DispatchFragments(State.Created);
        }

        internal void PerformStart()
        {
            OnStart();
            LifeState = State.Started;
            DispatchFragments(State.Started);
        }

        internal void PerformRestart()
        {
            OnRestart();
            PerformStart();
        }

        internal void PerformResume()
        {
            OnResume();
            LifeState = State.Resumed;
            DispatchFragments(State.Resumed);
            OnPostResume();
            menuDirty = false;
            InvalidateOptionsMenu();
        }

        internal void PerformPause()
        {
            if (LifeState != State.Resumed)
                return;
            DispatchFragments(State.Paused);
            OnPause();
            LifeState = State.Paused;
        }

        internal void PerformStop()
        {
            if (LifeState != State.Paused && LifeState != State.Started)
                return;
            DispatchFragments(State.Stopped);
            OnStop();
            LifeState = State.Stopped;
        }

        internal void PerformDestroy()
        {
            if (LifeState == State.Destroyed)
                return;
            PerformPause();
            PerformStop();
            DispatchFragments(State.Destroyed);
            OnDestroy();
            LifeState = State.Destroyed;
        }

        internal void DeliverResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
    }
}
