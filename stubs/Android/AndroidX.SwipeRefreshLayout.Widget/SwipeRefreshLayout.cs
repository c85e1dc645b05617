// Stand-in for AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout (AndroidX): a pull (the shell's `pull ID`)
// sets Refreshing and raises Refresh.
using System;
using Android.Content;
using Android.Util;

namespace AndroidX.SwipeRefreshLayout.Widget
{
    [Android.Runtime.Register("androidx.swiperefreshlayout.widget.SwipeRefreshLayout")]
    public partial class SwipeRefreshLayout : Android.Views.ViewGroup
    {
        public const int Default = 1;

        public SwipeRefreshLayout(Context context) : base(context)
        {
        }

        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public bool Refreshing { get; set; }

        public int[] ColorSchemeColors { get; private set; }

        public event EventHandler Refresh;

        public void SetColorSchemeColors(params int[] colors) => ColorSchemeColors = colors;

        /// <summary>
        /// This is ignored here, where AndroidX changes how far the user must pull before a refresh
        /// starts.
        /// </summary>
        public void SetDistanceToTriggerSync(int distance)
        {
        }

        public void SetSize(int size)
        {
        }

        /// <summary>The user's pull-down gesture.</summary>
        internal bool Pull()
        {
            if (!Enabled)
                return false;
            Refreshing = true;
            Refresh?.Invoke(this, EventArgs.Empty);
            return true;
        }
    }
}
