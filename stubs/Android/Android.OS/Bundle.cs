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

        public Bundle(Bundle other)
        {
            PutAll(other);
        }

        internal void Put(string key, object value) => map[key] = value;

        public int Size() => map.Count;
        public bool ContainsKey(string key) => map.ContainsKey(key);
        public void Remove(string key) => map.Remove(key);
        public void Clear() => map.Clear();

        public void PutAll(Bundle other)
        {
            if (other == null)
                return;
            foreach (var kv in other.map)
                map[kv.Key] = kv.Value;
        }

        public void PutString(string key, string value) => map[key] = value;
        public void PutInt(string key, int value) => map[key] = value;
        public void PutLong(string key, long value) => map[key] = value;
        public void PutBoolean(string key, bool value) => map[key] = value;
        public void PutFloat(string key, float value) => map[key] = value;

        public string GetString(string key) => map.TryGetValue(key, out var v) && v != null ? Convert.ToString(v, CultureInfo.InvariantCulture) : null;
        public string GetString(string key, string defaultValue) => GetString(key) ?? defaultValue;
        public int GetInt(string key) => GetInt(key, 0);
        public int GetInt(string key, int defaultValue) => map.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public long GetLong(string key) => GetLong(key, 0);
        public long GetLong(string key, long defaultValue) => map.TryGetValue(key, out var v) && (v is long || v is int) ? Convert.ToInt64(v) : defaultValue;
        public bool GetBoolean(string key) => GetBoolean(key, false);
        public bool GetBoolean(string key, bool defaultValue) => map.TryGetValue(key, out var v) && v is bool b ? b : defaultValue;
        public float GetFloat(string key, float defaultValue) => map.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public string[] GetStringArray(string key) => map.TryGetValue(key, out var v) ? v as string[] : null;
        public Java.Lang.Object GetParcelable(string key) => map.TryGetValue(key, out var v) ? v as Java.Lang.Object : null;
    }
}
