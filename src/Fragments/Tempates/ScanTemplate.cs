/*
 * Provides shared behaviour for scanning screens that identify an item by three fields: a
 * collaborator, a season and an item code. Clicks and long clicks on those fields choose which one
 * is current. Scanner results are routed by the current field to QueryItemCode or QueryOtherCodes.
 * A matched item is written back into the fields by Assign, and focus then moves on through
 * NextFeature. The chosen collaborator and season Guids are kept as state and combined with a
 * typed number to build a full code; subclasses supply the layout, may override the virtual entry
 * points and listen for OnItemFound.
 */
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Warehouse.Library;
using Warehouse.Library.Data;
using Warehouse.Library.Data.Tables;
using Warehouse.Library.Views;
using Xamarin.Essentials;

using Result = Warehouse.Library.Result;
namespace Warehouse.Fragments.Tempates
{
    using Settings = Warehouse.Library.Settings;

    public abstract class ScanTemplate : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// Backing field for CurrentFeature. OnCreateView sets it directly to the code field;
        /// afterwards it changes only through the property setter, so the borders stay in step.
        /// </summary>
        private CarpetFeature _CurrentFeature;

        internal string Name;
        internal int Layout;

        /// <summary>
        /// Looked up in OnCreateView from the basics_* ids, so the layout must contain all three.
        /// </summary>
        internal CarpetFeature Collaborator;
        internal CarpetFeature Seazon;
        internal CarpetFeature Code;

        /// <summary>
        /// Starts empty, so OnResume finds no collaborator and leaves the field's text alone until
        /// one is picked or scanned.
        /// </summary>
        internal Guid CurrentCollaborator = Guid.Empty;
        /// <summary>
        /// The current year fills the first Guid group: a year written as YYYY gives
        /// 0000YYYY-0000-0000-0000-000000000000, so a season row with that OID is preselected at
        /// start.
        /// </summary>
        internal Guid CurrentSeazon = new Guid($"0000{DateTime.Today.Year}-0000-0000-0000-000000000000");

        /// <summary>
        /// Kept in the order collaborator, season, code; NextFeature walks this list order, not the
        /// order of the Source values.
        /// </summary>
        internal List<CarpetFeature> CarpetFeatures;
        internal ScannedCarpets CurrentItem { get; private set; }

        /// <summary>
        /// Token for the latest text-to-speech request; it is replaced before each new request, so
        /// CancelSpeech only stops the newest one.
        /// </summary>
        public System.Threading.CancellationTokenSource cts;

        /// <summary>
        /// Falls back to fragment_input; subclasses pass their own layout through the other
        /// constructor.
        /// </summary>
        public ScanTemplate() : base()
        {
            this.Layout = Resource.Layout.fragment_input;
        }

        public ScanTemplate(int Layout) : base()
        {
            this.Layout = Layout;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The cast to Root means any hosting activity must be a Root, or this throws.
            this.HasOptionsMenu = true;
            ((Root)Activity).mToolbar.Visibility = ViewStates.Visible;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(this.Layout, container, false);

            this.Collaborator = view.FindViewById<CarpetFeature>(Resource.Id.basics_collaborator);
            this.Seazon = view.FindViewById<CarpetFeature>(Resource.Id.basics_seazon);
            this.Code = view.FindViewById<CarpetFeature>(Resource.Id.basics_code);

            this.CarpetFeatures = new List<CarpetFeature>();
            this.CarpetFeatures.AddRange(new CarpetFeature[]
                {
                    this.Collaborator,
                    this.Seazon,
                    this.Code
                });

            // A plain click only makes that field current, so the next scan is routed to it.
            this.Seazon.Click += (a, b) => scan(this.Seazon);
            this.Collaborator.Click += (a, b) => scan(this.Collaborator);
            this.Code.Click += (a, b) => scan(this.Code);

            this.Seazon.LongClick += Basics_LongClick;
            this.Collaborator.LongClick += Basics_LongClick;
            this.Code.LongClick += Code_LongClick;

            // The initial field is set on the backing field rather than through the setter,
            // because the setter would try to reset the border of a previous field that does not
            // exist yet.
            if (!Equals(this.Code, null))
            {
                this._CurrentFeature = this.Code;
                this._CurrentFeature.SetBackgroundResource(Resource.Drawable.border_transparent);
            }

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();

            // Reloads the descriptions for the stored Guids each time the fragment resumes; a Guid
            // with no matching row leaves the field's text unchanged.
            if (!Equals(this.Collaborator, null))
            {
                var collaborator = Helper.dbHelper.Collaborators
                    .Where(o => o.OID == this.CurrentCollaborator)
                    .FirstOrDefault();

                if (!Equals(collaborator, null))
                    this.Collaborator.Description.Text = collaborator.DESCRIPTION;
            }

            if (!Equals(this.Seazon, null))
            {
                var seazon = Helper.dbHelper.Seazons
                    .Where(o => o.OID == this.CurrentSeazon).FirstOrDefault();

                if (!Equals(seazon, null))
                {
                    this.Seazon.Description.Text = seazon.DESCRIPTION;
                }
            }
        }

