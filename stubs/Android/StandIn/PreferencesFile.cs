// Stand-in for Android's SharedPreferences: one XML file each under the device's shared_prefs/ (the default file is
// default.xml). Commit and Apply write the file and tell listeners, on the main thread, of the keys whose value
// changed. The default preferences object is one for the process: Boot reloads it from the new device folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content;

namespace StandIn
{
    internal sealed class PreferencesFile : Java.Lang.Object, ISharedPreferences
    {
        static readonly object gate = new object();
        static readonly Dictionary<string, PreferencesFile> files = new Dictionary<string, PreferencesFile>();
        static string folder;

        public const string DefaultName = "default";

        readonly string name;
        Dictionary<string, object> values = new Dictionary<string, object>();
        readonly List<ISharedPreferencesOnSharedPreferenceChangeListener> listeners = new List<ISharedPreferencesOnSharedPreferenceChangeListener>();

        PreferencesFile(string name)
        {
            this.name = name;
        }

        /// <summary>The default preferences (shared_prefs/default.xml).</summary>
        public static PreferencesFile Default => Named(DefaultName);

        public static PreferencesFile Named(string name)
        {
            lock (gate)
            {
                if (!files.TryGetValue(name, out var file))
                {
                    file = new PreferencesFile(name);
                    files[name] = file;
                    file.Load();
                }
                return file;
            }
        }

        /// <summary>Points every preferences object at a new device folder and reloads it; listeners are dropped.</summary>
        public static void ResetAll(string sharedPrefsFolder)
        {
            lock (gate)
            {
                folder = sharedPrefsFolder;
                foreach (var file in files.Values)
                {
                    lock (file.listeners)
                        file.listeners.Clear();
                    file.Load();
                }
            }
        }

        string Path => folder == null ? null : System.IO.Path.Combine(folder, name + ".xml");

        void Load()
        {
            var loaded = new Dictionary<string, object>();
            string path = Path;
            if (path != null && File.Exists(path))
            {
                foreach (var e in XDocument.Load(path).Root.Elements())
                {
                    string key = (string)e.Attribute("name");
                    if (key == null)
                        continue;
                    string v = (string)e.Attribute("value");
                    switch (e.Name.LocalName)
                    {
                        case "string": loaded[key] = e.Value; break;
                        case "boolean": loaded[key] = v == "true"; break;
                        case "int": loaded[key] = int.Parse(v, CultureInfo.InvariantCulture); break;
                        case "long": loaded[key] = long.Parse(v, CultureInfo.InvariantCulture); break;
                        case "float": loaded[key] = float.Parse(v, CultureInfo.InvariantCulture); break;
                        case "set": loaded[key] = e.Elements("string").Select(s => s.Value).ToList(); break;
                    }
                }
            }
            lock (this)
                values = loaded;
        }

        void Save(Dictionary<string, object> snapshot)
        {
            string path = Path;
            if (path == null)
                return;
            var map = new XElement("map");
            foreach (var kv in snapshot.OrderBy(k => k.Key, StringComparer.Ordinal))
            {
                switch (kv.Value)
                {
                    case string s: map.Add(new XElement("string", new XAttribute("name", kv.Key), s)); break;
                    case bool b: map.Add(new XElement("boolean", new XAttribute("name", kv.Key), new XAttribute("value", b ? "true" : "false"))); break;
                    case int i: map.Add(new XElement("int", new XAttribute("name", kv.Key), new XAttribute("value", i.ToString(CultureInfo.InvariantCulture)))); break;
                    case long l: map.Add(new XElement("long", new XAttribute("name", kv.Key), new XAttribute("value", l.ToString(CultureInfo.InvariantCulture)))); break;
                    case float f: map.Add(new XElement("float", new XAttribute("name", kv.Key), new XAttribute("value", f.ToString("R", CultureInfo.InvariantCulture)))); break;
                    case List<string> set: map.Add(new XElement("set", new XAttribute("name", kv.Key), set.Select(s => new XElement("string", s)))); break;
                }
            }
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            using (var writer = new StreamWriter(path, false, new System.Text.UTF8Encoding(false)))
                new XDocument(new XDeclaration("1.0", "utf-8", "yes"), map).Save(writer);
        }

        T Get<T>(string key, T defValue)
        {
            lock (this)
            {
                if (!values.TryGetValue(key, out var v))
                    return defValue;
                if (v is T t)
                    return t;
                // A stored value of another type throws InvalidCastException in this stub, where
                // Android's getters throw ClassCastException; for example, a key written with
                // PutInt and read with GetString.
                throw new InvalidCastException($"Preference '{key}' holds a {v.GetType().Name}, not a {typeof(T).Name}.");
            }
        }

