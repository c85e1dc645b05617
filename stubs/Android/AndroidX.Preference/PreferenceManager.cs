// Stand-in for AndroidX.Preference.PreferenceManager (AndroidX): the one default preferences file (shared with
// Android.Preferences.PreferenceManager), preference XML inflation, and SetDefaultValues, which writes XML defaults once.
using System;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using StandIn;

namespace AndroidX.Preference
{
    public partial class PreferenceManager : Java.Lang.Object
    {
        public const string KeyHasSetDefaultValues = "_has_set_default_values";

        internal PreferenceManager(Context context, PreferenceFragmentCompat fragment)
        {
            Context = context;
            Fragment = fragment;
        }

        public Context Context { get; }

        internal PreferenceFragmentCompat Fragment { get; }

        public string SharedPreferencesName { get; set; }

        public ISharedPreferences SharedPreferences => SharedPreferencesName == null ? PreferencesFile.Default : PreferencesFile.Named(SharedPreferencesName);

        public PreferenceScreen PreferenceScreen { get; set; }

        public Preference FindPreference(string key) => PreferenceScreen?.FindPreference(key);

        /// <summary>Inflates preference XML; with a root screen the preferences are added to it.</summary>
        public PreferenceScreen InflateFromResource(Context context, int resId, PreferenceScreen rootPreferences)
        {
            var xml = Phone.Require().Res.Xml(resId);
            var root = rootPreferences ?? (PreferenceScreen)PreferenceInflater.Create(context, xml, typeof(PreferenceScreen));
            PreferenceInflater.AddChildren(context, xml, root);
            root.Attach(this);
            return root;
        }

        internal void ShowDialog(DialogPreference preference)
        {
            var fragment = Fragment;
            if (fragment != null)
                Phone.Require().Loop.Enqueue(() => fragment.OnDisplayPreferenceDialog(preference));
        }

        /// <summary>
        /// The context is ignored and every caller gets the one shared default file, where AndroidX
        /// picks a file named after the context's package.
        /// </summary>
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) => PreferencesFile.Default;

        /// <summary>Writes the XML's default values for keys that have none; once only, unless readAgain.</summary>
        public static void SetDefaultValues(Context context, int resId, bool readAgain)
        {
            var flag = PreferencesFile.Named(KeyHasSetDefaultValues);
            if (!readAgain && flag.GetBoolean(KeyHasSetDefaultValues, false))
                return;
            new PreferenceManager(context, null).InflateFromResource(context, resId, null);
            flag.Edit().PutBoolean(KeyHasSetDefaultValues, true).Apply();
        }
    }

    /// <summary>Builds preferences from preference XML (short names, androidx.preference.* names, or app classes).</summary>
    internal static class PreferenceInflater
    {
        public static Preference Create(Context context, XElement element, Type fallback = null)
        {
            string name = element.Name.LocalName;
            string shortName = name.Contains('.') && name.StartsWith("androidx.preference.") ? name.Substring(name.LastIndexOf('.') + 1) : name;
            var type = typeof(Preference).Assembly.GetType("AndroidX.Preference." + shortName);
            if (type == null)
                type = Phone.Current?.App.GetTypes().FirstOrDefault(t => string.Equals(t.FullName, name, StringComparison.OrdinalIgnoreCase));
            if (type == null || !typeof(Preference).IsAssignableFrom(type))
                type = fallback ?? throw new Android.Views.InflateException($"Error inflating preference class {name}");
            var ctor = type.GetConstructor(new[] { typeof(Context), typeof(Android.Util.IAttributeSet) });
            try
            {
                return (Preference)ctor.Invoke(new object[] { context, new XmlAttributes(element) });
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                throw new Android.Views.InflateException($"Error inflating preference class {name}: {e.InnerException?.Message}", e.InnerException);
            }
        }

        public static void AddChildren(Context context, XElement parent, PreferenceGroup group)
        {
            foreach (var element in parent.Elements())
            {
                var preference = Create(context, element);
                group.AddPreference(preference);
                if (preference is PreferenceGroup childGroup)
                    AddChildren(context, element, childGroup);
            }
        }
    }
}
