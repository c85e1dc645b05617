// Stand-in for AndroidX.AppCompat.Widget.Toolbar (AndroidX): the app bar; the device screen shows its title.
using Android.Content;
using Android.Util;
using Android.Views;
using StandIn;

namespace AndroidX.AppCompat.Widget
{
    [Android.Runtime.Register("androidx.appcompat.widget.Toolbar")]
    public partial class Toolbar : ViewGroup
    {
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

        /// <summary>
        /// This stub ignores the style attribute, unlike AndroidX, which applies it.
        /// </summary>
        public Toolbar(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs)
        {
        }

        public string Title { get; set; }
        public string Subtitle { get; set; }

        public void SetTitle(int resId) => Title = Phone.Require().Res.GetString(resId);
    }
}
