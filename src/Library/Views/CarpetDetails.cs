using Android.Content;
using Android.Text;
using Android.Util;
using Android.Widget;

namespace Warehouse.Library.Views
{
    /// <summary>
    /// Adds no members. Each constructor forwards to the matching CarpetFeature constructor, which
    /// calls Initialize.
    /// </summary>
    class CarpetDetails : CarpetFeature
    {

        public CarpetDetails(Context context) : base(context)
        {
        }

        public CarpetDetails(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public CarpetDetails(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

    }
}
