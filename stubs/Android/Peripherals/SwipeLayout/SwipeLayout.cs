// Stand-in for AndroidSwipeLayout's SwipeLayout (com.daimajia.swipe.SwipeLayout): a row that keeps its open state.
using System;

namespace AndroidSwipeLayout
{
    [Android.Runtime.Register("com.daimajia.swipe.SwipeLayout")]
    public partial class SwipeLayout : Android.Widget.FrameLayout
    {
        public enum ShowMode
        {
            LayDown,
        }

        public enum Status
        {
            Open,
            Close,
        }

        Status status = Status.Close;

        public SwipeLayout(Android.Content.Context context) : base(context)
        {
        }

        public SwipeLayout(Android.Content.Context context, Android.Util.IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<OpenedEventArgs> Opened;

        public event EventHandler<ClosedEventArgs> Closed;

        /// <summary>How the hidden part is revealed; nothing is drawn here, so it changes nothing.</summary>
        public void SetShowMode(ShowMode mode)
        {
        }

        /// <summary>
        /// Switches at once and raises Opened synchronously, while the library slides the row and
        /// reports the open state when the drag settles.
        /// </summary>
        public void Open()
        {
            if (status == Status.Open)
                return;
            status = Status.Open;
            Opened?.Invoke(this, new OpenedEventArgs(this));
        }

        public void Close()
        {
            if (status == Status.Close)
                return;
            status = Status.Close;
            Closed?.Invoke(this, new ClosedEventArgs(this));
        }

        public partial class OpenedEventArgs : EventArgs
        {
            public OpenedEventArgs(SwipeLayout layout)
            {
                Layout = layout;
            }

            public SwipeLayout Layout { get; }
        }

        public partial class ClosedEventArgs : EventArgs
        {
            public ClosedEventArgs(SwipeLayout layout)
            {
                Layout = layout;
            }

            public SwipeLayout Layout { get; }
        }
    }
}
