// Stand-in for Android.Graphics (Mono.Android): Color, Canvas, Rect and Drawable. Nothing is drawn; views keep
// what they were given so the device screen can show it.
using System.Globalization;

namespace Android.Graphics
{
    public partial struct Color
    {
        readonly int argb;

        public Color(int argb)
        {
            this.argb = argb;
        }

        public Color(byte r, byte g, byte b) : this(r, g, b, 255)
        {
        }

        public Color(int r, int g, int b, int a)
        {
            argb = (a & 0xFF) << 24 | (r & 0xFF) << 16 | (g & 0xFF) << 8 | (b & 0xFF);
        }

        public byte A => (byte)(argb >> 24);
        public byte R => (byte)(argb >> 16);
        public byte G => (byte)(argb >> 8);
        public byte B => (byte)argb;

        public int ToArgb() => argb;

        public static Color Black => new Color(unchecked((int)0xFF000000));
        public static Color White => new Color(unchecked((int)0xFFFFFFFF));
        public static Color Red => new Color(unchecked((int)0xFFFF0000));
        public static Color Orange => new Color(unchecked((int)0xFFFFA500));
        public static Color Transparent => new Color(0);

        /// <summary>#RGB, #RRGGBB or #AARRGGBB.</summary>
        public static Color ParseColor(string colorString)
        {
            // Unlike Android's parseColor, which needs a leading # and six or eight digits (or a
            // colour name), this also accepts #RGB and #ARGB and a missing #. For example, "#f80"
            // widens to "ff8800" and becomes 0xFFFF8800.
            string s = colorString.Trim().TrimStart('#');
            if (s.Length == 3 || s.Length == 4)
            {
                string wide = "";
                foreach (char c in s)
                    wide += new string(c, 2);
                s = wide;
            }
            uint value = uint.Parse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            if (s.Length == 6)
                value |= 0xFF000000;
            return new Color(unchecked((int)value));
        }

        public static implicit operator int(Color color) => color.argb;

        public override string ToString() => "#" + ((uint)argb).ToString("X8", CultureInfo.InvariantCulture);
    }

    public partial class Canvas : Java.Lang.Object
    {
    }

    public partial class Rect : Java.Lang.Object
    {
        public int Left, Top, Right, Bottom;

        public Rect()
        {
        }

        public Rect(int left, int top, int right, int bottom)
        {
            Set(left, top, right, bottom);
        }

        public void Set(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }
}

namespace Android.Graphics.Drawables
{
    public partial class Drawable : Java.Lang.Object
    {
        public Drawable()
        {
        }

        internal Drawable(int resourceId)
        {
            ResourceId = resourceId;
        }

        /// <summary>The drawable resource it was loaded from (0 when made in code).</summary>
        public int ResourceId { get; }

        public Rect Bounds { get; private set; } = new Rect();
        /// <summary>
        /// This is fixed at 1 here. Android's base Drawable reports -1, meaning no intrinsic size.
        /// </summary>
        public virtual int IntrinsicHeight => 1;

        public void SetBounds(int left, int top, int right, int bottom) => Bounds = new Rect(left, top, right, bottom);

        public virtual void Draw(Canvas canvas)
        {
        }
    }

    public partial class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }
}