        internal CarpetFeature CurrentFeature
        {
            get
            {
                return this._CurrentFeature;
            }
            // The update is queued through RunOnUiThread, so when it is set from a background
            // thread the getter can still return the old field for a moment. For example, moving
            // from season to code gives code the transparent border and season the white one;
            // setting the same field again only reapplies the transparent border.
            set
            {
                Activity.RunOnUiThread(() =>
                {
                    value.SetBackgroundResource(Resource.Drawable.border_transparent);
                    if (!Equals(this._CurrentFeature, value))
                        this._CurrentFeature.SetBackgroundResource(Resource.Drawable.border_white);
                    this._CurrentFeature = value;
                });
            }
        }

        /// <summary>
        /// Returns the first visible, unlocked field in list order whose Source is greater than the
        /// current one's. If none follows, it wraps to the first visible, unlocked field, and it
        /// returns null if every field is hidden or locked.
        /// </summary>
        internal CarpetFeature NextFeature()
        {
            CarpetFeature o = this.CarpetFeatures
                .Where(i => i.Visibility == ViewStates.Visible
                    && i.Source > this.CurrentFeature.Source
                    && !i.isLocked)
                .FirstOrDefault();

            if (!Equals(o, null))
                return o;

            return this.CarpetFeatures
                .Where(i => i.Visibility == ViewStates.Visible
                    && !i.isLocked)
                .FirstOrDefault();
        }

        internal void scan(CarpetFeature item)
        {
            this.CurrentFeature = item;
            item.PerformHapticFeedback(FeedbackConstants.LongPress);
        }

        internal void Basics_LongClick(object sender, View.LongClickEventArgs e)
        {
            var item = (CarpetFeature)sender;
            this.CurrentFeature = item;

            // For fields other than season and collaborator, the dialog needs a current item to
            // preselect from, so without one the long click only moves focus.
            if (!Equals(item, this.Seazon)
                && !Equals(item, this.Collaborator)
                && Equals(this.CurrentItem, null))
                return;

            var _PositiveButtonClicked = new EventHandler<DialogClickEventArgs>((s, args) =>
            {
                var role = this.CurrentFeature;
                var dialog = ((AlertDialog)s);
                // The checked position indexes Helper.dbHelper's list directly, so it picks the
                // right row only if the dialog lists rows in that same order.
                var i = dialog.ListView.CheckedItemPosition;
                // With nothing checked, OK keeps the selection as it was.
                if (i < 0)
                    return;

                switch (role.Source)
                {
                    case ScanItemSource.Collaborator:
                        var c = Helper.dbHelper.Collaborators[i];
                        this.CurrentCollaborator = c.OID;
                        this.Collaborator.Description.Text = c.DESCRIPTION;
                        // A new collaborator changes the meaning of any code, so the current item
                        // is dropped and the code field reformatted before focus moves on.
                        Assign(null);
                        this.CurrentFeature = this.NextFeature();
                        break;
                    case ScanItemSource.Seazon:
                        var r = Helper.dbHelper.Seazons[i];
                        this.CurrentSeazon = r.OID;
                        // Unlike the collaborator, the season field shows the season's CODE rather
                        // than its DESCRIPTION, as QueryOtherCodes also does.
                        this.Seazon.Description.Text = r.CODE;
                        Assign(null);
                        this.CurrentFeature = this.NextFeature();
                        break;
                }

                dialog.Hide();
            });

            if (Equals(this.CurrentFeature, this.Seazon))
                Helper.CarpetFeatureDialog(this.Context, item, _PositiveButtonClicked, this.CurrentSeazon).Show();
            else if (Equals(this.CurrentFeature, this.Collaborator))
                Helper.CarpetFeatureDialog(this.Context, item, _PositiveButtonClicked, this.CurrentCollaborator).Show();
            else
            {
                if (!Equals(this.CurrentItem, null))
                {
                    // Reads the Guid property on CurrentItem whose name equals the field's Source
                    // enum name, so each such Source needs a matching Guid property on
                    // ScannedCarpets.
                    var objectID = (Guid)this.CurrentItem.GetType().GetProperties().Where(p => p.Name == item.Source.ToString()).FirstOrDefault().GetValue(this.CurrentItem);

                    Helper.CarpetFeatureDialog(this.Context, item, _PositiveButtonClicked, objectID).Show();
                }
            }
        }

