// Stand-in for AndroidX.Core.Widget.ContentLoadingProgressBar (AndroidX): Show makes it visible, Hide takes it away.
using Android.Content;
using Android.Util;
using Android.Views;

namespace AndroidX.Core.Widget
{
    [Android.Runtime.Register("androidx.core.widget.ContentLoadingProgressBar")]
    public partial class ContentLoadingProgressBar : Android.Widget.ProgressBar
    {
        public ContentLoadingProgressBar(Context context) : base(context)
        {
        }

        public ContentLoadingProgressBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// This stub shows the bar at once, while AndroidX waits a short delay before showing it.
        /// </summary>
        public void Show() => Visibility = ViewStates.Visible;

        public void Hide() => Visibility = ViewStates.Gone;
    }
}
