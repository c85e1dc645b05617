// Stand-in for Android.OS.Bundle and IParcelable (Mono.Android).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Android.OS
{
    /// <summary>Marker for objects an intent or bundle can carry (Intent, Bundle, Android.Net.Uri).</summary>
    public partial interface IParcelable
    {
    }

    public partial class Bundle : Java.Lang.Object, IParcelable
    {
        readonly Dictionary<string, object> map = new Dictionary<string, object>();

        public Bundle()
        {
        }

        internal void Put(string key, object value) => map[key] = value;

        public string GetString(string key) => map.TryGetValue(key, out var v) && v != null ? Convert.ToString(v, CultureInfo.InvariantCulture) : null;
        public Java.Lang.Object GetParcelable(string key) => map.TryGetValue(key, out var v) ? v as Java.Lang.Object : null;
    }
}