        public IDictionary<string, object> All
        {
            get
            {
                lock (this)
                    return new Dictionary<string, object>(values);
            }
        }

        public bool Contains(string key)
        {
            lock (this)
                return values.ContainsKey(key);
        }

        public ISharedPreferencesEditor Edit() => new Editor(this);
        public bool GetBoolean(string key, bool defValue) => Get(key, defValue);
        public float GetFloat(string key, float defValue) => Get(key, defValue);
        public int GetInt(string key, int defValue) => Get(key, defValue);
        public long GetLong(string key, long defValue) => Get(key, defValue);
        public string GetString(string key, string defValue) => Get(key, defValue);

        public ICollection<string> GetStringSet(string key, ICollection<string> defValues)
        {
            var list = Get<List<string>>(key, null);
            return list == null ? defValues : new List<string>(list);
        }

        public void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener)
        {
            lock (listeners)
            {
                if (!listeners.Contains(listener))
                    listeners.Add(listener);
            }
        }

        public void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener)
        {
            lock (listeners)
                listeners.Remove(listener);
        }

        void Apply(Dictionary<string, object> changes, HashSet<string> removals, bool clear)
        {
            var changed = new List<string>();
            Dictionary<string, object> snapshot;
            lock (this)
            {
                if (clear)
                {
                    changed.AddRange(values.Keys);
                    values.Clear();
                }
                foreach (var key in removals)
                {
                    if (values.Remove(key) && !changed.Contains(key))
                        changed.Add(key);
                }
                foreach (var kv in changes)
                {
                    if (values.TryGetValue(kv.Key, out var old) && SameValue(old, kv.Value))
                        continue;
                    values[kv.Key] = kv.Value;
                    if (!changed.Contains(kv.Key))
                        changed.Add(kv.Key);
                }
                snapshot = new Dictionary<string, object>(values);
            }
            Save(snapshot);
            if (changed.Count == 0)
                return;
            var phone = Phone.Current;
            // With no current Phone, the change is still saved but no listener is ever called,
            // whereas Android always notifies registered listeners.
            if (phone == null)
                return;
            Action notify = () =>
            {
                ISharedPreferencesOnSharedPreferenceChangeListener[] list;
                lock (listeners)
                    list = listeners.ToArray();
                foreach (var key in changed)
                {
                    foreach (var listener in list)
                        listener.OnSharedPreferenceChanged(this, key);
                }
            };
            if (phone.Loop.IsMainThread)
                notify();
            else
                phone.Loop.Enqueue(notify);
        }

        static bool SameValue(object a, object b)
        {
            // String sets are kept as lists, so order and duplicates count. Replacing {a,b} with
            // {b,a} is a change here and notifies listeners, though Android compares them as equal
            // sets.
            if (a is List<string> x && b is List<string> y)
                return x.SequenceEqual(y);
            return Equals(a, b);
        }

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly PreferencesFile file;
            readonly Dictionary<string, object> changes = new Dictionary<string, object>();
            readonly HashSet<string> removals = new HashSet<string>();
            bool clear;

            public Editor(PreferencesFile file)
            {
                this.file = file;
            }

            ISharedPreferencesEditor Put(string key, object value)
            {
                if (value == null)
                    return Remove(key);
                changes[key] = value;
                removals.Remove(key);
                return this;
            }

            /// <summary>
            /// Apply here writes the file before returning, just as Commit does. Android's apply
            /// updates memory at once and writes to disk in the background.
            /// </summary>
            public void Apply() => Commit();

            public ISharedPreferencesEditor Clear()
            {
                clear = true;
                return this;
            }

            public bool Commit()
            {
                file.Apply(changes, removals, clear);
                changes.Clear();
                removals.Clear();
                clear = false;
                // Commit always returns true here. Where Android's commit returns false on a
                // failed write, an IOException from Save propagates out of Commit instead.
                return true;
            }

            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            public ISharedPreferencesEditor PutFloat(string key, float value) => Put(key, value);
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
            public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value);
            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);
            public ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values) => Put(key, values == null ? null : new List<string>(values));

            public ISharedPreferencesEditor Remove(string key)
            {
                changes.Remove(key);
                removals.Add(key);
                return this;
            }
        }
    }
}
