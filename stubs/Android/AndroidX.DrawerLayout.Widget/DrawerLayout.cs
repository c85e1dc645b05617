// Stand-in for AndroidX.DrawerLayout.Widget.DrawerLayout (AndroidX): holds the main content and a navigation
// drawer that opens and closes; listeners hear it.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;

namespace AndroidX.DrawerLayout.Widget
{
    [Android.Runtime.Register("androidx.drawerlayout.widget.DrawerLayout")]
    public partial class DrawerLayout : ViewGroup
    {
        readonly List<IDrawerListener> listeners = new List<IDrawerListener>();

        public DrawerLayout(Context context) : base(context)
        {
        }

        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public DrawerLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs)
        {
        }

        public bool IsOpen { get; private set; }

        public partial interface IDrawerListener
        {
            void OnDrawerClosed(View drawerView);
            void OnDrawerOpened(View drawerView);
            void OnDrawerSlide(View drawerView, float slideOffset);
            void OnDrawerStateChanged(int newState);
        }

        public partial class DrawerOpenedEventArgs : EventArgs
        {
            public DrawerOpenedEventArgs(View drawerView)
            {
                DrawerView = drawerView;
            }

            public View DrawerView { get; }
        }

        public partial class DrawerClosedEventArgs : EventArgs
        {
            public DrawerClosedEventArgs(View drawerView)
            {
                DrawerView = drawerView;
            }

            public View DrawerView { get; }
        }

        public event EventHandler<DrawerOpenedEventArgs> DrawerOpened;
        public event EventHandler<DrawerClosedEventArgs> DrawerClosed;

        public void AddDrawerListener(IDrawerListener listener) => listeners.Add(listener);

        /// <summary>The drawer: the last child (the NavigationView in the usual layout).</summary>
        View DrawerView => ChildCount > 1 ? GetChildAt(ChildCount - 1) : null;

        /// <summary>
        /// This stub ignores the gravity and view arguments: one flag stands for every drawer, and
        /// it opens at once with no slide, while AndroidX opens the matching drawer with an
        /// animation.
        /// </summary>
        public void OpenDrawer(int gravity) => SetOpen(true);
        public void OpenDrawer(View drawerView) => SetOpen(true);
        public void CloseDrawer(int gravity) => SetOpen(false);
        public void CloseDrawer(View drawerView) => SetOpen(false);
        public void CloseDrawers() => SetOpen(false);
        public bool IsDrawerOpen(int drawerGravity) => IsOpen;
        public bool IsDrawerOpen(View drawer) => IsOpen;

        void SetOpen(bool open)
        {
            if (IsOpen == open)
                return;
            IsOpen = open;
            var view = DrawerView;
            // This stub reports only opened and closed, unlike AndroidX, which also calls
            // OnDrawerSlide and OnDrawerStateChanged.
            foreach (var listener in listeners.ToArray())
            {
                if (open)
                    listener.OnDrawerOpened(view);
                else
                    listener.OnDrawerClosed(view);
            }
            if (open)
                DrawerOpened?.Invoke(this, new DrawerOpenedEventArgs(view));
            else
                DrawerClosed?.Invoke(this, new DrawerClosedEventArgs(view));
        }
    }
}
