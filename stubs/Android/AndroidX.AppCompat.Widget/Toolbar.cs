// Stand-in for AndroidX.AppCompat.Widget.Toolbar (AndroidX): the app bar; the device screen shows its title.
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using StandIn;

namespace AndroidX.AppCompat.Widget
{
    [Android.Runtime.Register("androidx.appcompat.widget.Toolbar")]
    public partial class Toolbar : ViewGroup
    {
        IOnClickListener navigationListener;

        public Toolbar(Context context) : base(context)
        {
        }

        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            if (attrs != null)
            {
                var res = Phone.Require().Res;
                Title = res.Text(attrs.GetAttributeValue(null, "title"));
                Subtitle = res.Text(attrs.GetAttributeValue(null, "subtitle"));
            }
        }

        public Toolbar(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs)
        {
        }

        public string Title { get; set; }
        public string Subtitle { get; set; }
        public int NavigationIconResource { get; private set; }

        public void SetTitle(int resId) => Title = Phone.Require().Res.GetString(resId);
        public void SetSubtitle(int resId) => Subtitle = Phone.Require().Res.GetString(resId);
        public void SetNavigationIcon(int resId) => NavigationIconResource = resId;

        public event EventHandler<NavigationClickEventArgs> NavigationClick;

        public void SetNavigationOnClickListener(IOnClickListener listener) => navigationListener = listener;

        /// <summary>A tap on the navigation (up / drawer) button.</summary>
        internal bool PerformNavigationClick()
        {
            if (navigationListener != null)
            {
                navigationListener.OnClick(this);
                return true;
            }
            if (NavigationClick != null)
            {
                NavigationClick(this, new NavigationClickEventArgs(this));
                return true;
            }
            return false;
        }

        public partial class NavigationClickEventArgs : EventArgs
        {
            public NavigationClickEventArgs(View view)
            {
                View = view;
            }

            public View View { get; }
        }
    }
}
