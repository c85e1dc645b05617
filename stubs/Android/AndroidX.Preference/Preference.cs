// Stand-in for AndroidX.Preference.Preference and PreferenceGroup/Screen/Category (AndroidX): key, title, summary,
// default value written when the key is missing, click handling (OnClick, then the fragment's OnPreferenceTreeClick).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using StandIn;

namespace AndroidX.Preference
{
    public partial class Preference : Java.Lang.Object
    {
        string summary;

        public Preference(Context context)
        {
            Context = context;
        }

        public Preference(Context context, IAttributeSet attrs) : this(context)
        {
            if (attrs == null)
                return;
            var res = Phone.Require().Res;
            Key = attrs.GetAttributeValue(null, "key");
            Title = res.Text(attrs.GetAttributeValue(null, "title"));
            summary = res.Text(attrs.GetAttributeValue(null, "summary"));
            Enabled = attrs.GetAttributeBooleanValue(null, "enabled", true);
            Selectable = attrs.GetAttributeBooleanValue(null, "selectable", true);
            Persistent = attrs.GetAttributeBooleanValue(null, "persistent", true);
            Visible = attrs.GetAttributeBooleanValue(null, "isPreferenceVisible", true);
            Fragment = attrs.GetAttributeValue(null, "fragment");
            Order = attrs.GetAttributeIntValue(null, "order", int.MaxValue);
            string defaultValue = attrs.GetAttributeValue(null, "defaultValue");
            if (defaultValue != null)
                DefaultValue = ParseDefault(res.Text(defaultValue));
        }

        /// <summary>
        /// This stub ignores the style attribute, unlike AndroidX, which applies it.
        /// </summary>
        public Preference(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs)
        {
        }

        internal virtual object ParseDefault(string text) => text;

