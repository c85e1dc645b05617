// Stand-in for AndroidX.Preference.PreferenceFragmentCompat (AndroidX): inflates preference XML in OnCreate
// (OnCreatePreferences), shows the preference list, and opens the dialog of a tapped list or text preference,
// storing the answer.
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using StandIn;

namespace AndroidX.Preference
{
    public abstract partial class PreferenceFragmentCompat : AndroidX.Fragment.App.Fragment
    {
        public const string ArgPreferenceRoot = "androidx.preference.PreferenceFragmentCompat.PREFERENCE_ROOT";

        PreferenceListView listView;

        protected PreferenceFragmentCompat()
        {
        }

        public PreferenceManager PreferenceManager { get; private set; }

        public PreferenceScreen PreferenceScreen
        {
            get => PreferenceManager?.PreferenceScreen;
            set
            {
                if (PreferenceManager != null)
                    PreferenceManager.PreferenceScreen = value;
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            PreferenceManager = new PreferenceManager(Context, this);
            OnCreatePreferences(savedInstanceState, Arguments?.GetString(ArgPreferenceRoot));
        }

        public abstract void OnCreatePreferences(Bundle savedInstanceState, string rootKey);

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The view is a plain frame that holds the fragment, not the RecyclerView list that
            // AndroidX inflates from its own layout, so nothing here lays out preference rows.
            listView = new PreferenceListView(inflater.Context, this);
            return listView;
        }

        public void AddPreferencesFromResource(int preferencesResId)
        {
            RequirePreferenceManager();
            PreferenceScreen = PreferenceManager.InflateFromResource(Context, preferencesResId, PreferenceScreen);
        }

        void RequirePreferenceManager()
        {
            if (PreferenceManager == null)
                throw new InvalidOperationException("This should be called after super.onCreate.");
        }

        public Preference FindPreference(string key) => PreferenceManager?.FindPreference(key);

        public T FindPreference<T>(string key) where T : Preference => (T)FindPreference(key);

        public virtual bool OnPreferenceTreeClick(Preference preference) => false;

        /// <summary>Opens the dialog of a list or text preference; the chosen value is stored if listeners agree.</summary>
        public virtual void OnDisplayPreferenceDialog(Preference preference)
        {
            var dialogPreference = preference as DialogPreference;
            // MultiSelectListPreference is refused here as well, while AndroidX shows a
            // multi-choice dialog for it.
            if (dialogPreference == null || !(preference is ListPreference || preference is EditTextPreference))
                throw new ArgumentException("Cannot display dialog for an unknown Preference type: " + preference.GetType().Name + ". Make sure to implement OnDisplayPreferenceDialog() to handle displaying a custom dialog for this Preference.");
            var context = Context ?? Phone.Require().CurrentActivity;
            var res = Phone.Require().Res;
            // The dialog is a bare AlertDialog shown at once, where AndroidX first offers the
            // preference to an OnPreferenceDisplayDialogCallback and otherwise shows a dialog
            // fragment through the fragment manager.
            var builder = new Android.App.AlertDialog.Builder(context)
                .SetTitle(dialogPreference.DialogTitle ?? preference.Title)
                .SetNegativeButton(dialogPreference.NegativeButtonText ?? res.GetString(Android.Resource.String.Cancel), (s, e) => { });
            if (dialogPreference.DialogMessage != null)
                builder.SetMessage(dialogPreference.DialogMessage);
            if (preference is ListPreference list)
            {
                var entries = list.GetEntries() ?? throw new InvalidOperationException("ListPreference requires an entries array and an entryValues array.");
                builder.SetSingleChoiceItems(entries, list.FindIndexOfValue(list.Value), (s, e) =>
                {
                    ((Android.App.AlertDialog)s).Dismiss();
                    var values = list.GetEntryValues();
                    if (values == null || e.Which < 0 || e.Which >= values.Length)
                        return;
                    string value = values[e.Which];
                    if (list.CallChangeListener(value))
                        list.Value = value;
                });
            }
            else if (preference is EditTextPreference text)
            {
                var edit = new EditText(context) { Id = Android.Resource.Id.Edit, Text = text.Text ?? "" };
                builder.SetView(edit);
                builder.SetPositiveButton(dialogPreference.PositiveButtonText ?? res.GetString(Android.Resource.String.Ok), (s, e) =>
                {
                    string value = edit.Text;
                    if (text.CallChangeListener(value))
                        text.Text = value;
                });
            }
            builder.Show();
        }
    }
}

namespace StandIn
{
    /// <summary>The view of a preference fragment: the device screen lists its preferences.</summary>
    internal sealed class PreferenceListView : Android.Widget.FrameLayout
    {
        public PreferenceListView(Android.Content.Context context, AndroidX.Preference.PreferenceFragmentCompat fragment) : base(context)
        {
            Fragment = fragment;
        }

        public AndroidX.Preference.PreferenceFragmentCompat Fragment { get; }
    }
}