        public void Code_LongClick(object sender, View.LongClickEventArgs e)
        {
            this.CurrentFeature = this.Code;
            var builder = new AlertDialog.Builder(this.Context);
            builder.SetTitle("Κωδικός είδους");

            // Declared before the button handler so the handler can reach the dialog; Create
            // assigns it before the button can ever be pressed.
            AlertDialog dialog = null;
            builder.SetPositiveButton(Resource.String.button_ok, (s, z) =>
            {
                // Id 100 is the EditText added below. An empty or non-numeric entry skips the
                // lookup.
                if (Int64.TryParse(dialog.FindViewById<EditText>(100).Text, out long number))
                {
                    // The typed number is combined with the current season and collaborator, so
                    // those must be chosen first for the built code to match an item. The result
                    // then follows the same path as a scanned code, in the configured barcode
                    // format.
                    var longcode = GeneralHelper.BuildCode(this.CurrentSeazon, this.CurrentCollaborator, number);
                    var result = new Result(longcode.ToString(), (BarcodeFormat)Settings.barcode);

                    QueryItemCode(result);
                    dialog.Hide();
                }
            });
            builder.SetNegativeButton(Resource.String.button_cancel, (s, z) => { });
            dialog = builder.Create();

            var input = new EditText(dialog.Context)
            {
                InputType = Android.Text.InputTypes.ClassNumber,
                Id = 100
            };
            // MinMaxInputFilter restricts the typed number to the range 1 through 99999.
            input.SetFilters(new Android.Text.IInputFilter[]
                    {
                            new MinMaxInputFilter(1, 99999)
                    });

            dialog.SetView(input);
            // Opens the soft keyboard with the dialog so the number can be typed at once.
            dialog.Window.SetSoftInputMode(SoftInput.StateVisible);
            dialog.Show();
        }

        /// <summary>
        /// Runs on the UI thread because it writes view text. Passing null clears CurrentItem and
        /// only reapplies the code field's format.
        /// </summary>
        public virtual void Assign(ScannedCarpets item, params ScanItemSource[] Excluded)
        {
            Activity.RunOnUiThread(() =>
            {
                this.CurrentItem = item;

                if (Equals(item, null))
                {
                    this.Code.ApplyFormat();
                    return;
                }

                // Sources listed in Excluded keep their current value. When no Excluded arguments
                // are passed, the params array is empty, so both fields follow the item. Each
                // field is rewritten only when the item's Guid differs from the stored one.
                if (!Equals(Excluded, null) && !Excluded.Contains(this.Seazon.Source) && item.Parts.Seazon != this.CurrentSeazon)
                {
                    this.CurrentSeazon = item.Parts.Seazon;
                    this.Seazon.Description.Text = Helper.dbHelper.FindObjectDescription(this.Seazon.Source, item.Parts.Seazon);
                }

                if (!Equals(Excluded, null) && !Excluded.Contains(this.Collaborator.Source) && item.Parts.Collaborator != this.CurrentCollaborator)
                {
                    this.CurrentCollaborator = item.Parts.Collaborator;
                    this.Collaborator.Description.Text = Helper.dbHelper.FindObjectDescription(this.Collaborator.Source, item.Parts.Collaborator);
                }

                this.Code.Description.Text = item.Parts.Code.ToString();
            });
        }

