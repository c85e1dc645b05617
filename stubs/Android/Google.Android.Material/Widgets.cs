// Stand-in for Google Material widgets (Material): FloatingActionButton, TabLayout
// and Snackbar (Show prints "[toast] text").
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using StandIn;

namespace Google.Android.Material.FloatingActionButton
{
    [global::Android.Runtime.Register("com.google.android.material.floatingactionbutton.FloatingActionButton")]
    public partial class FloatingActionButton : ImageButton
    {
        public FloatingActionButton(Context context) : base(context)
        {
        }

        public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public void Show() => Visibility = ViewStates.Visible;

        public void Hide() => Visibility = ViewStates.Gone;
    }
}

namespace Google.Android.Material.Tabs
{
    [global::Android.Runtime.Register("com.google.android.material.tabs.TabLayout")]
    public partial class TabLayout : HorizontalScrollView
    {
        public TabLayout(Context context) : base(context)
        {
        }

        public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// Empty body: no tabs are built from the pager's adapter and nothing is linked, unlike
        /// Material, which fills the tabs and keeps them in step with the pager.
        /// </summary>
        public void SetupWithViewPager(AndroidX.ViewPager.Widget.ViewPager viewPager, bool autoRefresh)
        {
        }
    }
}

namespace Google.Android.Material.Snackbar
{
    public partial class Snackbar : Java.Lang.Object
    {
        public const int LengthIndefinite = -2;

        string text;
        string actionText;
        Action<View> action;

        Snackbar(View view, string text, int duration)
        {
            View = view;
            this.text = text;
            Duration = duration;
        }

        public View View { get; }
        public int Duration { get; set; }

        public static Snackbar Make(View view, string text, int duration) => new Snackbar(view, text, duration);

        public static Snackbar Make(View view, int resId, int duration) => Make(view, Phone.Require().Res.GetString(resId), duration);

        public Snackbar SetText(string message)
        {
            text = message;
            return this;
        }

        public Snackbar SetAction(string text, Action<View> clickHandler)
        {
            actionText = text;
            action = clickHandler;
            return this;
        }

        public Snackbar SetAction(int resId, Action<View> clickHandler) => SetAction(Phone.Require().Res.GetString(resId), clickHandler);

        /// <summary>
        /// Only logs the text: no bar appears and the action given to SetAction is never offered,
        /// unlike Material.
        /// </summary>
        public void Show() => Phone.Require().Log("[toast] " + text);

        public void Dismiss()
        {
        }
    }
}
