// Stand-in for Android.Views.Window (Mono.Android): flags and soft-input mode are kept, nothing else happens.

namespace Android.Views
{
    public partial class Window : Java.Lang.Object
    {
        internal Window(View decor)
        {
            DecorView = decor;
        }

        public View DecorView { get; }
        public SoftInput SoftInputMode { get; private set; }
        public WindowManagerFlags Flags { get; private set; }

        /// <summary>
        /// Only stored here; on Android the mode also sets how the window adjusts for the keyboard.
        /// </summary>
        public void SetSoftInputMode(SoftInput mode) => SoftInputMode = mode;
        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Flags = (Flags & ~mask) | (flags & mask);
    }
}
