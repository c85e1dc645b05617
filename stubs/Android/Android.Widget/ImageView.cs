// Stand-in for Android.Widget.ImageView and ImageButton (Mono.Android): keeps the image it shows (a resource,
// a drawable or a file Uri) so the device screen can name it.
using Android.Content;
using Android.Util;
using StandIn;

namespace Android.Widget
{
    public partial class ImageView : Android.Views.View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            if (attrs != null)
                ImageResource = Phone.Require().Res.Ref(attrs.GetAttributeValue(Res.AndroidNs.NamespaceName, "src"));
        }

        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs)
        {
        }

        /// <summary>The drawable resource shown (0 for none).</summary>
        public int ImageResource { get; private set; }

        /// <summary>The Uri shown (set by SetImageURI or an image loader).</summary>
        public Android.Net.Uri ImageUri { get; private set; }

        public void SetImageResource(int resId)
        {
            ImageResource = resId;
            ImageUri = null;
        }

        public void SetImageURI(Android.Net.Uri uri)
        {
            ImageUri = uri;
            ImageResource = 0;
        }
    }

    public partial class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context)
        {
            Clickable = true;
        }

        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Clickable = true;
        }
    }
}
