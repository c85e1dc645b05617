// Stand-in for AndroidX.Preference value preferences (AndroidX): DialogPreference, ListPreference (@array entries),
// EditTextPreference, and the two-state SwitchPreference.
using System;
using Android.Content;
using Android.Util;
using StandIn;

namespace AndroidX.Preference
{
    public abstract partial class DialogPreference : Preference
    {
        protected DialogPreference(Context context) : base(context)
        {
        }

        protected DialogPreference(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            if (attrs == null)
                return;
            var res = Phone.Require().Res;
            DialogTitle = res.Text(attrs.GetAttributeValue(null, "dialogTitle"));
            DialogMessage = res.Text(attrs.GetAttributeValue(null, "dialogMessage"));
            PositiveButtonText = res.Text(attrs.GetAttributeValue(null, "positiveButtonText"));
            NegativeButtonText = res.Text(attrs.GetAttributeValue(null, "negativeButtonText"));
            SimpleSummary = attrs.GetAttributeBooleanValue(null, "useSimpleSummaryProvider", false);
        }

        public string DialogTitle { get; set; }
        public string DialogMessage { get; set; }
        public string PositiveButtonText { get; set; }
        public string NegativeButtonText { get; set; }
        internal bool SimpleSummary;

        protected override void OnClick() => PreferenceManager?.ShowDialog(this);
    }

    public partial class ListPreference : DialogPreference
    {
        string value;
        bool valueSet;
        string[] entries;
        string[] entryValues;

        public ListPreference(Context context) : base(context)
        {
        }

        public ListPreference(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            if (attrs == null)
                return;
            var res = Phone.Require().Res;
            entries = res.Array(attrs.GetAttributeValue(null, "entries"));
            entryValues = res.Array(attrs.GetAttributeValue(null, "entryValues"));
        }

        public string Value
        {
            get => value;
            set
            {
                bool changed = !Equals(this.value, value);
                if (changed || !valueSet)
                {
                    this.value = value;
                    valueSet = true;
                    PersistString(value);
                }
            }
        }

        public string[] GetEntries() => entries;
        public void SetEntries(string[] entries) => this.entries = entries;
        public void SetEntries(int entriesResId) => entries = Context.Resources.GetStringArray(entriesResId);
        public string[] GetEntryValues() => entryValues;
        public void SetEntryValues(string[] entryValues) => this.entryValues = entryValues;
        public void SetEntryValues(int entryValuesResId) => entryValues = Context.Resources.GetStringArray(entryValuesResId);

        public int FindIndexOfValue(string value) => value == null || entryValues == null ? -1 : Array.LastIndexOf(entryValues, value);

        public string Entry
        {
            get
            {
                int index = FindIndexOfValue(value);
                return index >= 0 && entries != null && index < entries.Length ? entries[index] : null;
            }
        }

        /// <summary>A "%s" in the summary shows the chosen entry, as ListPreference does.</summary>
        public override string Summary
        {
            get
            {
                if (SimpleSummary)
                    return Entry ?? "Not set";
                string raw = base.Summary;
                return raw != null && raw.Contains("%s") ? raw.Replace("%s", Entry ?? "") : raw;
            }
            set => base.Summary = value;
        }

        internal override void SetInitialValue(object defaultValue) => Value = GetPersistedString(defaultValue as string);

        internal override string ValueText => value;
    }

    public partial class EditTextPreference : DialogPreference
    {
        string text;

        public EditTextPreference(Context context) : base(context)
        {
        }

        public EditTextPreference(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public string Text
        {
            get => text;
            set
            {
                text = value;
                PersistString(value);
            }
        }

        public override string Summary
        {
            // This is the same fixed English "Not set" as ListPreference, where AndroidX takes it
            // from a localized resource.
            get => SimpleSummary ? (string.IsNullOrEmpty(text) ? "Not set" : text) : base.Summary;
            set => base.Summary = value;
        }

        internal override void SetInitialValue(object defaultValue) => Text = GetPersistedString(defaultValue as string);

        internal override string ValueText => text;
    }

    public abstract partial class TwoStatePreference : Preference
    {
        bool isChecked;
        bool checkedSet;

        protected TwoStatePreference(Context context) : base(context)
        {
        }

        protected TwoStatePreference(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            if (attrs == null)
                return;
            var res = Phone.Require().Res;
            SummaryOn = res.Text(attrs.GetAttributeValue(null, "summaryOn"));
            SummaryOff = res.Text(attrs.GetAttributeValue(null, "summaryOff"));
        }

        internal override object ParseDefault(string text) => text == "true";

        public string SummaryOn { get; set; }
        public string SummaryOff { get; set; }

        public bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked != value || !checkedSet)
                {
                    isChecked = value;
                    checkedSet = true;
                    PersistBoolean(value);
                }
            }
        }

        public override string Summary
        {
            get
            {
                if (isChecked && SummaryOn != null)
                    return SummaryOn;
                if (!isChecked && SummaryOff != null)
                    return SummaryOff;
                return base.Summary;
            }
            set => base.Summary = value;
        }

        protected override void OnClick()
        {
            bool newValue = !Checked;
            if (CallChangeListener(newValue))
                Checked = newValue;
        }

        internal override void SetInitialValue(object defaultValue) => Checked = GetPersistedBoolean(defaultValue is bool b && b);

        internal override string ValueText => isChecked ? "on" : "off";
    }

    public partial class SwitchPreference : TwoStatePreference
    {
        public SwitchPreference(Context context) : base(context)
        {
        }

        public SwitchPreference(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
