// Stand-in for Android's layout inflation: layout XML elements become views built with (Context, IAttributeSet);
// short names are Android widgets, dotted names are [Register] names or full C# names of app or stand-in views.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace StandIn
{
    internal static class Inflater
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>(StringComparer.Ordinal);

        public static View Inflate(Context context, int resource, ViewGroup root, bool attach)
        {
            View view = FrameworkLayout(context, resource);
            if (view == null)
            {
                var xml = Phone.Require().Res.Xml(resource);
                if (xml.Name.LocalName == "merge")
                {
                    if (root == null || !attach)
                        throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                    InflateChildren(context, xml, root);
                    return root;
                }
                view = Create(context, xml);
                InflateChildren(context, xml, view as ViewGroup);
            }
            if (root != null && attach)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        static View FrameworkLayout(Context context, int resource)
        {
            switch (resource)
            {
                case Android.Resource.Layout.SimpleListItem1:
                case Android.Resource.Layout.SimpleListItem2:
                case Android.Resource.Layout.SimpleSpinnerItem:
                case Android.Resource.Layout.SimpleSpinnerDropDownItem:
                case Android.Resource.Layout.SimpleListItemSingleChoice:
                case Android.Resource.Layout.SelectDialogItem:
                case Android.Resource.Layout.SelectDialogSingleChoice:
                    // Each of these framework layouts becomes a single TextView with id text1. On
                    // Android, simple_list_item_2 also holds a text2 view, and the single-choice
                    // layouts inflate a CheckedTextView.
                    return new TextView(context) { Id = Android.Resource.Id.Text1 };
                default:
                    return null;
            }
        }

        static void InflateChildren(Context context, XElement parent, ViewGroup group)
        {
            foreach (var element in parent.Elements())
            {
                switch (element.Name.LocalName)
                {
                    // These elements are skipped. Android gives the parent view focus for
                    // requestFocus and sets a tag on it for tag.
                    case "requestFocus":
                    case "tag":
                        continue;
                    case "include":
                        Include(context, element, group);
                        continue;
                }
                if (group == null)
                    throw new InflateException($"{Where(element)}: <{parent.Name.LocalName}> is not a ViewGroup and cannot hold <{element.Name.LocalName}>");
                var view = Create(context, element);
                InflateChildren(context, element, view as ViewGroup);
                group.AddView(view);
            }
        }

        static void Include(Context context, XElement element, ViewGroup group)
        {
            var res = Phone.Require().Res;
            int layout = res.Ref((string)element.Attribute("layout"));
            if (layout == 0)
                throw new InflateException($"{Where(element)}: <include> needs a valid layout attribute");
            if (res.Xml(layout).Name.LocalName == "merge")
            {
                Inflate(context, layout, group, true);
                return;
            }
            // Only the id and visibility of the include element reach the included view here.
            // Android also applies the include's layout_ attributes as the view's layout
            // parameters.
            var view = Inflate(context, layout, group, false);
            string id = Res.Attr(element, "id");
            if (id != null)
                view.Id = res.Ref(id);
            switch (Res.Attr(element, "visibility"))
            {
                case "gone":
                    view.Visibility = ViewStates.Gone;
                    break;
                case "invisible":
                    view.Visibility = ViewStates.Invisible;
                    break;
            }
            group.AddView(view);
        }

        static View Create(Context context, XElement element)
        {
            string name = element.Name.LocalName == "view" ? (string)element.Attribute("class") : element.Name.LocalName;
            var type = ResolveType(name);
            if (type == null)
                throw new InflateException($"{Where(element)}: Error inflating class {name} (no such view type)");
            var attrs = new XmlAttributes(element);
            try
            {
                var withAttrs = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(Context), typeof(IAttributeSet) }, null);
                if (withAttrs != null)
                    return (View)withAttrs.Invoke(new object[] { context, attrs });
                // The fallback to a constructor taking only Context has no Android counterpart,
                // because Android's inflater requires the (Context, AttributeSet) constructor.
                var plain = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(Context) }, null);
                if (plain == null)
                    throw new InflateException($"{Where(element)}: {type.FullName} has no (Context, IAttributeSet) constructor");
                return (View)plain.Invoke(new object[] { context });
            }
            catch (TargetInvocationException e)
            {
                var inner = e.InnerException ?? e;
                throw new InflateException($"{Where(element)}: Error inflating class {name}: {inner.GetType().Name}: {inner.Message}", inner);
            }
        }

        static string Where(XElement element)
        {
            var info = (IXmlLineInfo)element;
            string file = element.Document?.BaseUri;
            file = string.IsNullOrEmpty(file) ? "layout" : System.IO.Path.GetFileName(new Uri(file).LocalPath);
            return info.HasLineInfo() ? $"{file} line #{info.LineNumber}" : file;
        }

        internal static Type ResolveType(string name)
        {
            lock (types)
            {
                if (types.TryGetValue(name, out var cached))
                    return cached;
                var type = Find(name);
                types[name] = type;
                return type;
            }
        }

        static Type Find(string name)
        {
            var core = typeof(View).Assembly;
            if (!name.Contains('.'))
            {
                return core.GetType("Android.Widget." + name) ?? core.GetType("Android.Views." + name);
            }
            var assemblies = new List<Assembly> { core };
            var app = Phone.Current?.App;
            if (app != null)
                assemblies.Insert(0, app);
            foreach (var assembly in assemblies)
            {
                foreach (var type in Types(assembly))
                {
                    var register = type.GetCustomAttribute<Android.Runtime.RegisterAttribute>(false);
                    if (register != null && register.Name.Replace('/', '.') == name)
                        return type;
                }
            }
            foreach (var assembly in assemblies)
            {
                foreach (var type in Types(assembly))
                {
                    if (string.Equals(type.FullName, name, StringComparison.OrdinalIgnoreCase))
                        return type;
                }
            }
            return null;
        }

        static IEnumerable<Type> Types(Assembly assembly)
        {
            Type[] all;
            try
            {
                all = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                all = e.Types.Where(t => t != null).ToArray();
            }
            return all.Where(t => typeof(View).IsAssignableFrom(t) && !t.IsAbstract);
        }

        internal static void Reset()
        {
            lock (types)
                types.Clear();
        }
    }

    /// <summary>A layout element's attributes. Lookups by name also match app: (res-auto) attributes.</summary>
    internal sealed class XmlAttributes : Java.Lang.Object, IAttributeSet
    {
        readonly XElement element;
        readonly XAttribute[] list;

        public XmlAttributes(XElement element)
        {
            this.element = element;
            list = element.Attributes().Where(a => !a.IsNamespaceDeclaration).ToArray();
        }

        public XElement Element => element;

        public int AttributeCount => list.Length;
        public string GetAttributeName(int index) => list[index].Name.LocalName;
        public string GetAttributeValue(int index) => list[index].Value;

        public string GetAttributeValue(string namespaceUri, string name)
        {
            var exact = element.Attribute(XName.Get(name, namespaceUri ?? ""));
            if (exact != null)
                return exact.Value;
            return list.FirstOrDefault(a => a.Name.LocalName == name)?.Value;
        }

        public int GetAttributeIntValue(string namespaceUri, string attribute, int defaultValue)
        {
            string v = GetAttributeValue(namespaceUri, attribute);
            if (v == null)
                return defaultValue;
            if (v.StartsWith("0x") && int.TryParse(v.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int hex))
                return hex;
            return int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
        }

        public bool GetAttributeBooleanValue(string namespaceUri, string attribute, bool defaultValue)
        {
            string v = GetAttributeValue(namespaceUri, attribute);
            return v == null ? defaultValue : v == "true";
        }

        public int GetAttributeResourceValue(string namespaceUri, string attribute, int defaultValue)
        {
            int id = Phone.Require().Res.Ref(GetAttributeValue(namespaceUri, attribute));
            return id == 0 ? defaultValue : id;
        }

        public string IdAttribute => GetAttributeValue(Res.AndroidNs.NamespaceName, "id");

        public string PositionDescription
        {
            get
            {
                var info = (IXmlLineInfo)element;
                return info.HasLineInfo() ? "line " + info.LineNumber : "";
            }
        }
    }
}