        /// <summary>
        /// Only the code field reacts to scans here; with another field current, the result is
        /// ignored unless a subclass overrides this.
        /// </summary>
        public virtual void QueryScanResult(Result result)
        {
            if (this.CurrentFeature == this.Code)
            {
                QueryItemCode(result);
            }
        }

        internal void QueryItemCode(Result result)
        {
            // A code passes three checks in turn: the text must parse as a long, SplitCode must
            // report it valid, and FindCarpet must return an item.
            var isNumber = Int64.TryParse(result.Text, out long _longcode);

            if (!isNumber)
            {
                if (Settings.tts_Enabled)
                {
                    // This spoken message is started without a token, so CancelSpeech cannot stop
                    // it.
                    _ = TextToSpeech.SpeakAsync("Ο κωδικός είδους πρέπει να είναι αριθμός !");
                }
                else
                {
                    Helper.PlaySound(Tone.SupError);

                    var alert = new AlertDialog.Builder(this.Context);

                    alert.SetIconAttribute(Android.Resource.Attribute.AlertDialogIcon);
                    alert.SetTitle("Ελεγχος κωδικού");
                    alert.SetMessage("Ο κωδικός είδους, πρέπει να είναι αριθμός");

                    alert.SetNeutralButton(Resource.String.button_ok, (s, ev) => { });
                    alert.Show();
                }

                return;
            }
            else if (isNumber)
            {
                var _code = GeneralHelper.SplitCode(_longcode);
                if (!_code.IsValid)
                {
                    string message = null;
                    // The message names the first missing part, checking season before
                    // collaborator; otherwise it shows the rejected number.
                    if (Equals(Helper.dbHelper.FindObject(ScanItemSource.Seazon, _code.Seazon), null))
                        message = "Δεν βρέθηκε η σεζόν !";
                    else if (Equals(Helper.dbHelper.FindObject(ScanItemSource.Collaborator, _code.Collaborator), null))
                        message = "Δεν βρέθηκε ο συνεργάτης !";
                    else
                        message = string.Format("Ο κωδικός δεν αναγνωρίστηκε !\n{0}", _longcode);

                    if (Settings.tts_Enabled)
                    {
                        // Any earlier message is cancelled and a fresh token created, so only the
                        // newest message keeps speaking.
                        if (!Equals(this.cts, null))
                            CancelSpeech();

                        cts = new System.Threading.CancellationTokenSource();
                        _ = TextToSpeech.SpeakAsync(message, cts.Token);
                    }
                    else
                    {
                        Helper.PlaySound(Tone.SupError);

                        var alert = new AlertDialog.Builder(this.Context);

                        alert.SetIconAttribute(Android.Resource.Attribute.AlertDialogIcon);
                        alert.SetTitle("Ελεγχος κωδικού");
                        alert.SetMessage(message);

                        alert.SetNeutralButton(Resource.String.button_ok, (s, ev) => { });
                        alert.Show();
                    }

                    return;
                }
            }

            // Settings.Item_autocreate is passed on to FindCarpet. A null result plays the error
            // tone and leaves the fields as they were.
            var _carpet = Helper.dbHelper.FindCarpet(Convert.ToInt64(result.Text), Settings.Item_autocreate);
            if (!Equals(_carpet, null))
            {
                Helper.PlaySound(Tone.CdmaHighL);
                // The fields are filled before listeners are told through OnItemFound and before
                // focus moves to the next field.
                Assign(_carpet);

                this.ItemFound(new OnItemFoundEventArgs { });

                this.CurrentFeature = this.NextFeature();

                // The item's code is read aloud only when both speech and scanner-data speech are
                // enabled.
                if (Settings.tts_Enabled && Settings.tts_ScannerData)
                {
                    if (!Equals(this.cts, null))
                        CancelSpeech();

                    cts = new System.Threading.CancellationTokenSource();
                    _ = TextToSpeech.SpeakAsync(_carpet.Parts.Code.ToString(), cts.Token);
                }
            }
            else
                Helper.PlaySound(Tone.SupError);
        }

