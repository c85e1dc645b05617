// Stand-in for AndroidX.AppCompat.App.AppCompatActivity and ActionBar (AndroidX): the support action bar is the
// Toolbar set with SetSupportActionBar; the activity title shows in it.
using Android.Views;
using AndroidX.AppCompat.Widget;

namespace AndroidX.AppCompat.App
{
    public partial class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity
    {
        ActionBar actionBar;

        public AppCompatActivity()
        {
        }

        public ActionBar SupportActionBar => actionBar;

        internal Toolbar SupportToolbar => actionBar?.Toolbar;

        public void SetSupportActionBar(Toolbar toolbar)
        {
            if (toolbar == null)
            {
                actionBar = null;
                return;
            }
            actionBar = new ActionBar(this, toolbar);
            if (toolbar.Title == null)
                toolbar.Title = Title;
        }

        internal override void OnTitleChanged(string value)
        {
            if (actionBar != null)
                actionBar.Toolbar.Title = value;
        }
    }

    public partial class ActionBar : Java.Lang.Object
    {
        readonly AppCompatActivity activity;

        internal ActionBar(AppCompatActivity activity, Toolbar toolbar)
        {
            this.activity = activity;
            Toolbar = toolbar;
        }

        internal Toolbar Toolbar { get; }

        public string Title
        {
            get => Toolbar.Title;
            set => Toolbar.Title = value;
        }

        public string Subtitle
        {
            get => Toolbar.Subtitle;
            set => Toolbar.Subtitle = value;
        }

        public void SetTitle(int resId) => Toolbar.SetTitle(resId);

        public bool IsShowing => Toolbar.Visibility == ViewStates.Visible;

        public bool DisplayHomeAsUp { get; private set; }

        /// <summary>
        /// This stub only records the flag, while AndroidX also shows the up arrow in the bar.
        /// </summary>
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => DisplayHomeAsUp = showHomeAsUp;
        /// <summary>
        /// The id is ignored in this stub, while AndroidX sets the icon that the action bar shows.
        /// </summary>
        public void SetIcon(int resId) { }
        public void Show() => Toolbar.Visibility = ViewStates.Visible;
        public void Hide() => Toolbar.Visibility = ViewStates.Gone;
    }
}