        public Context Context { get; }
        public string Key { get; set; }
        public string Title { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Selectable { get; set; } = true;
        public bool Persistent { get; set; } = true;
        public bool Visible { get; set; } = true;
        public string Fragment { get; set; }
        public int Order { get; set; } = int.MaxValue;
        public Intent Intent { get; set; }
        public PreferenceGroup Parent { get; internal set; }
        public PreferenceManager PreferenceManager { get; internal set; }

        internal object DefaultValue { get; private set; }

        public ISharedPreferences SharedPreferences => PreferenceManager?.SharedPreferences;

        public Java.Lang.ICharSequence TitleFormatted
        {
            get => Title == null ? null : new JavaValue(Title);
            set => Title = value?.ToString();
        }

        public void SetTitle(int titleResId) => Title = Context.GetString(titleResId);

        public virtual string Summary
        {
            get => summary;
            set => summary = value;
        }

        public void SetSummary(int summaryResId) => Summary = Context.GetString(summaryResId);

        public bool ShouldPersist() => PreferenceManager != null && Persistent && !string.IsNullOrEmpty(Key);

        public event EventHandler<PreferenceClickEventArgs> PreferenceClick;
        public event EventHandler<PreferenceChangeEventArgs> PreferenceChange;

        public partial class PreferenceClickEventArgs : EventArgs
        {
            public PreferenceClickEventArgs(bool handled, Preference preference)
            {
                Handled = handled;
                Preference = preference;
            }

            public bool Handled { get; set; }
            public Preference Preference { get; }
        }

        public partial class PreferenceChangeEventArgs : EventArgs
        {
            public PreferenceChangeEventArgs(bool handled, Preference preference, Java.Lang.Object newValue)
            {
                Handled = handled;
                Preference = preference;
                NewValue = newValue;
            }

            public bool Handled { get; set; }
            public Preference Preference { get; }
            public Java.Lang.Object NewValue { get; }
        }

        /// <summary>Asks PreferenceChange listeners; false keeps the old value.</summary>
        public bool CallChangeListener(Java.Lang.Object newValue)
        {
            if (PreferenceChange == null)
                return true;
            var args = new PreferenceChangeEventArgs(true, this, newValue);
            PreferenceChange(this, args);
            return args.Handled;
        }

        protected bool PersistString(string value)
        {
            if (!ShouldPersist())
                return false;
            if (SharedPreferences.Contains(Key) && value == GetPersistedString(null))
                return true;
            SharedPreferences.Edit().PutString(Key, value).Apply();
            return true;
        }

        protected string GetPersistedString(string defaultReturnValue) => ShouldPersist() ? SharedPreferences.GetString(Key, defaultReturnValue) : defaultReturnValue;

        protected bool PersistBoolean(bool value)
        {
            if (!ShouldPersist())
                return false;
            if (SharedPreferences.Contains(Key) && value == GetPersistedBoolean(!value))
                return true;
            SharedPreferences.Edit().PutBoolean(Key, value).Apply();
            return true;
        }

        protected bool GetPersistedBoolean(bool defaultReturnValue) => ShouldPersist() ? SharedPreferences.GetBoolean(Key, defaultReturnValue) : defaultReturnValue;

        /// <summary>Joins the hierarchy: the value comes from the preferences file, or the default is written.</summary>
        internal virtual void Attach(PreferenceManager manager)
        {
            PreferenceManager = manager;
            if (!ShouldPersist() || !SharedPreferences.Contains(Key))
            {
                if (DefaultValue != null)
                    SetInitialValue(DefaultValue);
            }
            else
                SetInitialValue(null);
        }

        internal virtual void SetInitialValue(object defaultValue)
        {
        }

        protected virtual void OnClick()
        {
        }

        /// <summary>A tap: OnClick (toggle, open dialog), then click listeners, then the fragment's OnPreferenceTreeClick.</summary>
        internal void PerformClick()
        {
            if (!Enabled || !Selectable)
                return;
            OnClick();
            if (PreferenceClick != null)
            {
                var args = new PreferenceClickEventArgs(true, this);
                PreferenceClick(this, args);
                if (args.Handled)
                    return;
            }
            // This stub never starts the Intent property, while AndroidX starts it when neither
            // the click listener nor the tree click handles the tap.
            PreferenceManager?.Fragment?.OnPreferenceTreeClick(this);
        }

        /// <summary>The stored value as the device screen shows it (null when none).</summary>
        internal virtual string ValueText => null;

        public override string ToString() => Title ?? Key ?? base.ToString();
    }

    public partial class PreferenceGroup : Preference
    {
        readonly List<Preference> children = new List<Preference>();

        public PreferenceGroup(Context context) : base(context)
        {
        }

        public PreferenceGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public bool AddPreference(Preference preference)
        {
            // This stub always appends the child and ignores Order, while AndroidX inserts
            // children sorted by order and gives unordered ones their add order.
            children.Add(preference);
            preference.Parent = this;
            if (PreferenceManager != null)
                preference.Attach(PreferenceManager);
            return true;
        }

        /// <summary>
        /// In this stub the removed children keep their Parent and stay attached, while AndroidX
        /// detaches each one and clears its parent.
        /// </summary>
        public void RemoveAll() => children.Clear();

        public Preference FindPreference(string key)
        {
            if (Key == key)
                return this;
            foreach (var child in children)
            {
                if (child.Key == key)
                    return child;
                if (child is PreferenceGroup group)
                {
                    var found = group.FindPreference(key);
                    if (found != null)
                        return found;
                }
            }
            return null;
        }

        public T FindPreference<T>(string key) where T : Preference => (T)FindPreference(key);

        internal IReadOnlyList<Preference> Children => children;

        internal override void Attach(PreferenceManager manager)
        {
            base.Attach(manager);
            foreach (var child in children.ToList())
                child.Attach(manager);
        }
    }

    public partial class PreferenceScreen : PreferenceGroup
    {
        public PreferenceScreen(Context context) : base(context)
        {
        }

        public PreferenceScreen(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public partial class PreferenceCategory : PreferenceGroup
    {
        public PreferenceCategory(Context context) : base(context)
        {
        }

        public PreferenceCategory(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
