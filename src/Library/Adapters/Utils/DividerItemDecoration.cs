/*
 * Paints the given drawable as a horizontal line under each row of a RecyclerView. OnDrawOver
 * draws after the rows, so each line lies on top of whatever is drawn just below that row.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using AndroidX.RecyclerView.Widget;

namespace Warehouse.Library.Adapters.Utils
{
    /// <summary>
    /// Draws the given drawable as a divider under every row of a list.
    /// </summary>
    public class DividerItemDecoration : RecyclerView.ItemDecoration
    {
        private readonly Drawable divider;

        public DividerItemDecoration(Drawable divider)
        {
            this.divider = divider;
        }

        public override void OnDrawOver(Canvas c, RecyclerView parent, RecyclerView.State state)
        {
            int left = parent.PaddingLeft;
            int right = parent.Width - parent.PaddingRight;

            for (int i = 0; i < parent.ChildCount; i++)
            {
                var child = parent.GetChildAt(i);
                // Each line spans the list's padded width and starts at the child's bottom edge,
                // IntrinsicHeight pixels tall. Only children laid out at the moment get a line,
                // the last one included.
                int top = child.Bottom;
                divider.SetBounds(left, top, right, top + divider.IntrinsicHeight);
                divider.Draw(c);
            }
        }
    }
}