        public void CancelSpeech()
        {
            // Treats a missing token like an already cancelled one, so calling this before any
            // speech has started does nothing.
            if (cts?.IsCancellationRequested ?? true)
                return;

            cts.Cancel();
        }

        /// <summary>
        /// Handles scans while the collaborator or season field is current, looking the scanned
        /// text up with FindObject; any other field plays the error tone.
        /// </summary>
        public virtual void QueryOtherCodes(Result result, DimensionIn Unit = DimensionIn.Centimeters)
        {
            var source = this.CurrentFeature.Source;
            TableObject value = null;

            if (source == ScanItemSource.Collaborator)
            {
                try
                {
                    value = Helper.dbHelper.FindObject(source, result.Text);
                }
                catch (Exception ex)
                {
                    Toast.MakeText(Activity, ex.Message, ToastLength.Short).Show();
                    Helper.PlaySound(Tone.SupError);
                    return;
                }

                if (Equals(value, null))
                {
                    Helper.PlaySound(Tone.SupError);
                    return;
                }
                // The Guid is stored at once, while the field text, success tone, reset and focus
                // change are queued together on the UI thread.
                CurrentCollaborator = value.OID;

                Activity.RunOnUiThread(() =>
                {
                    this.Collaborator.Description.Text = value.DESCRIPTION;

                    Helper.PlaySound(Tone.CdmaHighL);

                    this.Assign(null);

                    this.CurrentFeature = this.NextFeature();
                });
            }
            else if (source == ScanItemSource.Seazon)
            {
                try
                {
                    value = Helper.dbHelper.FindObject(source, result.Text);
                }
                catch (Exception ex)
                {
                    Toast.MakeText(Activity, ex.Message, ToastLength.Short).Show();
                    Helper.PlaySound(Tone.SupError);
                    return;
                }

                if (Equals(value, null))
                {
                    Helper.PlaySound(Tone.SupError);
                    return;
                }
                CurrentSeazon = value.OID;

                Activity.RunOnUiThread(() =>
                {
                    this.Seazon.Description.Text = value.CODE;

                    Helper.PlaySound(Tone.CdmaHighL);

                    this.Assign(null);

                    this.CurrentFeature = this.NextFeature();
                });
            }
            else
                Helper.PlaySound(Tone.SupError);
        }

        /// <summary>
        /// OnItemFound is raised after a successful code lookup; OnItemChanged is raised only
        /// through ItemChanged, which subclasses can call.
        /// </summary>
        public event OnItemFoundEventHandler OnItemFound;
        public event OnItemChangeEventHandler OnItemChanged;
        public event EventHandler OnJobChanged;

        public delegate void OnItemFoundEventHandler(object sender, OnItemFoundEventArgs e);
        public delegate void OnItemChangeEventHandler(object sender, OnItemChangedEventArgs e);

        public class OnItemFoundEventArgs : EventArgs
        {
            public OnItemFoundEventArgs() : base() { }
        }

        public class OnItemChangedEventArgs : EventArgs
        {
            public OnItemChangedEventArgs() : base() { }
        }

        /// <summary>
        /// The null check is needed because invoking an event that has no subscribers would throw.
        /// </summary>
        protected void ItemFound(OnItemFoundEventArgs e)
        {
            if (OnItemFound != null)
            {
                OnItemFound(this, e);
            }
        }

        protected void ItemChanged(OnItemChangedEventArgs e)
        {
            if (this.OnItemChanged != null)
            {
                OnItemChanged(this, e);
            }
        }
    }
}
