// Stand-in for Android.Content.Res.Resources (Mono.Android): strings, arrays, colours and drawables of the app.
using System;
using Android.Graphics.Drawables;
using StandIn;

namespace Android.Content.Res
{
    public partial class Resources : Java.Lang.Object
    {
        readonly Context context;

        internal Resources(Context context)
        {
            this.context = context;
        }

        public partial class NotFoundException : Exception
        {
            public NotFoundException()
            {
            }

            public NotFoundException(string message) : base(message)
            {
            }
        }

        public partial class Theme : Java.Lang.Object
        {
        }

        /// <summary>
        /// Every call returns a new, empty Configuration. Android returns the device's current
        /// configuration.
        /// </summary>
        public Configuration Configuration => new Configuration();

        public string GetString(int id) => Phone.Require().Res.GetString(id);

        public string[] GetStringArray(int id) => Phone.Require().Res.GetStringArray(id);

        public int GetColor(int id) => Phone.Require().Res.GetColor(id);

        public int GetColor(int id, Theme theme) => GetColor(id);

        public Drawable GetDrawable(int id)
        {
            var res = Phone.Require().Res;
            if (!res.TryName(id, out string type, out _))
                throw new NotFoundException($"Resource ID #0x{id:x}");
            return new Drawable(id);
        }

        public Drawable GetDrawable(int id, Theme theme) => GetDrawable(id);
    }

    public partial class Configuration : Java.Lang.Object
    {
    }
}
