/*
 * Stamps scanned carpets with the date of the current processing job, such as import, washing or
 * export, and lists the carpets stamped today for that job with a piece count. ScanTemplate
 * provides scanning, CurrentItem, CurrentFeature and the OnItemFound event; QueryScanResult sends
 * a scan to the document number or category handler when one of those features is current, and
 * otherwise to the base lookup. TimeStamp_OnItemFound writes the job's date field and saves
 * through Helper.dbHelper. Setting CurrentJob reloads the list and count and shows the document
 * and category features only for Import. Long presses pick the job or open entry dialogs.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using Warehouse.Fragments.Tempates;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Warehouse.Library;
using Warehouse.Library.Adapters;
using Warehouse.Library.Bluetooth;
using Warehouse.Library.Views;
using Warehouse.Library.Data.Tables;
using System.Runtime.InteropServices;

using Result = Warehouse.Library.Result;
namespace Warehouse.Fragments
{
    public class TimeStamp : ScanTemplate
    {
        public ReadThread reading;
        private SwipeRefreshLayout refresher;
        private RecyclerView rv;
        private RecyclerView.LayoutManager lm;
       
        private CarpetAdapter da;
        /// <summary>
        /// Reassigned on every job change and refresh with the carpets dbHelper reports as checked
        /// today for the job's column.
        /// </summary>
        private List<ScannedCarpets> Carpets;

        private CarpetFeature DocuNum, Category, Quality;
        private TextView Pieces, Job;

        /// <summary>
        /// Backing store for items, built on first access.
        /// </summary>
        private List<TimeStampsAdapter.TimeStampItem> _items;

        public TimeStamp() : base()
        {
           Name = "Counting";
       }
        public TimeStamp(int Layout) : base(Layout)
        {
            Name = "Counting";
        }
        /// <summary>
        /// Stays null until a job is set; the CurrentJob getter then falls back to the first job,
        /// Import.
        /// </summary>
        private TimeStampsAdapter.TimeStampItem _currentjob;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            HasOptionsMenu = true;
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = base.OnCreateView(inflater, container, savedInstanceState);
            DocuNum = view.FindViewById<CarpetFeature>(Resource.Id.docuInView);
            Category = view.FindViewById<CarpetFeature>(Resource.Id.cc);
            Quality = view.FindViewById<CarpetFeature>(Resource.Id.qq);
            Pieces = view.FindViewById<TextView>(Resource.Id.PiecesCount);
            Job = view.FindViewById<TextView>(Resource.Id.JobView);
            // Only the category and document number features are registered in CarpetFeatures, in
            // that order.
            CarpetFeatures.AddRange(new CarpetFeature[] { Category,DocuNum});
            DocuNum.Click  += (a,b) => scan(DocuNum);
            DocuNum.LongClick += DocuNum_LongClick;
            Category.LongClick += Category_LongClick;
            Job.LongClick += Job_LongClick;
            rv = view.FindViewById<RecyclerView>(Resource.Id.recyclerView1);
            lm = new LinearLayoutManager(Activity);
            rv.SetLayoutManager(lm);
            // Must come after Job, DocuNum, Category and Pieces are found, because the setter
            // writes to them; it also creates da, which is why the adapter can be attached on the
            // next line.
            CurrentJob = items[0];
            rv.SetAdapter(da);
            refresher = view.FindViewById<SwipeRefreshLayout>(Resource.Id.Refresher);
            refresher.SetColorSchemeColors(
                Resources.GetColor(Resource.Color.accent_material_dark),
                Resources.GetColor(Resource.Color.colorPrimaryDarkk),
                Resources.GetColor(Resource.Color.colorAccent),
                Resources.GetColor(Resource.Color.colorPrimary));
            refresher.SetDistanceToTriggerSync(100);
            refresher.Refreshing = false;
            refresher.Refresh += HandleRefresh;
            this.OnItemFound += TimeStamp_OnItemFound;
            // Recomputed from CheckedPieces, replacing the count the CurrentJob setter took from
            // today's list.
            Pieces.Text = Helper.dbHelper.CheckedPieces(CurrentJob.Column).ToString();
            view.SetBackgroundResource(Resource.Color.gridview_selected_bg_color);
            Job.Text = CurrentJob.Title;
            return view;
        }

        /// <summary>
        /// Opens a feature choice dialog. It returns early when no item is current, unless the
        /// sender is the Seazon or Collaborator feature. The dialog's click handler reads
        /// CurrentFeature at click time, which is set to the sender below.
        /// </summary>
        private void Category_LongClick(object sender, View.LongClickEventArgs e)
        {

            CarpetFeature item = (CarpetFeature)sender;
            CurrentFeature = item;
            if (!Object.Equals(item, Seazon) &&
                !Object.Equals(item, Collaborator) &&
                Object.Equals(CurrentItem, null))
            {
                return;
            }
            EventHandler<DialogClickEventArgs> ev = (s, args) =>
            {
                var feat = CurrentFeature;
                var alert = (AlertDialog)s;
                int position = alert.ListView.CheckedItemPosition;
                // Only a category selection is processed.
                if (feat.Source == ScanItemSource.Category)
                {
                    // The checked position indexes dbHelper.Categories directly, so the dialog
                    // list must share that order; the chosen CODE is wrapped as a Code39 Result
                    // and goes through the same path as a scanned category.
                    Result result = new Result(Helper.dbHelper.Categories[position].CODE, BarcodeFormat.Code39);
                    QueryCategoryResult(result);
                }
                alert.Hide();
            };
            // Reads the property of CurrentItem whose name equals the feature's Source text, for
            // example Source Category reads CurrentItem.Category, and passes that Guid to the
            // dialog.
            Guid OID = (Guid)CurrentItem.GetType().GetProperties().Where(p => p.Name == item.Source.ToString()).FirstOrDefault().GetValue(CurrentItem);
            var dialog = Helper.CarpetFeatureDialog(Context, item, ev, OID);
            dialog.Show();
        }

        private void TimeStamp_OnItemFound(object sender, OnItemFoundEventArgs e)
        {
            if (object.Equals(CurrentItem, null))
            {
                return;
            }
            // For Export with Settings.CheckForDims on, a carpet whose Length times Width is 0,
            // for example 200 by 0, raises an error message, but the stamp below is still written.
            if (Object.Equals(CurrentJob.Name, "Export") && Library.Settings.CheckForDims)
            {
                if (CurrentItem.Length * CurrentItem.Width == 0)
                {
                    Helper.ErrorMessage("","Το είδος δεν έχει διαστάσεις",false);
                }
            }
            // Maps the job Name to the date field it sets; Import also sets CheckOut to
            // dbHelper.EmptyDate(). A Name with no case sets nothing but is still saved.
            switch (CurrentJob.Name)
            {
                case "Import":
                    CurrentItem.CheckIn = DateTime.Now;
                    CurrentItem.CheckOut = Helper.dbHelper.EmptyDate();
                    break;
                case "Shaked":
                    CurrentItem.Shaked = DateTime.Now;
                    break;
                case "Washed":
                    CurrentItem.Washed = DateTime.Now;
                    break;
                case "Spreaded":
                    CurrentItem.Spreaded = DateTime.Now;
                    break;
                case "Sended":
                    CurrentItem.RepairOut = DateTime.Now;
                    break;
                case "Returned":
                    CurrentItem.RepairIn = DateTime.Now;
                    break;
                case "Export":
                    CurrentItem.CheckOut = DateTime.Now;
                    break;
            }
            if (Helper.dbHelper.InsertOrUpdateCarpet(CurrentItem))
            {
                // The count is recomputed from the database, and the label update is posted to the
                // UI thread.
                Activity.RunOnUiThread(() => { Pieces.Text = Helper.dbHelper.CheckedPieces(CurrentJob.Column).ToString(); });
                return;
            }
            else
            {
                var title = @"Αποθήκευση μεταβολών";
                var text = @"Η εγγραφή δεν τροποποιήθηκε";
                Helper.ErrorMessage(title, text, false);
            }
        }


        /// <summary>
        /// Seven jobs in fixed order, index 0 being Import. The first argument is the Name the
        /// switches test, the second the Title shown and matched by RowIdx, the third the carpet
        /// date column passed to CheckedPieces and CheckedToday.
        /// </summary>
        List<TimeStampsAdapter.TimeStampItem> items
        {
            get
            {
                if (object.Equals(_items,null))
                {
                    _items = new List<TimeStampsAdapter.TimeStampItem>();
                    // _items is assigned before these calls, so each items access returns the same
                    // list rather than building it again.
                    items.Add(new TimeStampsAdapter.TimeStampItem("Import", "Εισαγωγή", "CheckIn"));
                    items.Add(new TimeStampsAdapter.TimeStampItem("Shaked", "Τίναγμα", "Shaked"));
                    items.Add(new TimeStampsAdapter.TimeStampItem("Washed", "Πλύσιμο", "Washed"));
                    items.Add(new TimeStampsAdapter.TimeStampItem("Spreaded", "Απλωμα", "Spreaded"));
                    items.Add(new TimeStampsAdapter.TimeStampItem("Sended", "Προς επισκευή", "RepairOut"));
                    items.Add(new TimeStampsAdapter.TimeStampItem("Returned", "Από επισκευή", "RepairIn"));
                    items.Add(new TimeStampsAdapter.TimeStampItem("Export", "Εξαγωγή", "CheckOut"));
                }
                return _items;
            }
        }
        private TimeStampsAdapter.TimeStampItem CurrentJob
        {
            get
            {
                if (object.Equals(_currentjob, null))
                {
                    return items[0];
                }
                else
                {
                    return _currentjob;
                }
            }
            // Writes Job and Pieces, so it needs OnCreateView's view lookups done first. Each set
            // clears the adapter and reloads it with today's carpets for the new job's column.
            set
            {
                _currentjob = value;
                Job.Text = _currentjob.Title;
                if (object.Equals(da, null))
                {
                    // Created on the first set only; SetData then fills it with the loaded list.
                    da = new CarpetAdapter(Carpets);
                }
                da.ClearData();
                Carpets = Helper.dbHelper.CheckedToday(CurrentJob.Column);
                da.SetData(Carpets, _currentjob.Name);
                Pieces.Text = Carpets.Count.ToString();
                // For Import the two features are shown and their lock follows
                // Settings.DocuNumbers and Settings.CategoryOnTimestamp; every other job hides
                // them and calls LockThis(true).
                if (_currentjob.Name == "Import")
                {
                    DocuNum.Visibility = ViewStates.Visible;
                    Category.Visibility = ViewStates.Visible;
                    DocuNum.LockThis(Library.Settings.DocuNumbers);
                    Category.LockThis(Library.Settings.CategoryOnTimestamp);
                }
                else
                {
                    DocuNum.Visibility = ViewStates.Invisible;
                    Category.Visibility = ViewStates.Invisible;
                    DocuNum.LockThis(true);
                    Category.LockThis(true);
                }
            }

        }

        /// <summary>
        /// Shows the job titles as a single-choice list with the current job checked; a choice
        /// assigns CurrentJob, which reloads the list, and closes the dialog.
        /// </summary>
        private void Job_LongClick(object sender, View.LongClickEventArgs e)
        {
            EventHandler<DialogClickEventArgs> ev = (s, args) =>
            {
                var alert = (AlertDialog)s;
                int position = alert.ListView.CheckedItemPosition;
                CurrentJob = items[position];
               alert.Dismiss();
            };
            // -1 leaves no entry checked, the same value RowIdx returns when no title matches.
            int selected = -1;
            var dialog = new AlertDialog.Builder(Context);
            dialog.SetIconAttribute(16843252);
            dialog.SetTitle("Εργασία");
            string[] data = items.Select(o => o.Title).ToArray<string>();
            if (!Object.Equals(CurrentJob,null))
            {
                selected = RowIdx(items, CurrentJob.Title);
            }
            dialog.SetSingleChoiceItems(data, selected, ev);
            dialog.Show();
        }
        /// <summary>
        /// Returns the index of the first item whose Title equals ID, or -1 when none does.
        /// </summary>
        static int RowIdx(List<TimeStampsAdapter.TimeStampItem> Table, string ID)
        {
            int recordIndex = -1;
            var record = Table.Where(i => i.Title == ID).FirstOrDefault();
            if (!object.Equals(record, null))
            {
                recordIndex = Table.IndexOf(record);
            }
            return recordIndex;
        }
        /// <summary>
        /// Typed entry of a document number. The EditText gets id 100 so the Confirm handler can
        /// find it again through alert, which is assigned before the dialog is shown and so is set
        /// when a button is pressed.
        /// </summary>
        private void DocuNum_LongClick(object sender, View.LongClickEventArgs e)
        {
            CurrentFeature = DocuNum;
            var dialog = new AlertDialog.Builder(Context);
            dialog.SetTitle("Αριθμός δελτίου");
            AlertDialog alert = null;
            dialog.SetPositiveButton(Resource.String.Confirm, (s, z) =>
            {
                string returnStr = (alert.FindViewById<EditText>(100).Text);
                // Non-numeric text leaves without a query; the dialog still closes, as AlertDialog
                // builder buttons do after their handler.
                if (!long.TryParse(returnStr, out _))
                    return;
                Result result = new Result(returnStr, (BarcodeFormat)Warehouse.Library.Settings.barcode);

                QueryDocResult(result);
                alert.Hide();
            });
            dialog.SetNegativeButton(Resource.String.cancel, (s, z) =>
            {
                return;
            });
            alert = dialog.Create();
            EditText input = new EditText(alert.Context);
            input.InputType = Android.Text.InputTypes.ClassNumber;
            input.Id = 100;
            // The filter bounds the value to 0 through 999999, which also fits the int parse in
            // QueryDocResult.
            input.SetFilters(new IInputFilter[] { new MinMaxInputFilter(0, 999999) });
            alert.SetView(input);
            alert.Window.SetSoftInputMode(SoftInput.StateVisible);
            alert.Show();
        }
        /// <summary>
        /// Repeats the CurrentJob setter's reload for the same job; _currentjob is already set
        /// because OnCreateView assigns CurrentJob before attaching this handler.
        /// </summary>
        private void HandleRefresh(object sender, EventArgs e)
        {
            da.ClearData();
            Carpets = Helper.dbHelper.CheckedToday(CurrentJob.Column);
            da.SetData(Carpets, _currentjob.Name);
            Pieces.Text = Carpets.Count.ToString();
            refresher.Refreshing = false;
        }
        public override void QueryScanResult(Result result)
        {
            // A scan fills whichever feature is current: document number and category scans update
            // the current carpet, and anything else is looked up as a carpet.
            if (CurrentFeature == DocuNum)
            {
                QueryDocResult(result);
                return;
            }
            if (CurrentFeature == Category)
            {
                QueryCategoryResult(result);
                return;
            }
            try
            {
                base.QueryScanResult(result);
                // After the base lookup, an empty exclusion list lets Assign refresh every feature
                // from the found item; the item goes to the top of the list only if no row has the
                // same OID.
                Assign(CurrentItem, new ScanItemSource[0]);
                if (da.Data.Where(c => c.OID == CurrentItem.OID).Count() <= 0)
                {
                    da.Data.Insert(0, CurrentItem);
                }
                da.NotifyDataSetChanged();
            }
            catch (Exception ex)
            {
                // Any exception from the lookup or list update is shown as a message instead of
                // propagating.
                Helper.ErrorMessage("Αναζήτηση είδους", ex.Message, false);
            }
         }

        /// <summary>
        /// Line breaks and asterisks are stripped before parsing, so a scan of *123* followed by CR
        /// LF yields 123. Nothing is saved unless DocuNum is the current feature and an item is
        /// current.
        /// </summary>
        public void QueryDocResult(Result result)
        {

            bool isNumeric = int.TryParse(result.Text.
                Replace("\r", "").
                Replace("\n", "").
                Replace("*", ""), out int n);
            if (CurrentFeature == DocuNum)
            {
                if (!isNumeric)
                {
                    var title = @"Αποθήκευση μεταβολών";
                    var text = "Πρέπει να είναι αριθμός !";
                    Helper.ErrorMessage(title, text, false);
                    return;
                }
                if (!Object.Equals(CurrentItem, null))
                {
                    CurrentItem.DocuIn = n;
                    // Document number 0 dates CheckIn to 1 January of the current year; any other
                    // number dates it now.
                    if (n == 0)
                    {
                        CurrentItem.CheckIn = new DateTime(DateTime.Now.Year, 1, 1);
                    }
                    else
                    {
                        CurrentItem.CheckIn = DateTime.Now;
                    }
                    if (Helper.dbHelper.InsertOrUpdateCarpet(CurrentItem))
                    {
                        // On a successful save the UI update adds the carpet to the top of the
                        // list if absent, refreshes the count, plays a confirm tone and advances
                        // to the next feature.
                        Activity.RunOnUiThread(() =>
                        {
                            DocuNum.Description.Text = CurrentItem.DocuIn.ToString();

                            if (da.Data.Where(c => c.OID == CurrentItem.OID).Count() <= 0)
                            {
                                da.Data.Insert(0, CurrentItem);
                                da.NotifyDataSetChanged();
                            }
                            Pieces.Text = Helper.dbHelper.CheckedPieces(CurrentJob.Column).ToString();
                            Helper.PlaySound(Android.Media.Tone.CdmaConfirm);
                            CurrentFeature = NextFeature();
                       });
                    }
                    else
                    {
                        var title = @"Αποθήκευση μεταβολών";
                        var text = "Η εγγραφή δεν τροποποιήθηκε !";
                        Helper.ErrorMessage(title, text, false);
                    }
                }
            }
        }
        /// <summary>
        /// Same cleaning and numeric check as QueryDocResult, then the category is looked up by its
        /// code; a missing category or current item stops with an error, and a match is stored on
        /// the carpet by its OID.
        /// </summary>
        public void QueryCategoryResult(Result result)
        {
            bool isNumeric = int.TryParse(result.Text.
                Replace("\r", "").
                Replace("\n", "").
                Replace("*", ""), out int n);
            TableObject itemData;
            if (!isNumeric)
            {
                var title = @"Αποθήκευση μεταβολών";
                var text = @"Πρέπει να είναι αριθμός !";
                Helper.ErrorMessage(title, text, false);
                return;
            }
            if (!Object.Equals(CurrentItem, null))
            {
                // The lookup uses the same cleaned text as the number check, so a code still
                // holding line breaks or asterisks is found.
                itemData = Helper.dbHelper.FindObject(ScanItemSource.Category, result.Text.
                    Replace("\r", "").
                    Replace("\n", "").
                    Replace("*", ""));
                if (Object.Equals(itemData, null))
                {
                    Helper.ErrorMessage("Αναζήτηση κατηγορίας", "Δεν βρέθηκε η κατηγορία", false);
                    return;
                }
                CurrentItem.Category = itemData.OID;
                if (Helper.dbHelper.InsertOrUpdateCarpet(CurrentItem))
                {
                    Activity.RunOnUiThread(() =>
                    {
                         Category.Description.Text = itemData.DESCRIPTION;
                        // Speech is attempted only when both text-to-speech settings are on; any
                        // earlier utterance is cancelled first and a fresh token source is stored
                        // in cts so the next call can cancel this one.
                        if (Library.Settings.tts_Enabled && Library.Settings.tts_ScannerData)
                        {
                            if (!Object.Equals(cts, null))
                            {
                                CancelSpeech();
                            }
                            cts = new System.Threading.CancellationTokenSource();
                            _ = Xamarin.Essentials.TextToSpeech.SpeakAsync(itemData.DESCRIPTION, cts.Token);
                        }
                        Helper.PlaySound(Android.Media.Tone.CdmaConfirm);
                            CurrentFeature = NextFeature();
                    });
                }
                else
                {
                    var title = @"Αποθήκευση μεταβολών";
                    var text = @"Η εγγραφή δεν τροποποιήθηκε !";
                    Helper.ErrorMessage(title, text, false);
                }
            }
            else
            {
                var title = @"Αποθήκευση μεταβολών";
                var text = @"Η εγγραφή δεν τροποποιήθηκε !";
                Helper.ErrorMessage(title, text, false);
            }
        }
        /// <summary>
        /// All updates run on the UI thread because they write to the feature views. A null item
        /// makes both features reapply their format; otherwise they show the item's document number
        /// and, when the category OID is found, its description.
        /// </summary>
        public override void Assign(ScannedCarpets item, ScanItemSource[] Excluded)
        {
            Activity.RunOnUiThread(() =>
            {
                base.Assign(item, Excluded);
                if ( Object.Equals(item,null))
                {
                    DocuNum.ApplyFormat(); 
                    Category.ApplyFormat();
                    return;
                }
                DocuNum.Description.Text = item.DocuIn.ToString();
                var res = Helper.dbHelper.FindObject(Warehouse.Library.ScanItemSource.Category, item.Category);
                if(!Object.Equals(res, null))
                {
                    Category.Description.Text = res.DESCRIPTION;
                }
            });
        }
   
    }
}
