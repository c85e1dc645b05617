// Stand-in for the Android resource table: the app's Resource class (found through ResourceDesigner) plus the
// resource files copied to the app's output folder, read at run time.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace StandIn
{
    internal sealed class Res
    {
        public static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        readonly Dictionary<int, (string Type, string Name)> byId = new Dictionary<int, (string, string)>();
        readonly Dictionary<string, Dictionary<string, int>> byName = new Dictionary<string, Dictionary<string, int>>();
        readonly Dictionary<string, string> strings = new Dictionary<string, string>();
        readonly Dictionary<string, string[]> arrays = new Dictionary<string, string[]>();
        readonly Dictionary<string, string> colors = new Dictionary<string, string>();
        readonly Dictionary<string, string> dimens = new Dictionary<string, string>();
        readonly Dictionary<int, XDocument> xmlCache = new Dictionary<int, XDocument>();

        public readonly string ResDir;
        public readonly string ManifestPath;

        public Res(Assembly app)
        {
            string dir = Path.GetDirectoryName(app.Location);
            ResDir = Path.Combine(dir, "Resources");
            ManifestPath = Path.Combine(dir, "AndroidManifest.xml");
            LoadFramework();
            var designer = app.GetCustomAttribute<Android.Runtime.ResourceDesignerAttribute>();
            var resource = designer == null ? null : app.GetType(designer.FullName);
            if (resource != null)
            {
                foreach (var nested in resource.GetNestedTypes())
                {
                    string type = TypeName(nested.Name);
                    foreach (var f in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
                    {
                        if (f.FieldType == typeof(int))
                            Add(type, f.Name, (int)f.GetValue(null));
                    }
                }
            }
            LoadValues();
        }

        static string TypeName(string nestedClass)
        {
            switch (nestedClass)
            {
                case "Animation": return "anim";
                case "Attribute": return "attr";
                default: return nestedClass.ToLowerInvariant();
            }
        }

        void Add(string type, string name, int id)
        {
            if (!byName.TryGetValue(type, out var names))
                byName[type] = names = new Dictionary<string, int>();
            names[name] = id;
            if (!byId.ContainsKey(id))
                byId[id] = (type, name);
        }

        void LoadFramework()
        {
            foreach (var nested in typeof(Android.Resource).GetNestedTypes())
            {
                string type = "android:" + TypeName(nested.Name);
                foreach (var f in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    // Framework names are snake_case in XML (android:id/text1, simple_list_item_1).
                    string snake = Regex.Replace(f.Name, "(?<=[a-z0-9])([A-Z])", "_$1").ToLowerInvariant();
                    snake = Regex.Replace(snake, "(?<=[a-z])([0-9])", "_$1");
                    if (type == "android:id")
                        snake = f.Name.ToLowerInvariant();
                    Add(type, snake, (int)f.GetValue(null));
                }
            }
        }

        void LoadValues()
        {
            // Only the unqualified values folder is read, so qualified folders such as values-de
            // or values-night are never consulted, unlike Android's configuration matching. A
            // values file that fails to parse is skipped silently.
            string values = Path.Combine(ResDir, "values");
            if (!Directory.Exists(values))
                return;
            foreach (var file in Directory.GetFiles(values, "*.xml").OrderBy(f => f, StringComparer.Ordinal))
            {
                XDocument doc;
                try
                {
                    doc = XDocument.Load(file);
                }
                catch (Exception)
                {
                    continue;
                }
                foreach (var e in doc.Root.Elements())
                {
                    string name = (string)e.Attribute("name");
                    if (name == null)
                        continue;
                    string kind = e.Name.LocalName;
                    if (kind == "item")
                        kind = (string)e.Attribute("type") ?? "item";
                    switch (kind)
                    {
                        case "string":
                            strings[name] = Unescape(InnerText(e));
                            break;
                        case "string-array":
                        case "integer-array":
                        case "array":
                            arrays[name] = e.Elements("item").Select(i => InnerText(i)).ToArray();
                            break;
                        case "color":
                            colors[name] = e.Value.Trim();
                            break;
                        case "dimen":
                            dimens[name] = e.Value.Trim();
                            break;
                    }
                }
            }
        }

        static string InnerText(XElement e) => string.Concat(e.Nodes().Select(n => n is XText t ? t.Value : n is XElement x ? x.Value : ""));

        /// <summary>aapt's reading of a string value: quotes keep spaces, backslash escapes, whitespace collapses.</summary>
        internal static string Unescape(string raw)
        {
            var sb = new StringBuilder();
            bool quoted = false;
            bool lastSpace = false;
            string s = raw.Trim();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 'n' ? '\n' : n == 't' ? '\t' : n);
                    lastSpace = false;
                }
                else if (c == '"')
                {
                    quoted = !quoted;
                }
                else if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (!lastSpace)
                        sb.Append(' ');
                    lastSpace = true;
                }
                else
                {
                    sb.Append(c);
                    lastSpace = false;
                }
            }
            return sb.ToString();
        }

        public int Id(string type, string name)
        {
            if (byName.TryGetValue(type, out var names) && names.TryGetValue(name, out int id))
                return id;
            // Unlike Android's getIdentifier, which matches names exactly, a name that differs
            // only in case still finds its id here; the first such entry in enumeration order
            // wins.
            if (names != null)
            {
                foreach (var kv in names)
                {
                    if (string.Equals(kv.Key, name, StringComparison.OrdinalIgnoreCase))
                        return kv.Value;
                }
            }
            return 0;
        }

        public bool TryName(int id, out string type, out string name)
        {
            if (byId.TryGetValue(id, out var entry))
            {
                type = entry.Type;
                name = entry.Name;
                return true;
            }
            type = name = null;
            return false;
        }

        /// <summary>The id's name as the shell shows it: "carpet_value", or "android:id/text1".</summary>
        public string IdName(int id)
        {
            if (id == 0 || id == -1)
                return null;
            if (byId.TryGetValue(id, out var entry))
                return entry.Type.StartsWith("android:") ? "android:id/" + entry.Name : entry.Name;
            return id.ToString(CultureInfo.InvariantCulture);
        }

        public string EntryName(int id) => byId.TryGetValue(id, out var entry) ? entry.Name : null;

        /// <summary>Resolves a reference such as "@+id/x", "@string/y", "@android:id/text1" to its id.</summary>
        public int Ref(string value)
        {
            if (string.IsNullOrEmpty(value) || (value[0] != '@' && value[0] != '?'))
                return 0;
            var m = Regex.Match(value, @"^[@?]\+?(?:(android):)?([a-zA-Z-]+)/(.+)$");
            if (!m.Success)
                return 0;
            string type = m.Groups[2].Value;
            if (m.Groups[1].Success)
                type = "android:" + type;
            return Id(type, m.Groups[3].Value);
        }

        public string GetString(int id)
        {
            if (TryName(id, out string type, out string name))
            {
                if (type == "string")
                    return GetStringByName(name);
                if (type == "android:string")
                    return FrameworkString(name);
            }
            throw new Android.Content.Res.Resources.NotFoundException($"String resource ID #0x{id:x}");
        }

        public string GetStringByName(string name)
        {
            if (strings.TryGetValue(name, out string value))
                return value;
            throw new Android.Content.Res.Resources.NotFoundException($"String resource '{name}'");
        }

        static string FrameworkString(string name)
        {
            switch (name)
            {
                case "ok": return "OK";
                case "cancel": return "Cancel";
                case "yes": return "OK";
                case "no": return "Cancel";
                // Framework strings other than these four come back as their resource name itself
                // (for example, "copy" gives "copy") rather than the platform's text.
                default: return name;
            }
        }

        public string[] GetStringArray(int id)
        {
            if (TryName(id, out string type, out string name) && type == "array" && arrays.TryGetValue(name, out var items))
                return items.Select(Text).ToArray();
            throw new Android.Content.Res.Resources.NotFoundException($"Array resource ID #0x{id:x}");
        }

        public int GetColor(int id)
        {
            if (TryName(id, out string type, out string name))
            {
                if (type == "color" && colors.TryGetValue(name, out string value))
                    return ParseColor(value);
                if (type == "android:color")
                    return FrameworkColor(name);
            }
            throw new Android.Content.Res.Resources.NotFoundException($"Color resource ID #0x{id:x}");
        }

        int ParseColor(string value)
        {
            if (value.StartsWith("@"))
                return GetColor(Ref(value));
            return Android.Graphics.Color.ParseColor(value).ToArgb();
        }

        static int FrameworkColor(string name)
        {
            switch (name)
            {
                case "white": return unchecked((int)0xFFFFFFFF);
                case "black": return unchecked((int)0xFF000000);
                case "transparent": return 0;
                case "darker_gray": return unchecked((int)0xFFAAAAAA);
                case "holo_blue_light": return unchecked((int)0xFF33B5E5);
                case "holo_green_light": return unchecked((int)0xFF99CC00);
                case "holo_red_light": return unchecked((int)0xFFFF4444);
                case "holo_orange_light": return unchecked((int)0xFFFFBB33);
                // Any framework color not listed here is opaque black rather than the platform's
                // value.
                default: return unchecked((int)0xFF000000);
            }
        }

        /// <summary>An attribute's text: a literal, or @string/x.</summary>
        public string Text(string value)
        {
            if (value == null)
                return null;
            if (value.StartsWith("@string/") || value.StartsWith("@android:string/"))
            {
                int id = Ref(value);
                return id == 0 ? value : GetString(id);
            }
            if (value.StartsWith("\\@") || value.StartsWith("\\?"))
                return value.Substring(1);
            return value;
        }

        public string[] Array(string value)
        {
            int id = Ref(value);
            return id == 0 ? null : GetStringArray(id);
        }

        /// <summary>The file of a file-based resource (layout, xml, menu, drawable ...), matched without regard to case.</summary>
        public string FindFile(int id)
        {
            if (!TryName(id, out string type, out string name))
                return null;
            if (!Directory.Exists(ResDir))
                return null;
            // Folders are tried shortest name first, and the first file whose stem matches without
            // regard to case wins, so layout/ beats layout-land/. Android instead picks the folder
            // that best matches the device configuration and matches names exactly.
            foreach (var dir in Directory.GetDirectories(ResDir).OrderBy(d => d.Length))
            {
                string dirName = Path.GetFileName(dir);
                if (dirName != type && !dirName.StartsWith(type + "-"))
                    continue;
                foreach (var file in Directory.GetFiles(dir))
                {
                    string stem = Path.GetFileName(file);
                    int dot = stem.IndexOf('.');
                    if (dot > 0)
                        stem = stem.Substring(0, dot);
                    if (string.Equals(stem, name, StringComparison.OrdinalIgnoreCase))
                        return file;
                }
            }
            return null;
        }

        public XElement Xml(int id)
        {
            lock (xmlCache)
            {
                if (!xmlCache.TryGetValue(id, out var doc))
                {
                    string file = FindFile(id);
                    if (file == null)
                        throw new Android.Content.Res.Resources.NotFoundException($"Resource ID #0x{id:x} ({IdName(id)}) has no file under {ResDir}");
                    doc = XDocument.Load(file, LoadOptions.SetLineInfo | LoadOptions.SetBaseUri);
                    xmlCache[id] = doc;
                }
                return doc.Root;
            }
        }

        /// <summary>An attribute by local name, whatever its namespace (android:, app:, none).</summary>
        public static string Attr(XElement e, string name)
        {
            var a = e.Attribute(AndroidNs + name);
            if (a != null)
                return a.Value;
            a = e.Attributes().FirstOrDefault(x => x.Name.LocalName == name);
            return a?.Value;
        }
    }
}
