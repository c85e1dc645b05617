// Stand-in for AndroidX.CardView.Widget.CardView (AndroidX): a frame.
using Android.Content;
using Android.Util;

namespace AndroidX.CardView.Widget
{
    [Android.Runtime.Register("androidx.cardview.widget.CardView")]
    public partial class CardView : Android.Widget.FrameLayout
    {
        public CardView(Context context) : base(context)
        {
        }

        public CardView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
