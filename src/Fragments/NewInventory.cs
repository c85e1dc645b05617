/*
 * Places carpets on a shelf during a stock count. A shelf is chosen either from a long-press
 * dialog or by a Code39 scan resolved in QueryShelf, and its id is kept in CurrentShelf. Each
 * later item found by the base scan template is stamped with that shelf in UpdateItemShelf and
 * saved. Every change is followed by a reload of the shelf's piece count and its item list from
 * the database. CurrentShelf starts as Guid.Empty, so until a shelf is chosen the list and the
 * count are queried for the empty shelf id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.FloatingActionButton;
using Warehouse.Fragments.Tempates;
using Warehouse.Library;
using Warehouse.Library.Adapters;
using Warehouse.Library.Bluetooth;
using Warehouse.Library.Data;
using Warehouse.Library.Data.Tables;
using Warehouse.Library.Views;
using static Android.Views.View;
using Result = Warehouse.Library.Result;

namespace Warehouse.Fragments
{
    /// <summary>
    /// Scan screen with one scan feature, Code; the shelf feature is kept apart from the item
    /// fields that are reset between scans.
    /// </summary>
    public class NewInventory : FullScanTemplate
    {
        private FloatingActionButton button ;
        /// <summary>
        /// Scan-feature view whose Description shows the piece count of the current shelf; it is
        /// refreshed after every save, clear or shelf change.
        /// </summary>
        private CarpetFeature Pieces;
        public ReadThread reading;
        /// <summary>
        /// Id of the chosen shelf; it drives every ItemsOnShelf and ShelfPieces query in this class
        /// and is written only by QueryShelf.
        /// </summary>
        private Guid CurrentShelf = Guid.Empty;
        private Android.Views.View RootView;
        private SwipeRefreshLayout refresher;
        private RecyclerView rv;
        private RecyclerView.LayoutManager lm;
        private DailyAdapter da;
        /// <summary>
        /// Last list loaded from the database for CurrentShelf; later refreshes pass fresh query
        /// results straight to the adapter.
        /// </summary>
        private List<ScannedCarpets> Carpets;

        /// <summary>
        /// The layout id is handed to the base template, which inflates it in OnCreateView.
        /// </summary>
        public NewInventory(int Layout) : base(Layout)
        {
            Name = "Inventory";
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            HasOptionsMenu = true;
            Root root = (Root)Activity;
            root.mToolbar.Visibility= Android.Views.ViewStates.Visible;

        }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            Android.Views.View view = base.OnCreateView(inflater, container, savedInstanceState);

            // Replaces the base feature list so that Code is the only feature scanned for items.
            CarpetFeatures.Clear();
            CarpetFeatures.AddRange(new CarpetFeature[] { Code });

            button = view.FindViewById<FloatingActionButton>(Resource.Id.fabSearch);
            Pieces = view.FindViewById<CarpetFeature>(Resource.Id.Carpet_Pieces);

            // Swaps the base long-press handler on the shelf feature for the shelf-picking dialog
            // in Shelf_LongClick.
            Shelf.LongClick -= ListItems_LongClick;
            Shelf.LongClick += Shelf_LongClick;


            // Item lookups by the base template end in NewInventory_OnItemFound, which files the
            // found item on the current shelf.
            OnItemFound += NewInventory_OnItemFound;

            view.SetBackgroundResource(Resource.Drawable.background_1);


            RootView = view;
            // On first display CurrentShelf is still Guid.Empty, so this loads the items whose
            // shelf is empty.
            Carpets = Helper.dbHelper.ItemsOnShelf(CurrentShelf);
            da = new DailyAdapter(Carpets);
            da.ItemLongClick += Adapter_ItemLongClick;
            rv = view.FindViewById<RecyclerView>(Resource.Id.recyclerView1);
            rv.SetAdapter(da);
            da.SetData(Helper.dbHelper.ItemsOnShelf(CurrentShelf));
            lm = new LinearLayoutManager(Activity);
            rv.SetLayoutManager(lm);
            refresher = view.FindViewById<SwipeRefreshLayout>(Resource.Id.activity_main_swipe_refresh_layout);
            refresher.SetColorSchemeColors(Resources.GetColor(Resource.Color.colorPrimary), Resources.GetColor(Resource.Color.colorPrimaryDark),
                Resources.GetColor(Resource.Color.colorAccent), Resources.GetColor(Resource.Color.appbar_padding_top));
            // Pull distance that triggers HandleRefresh.
            refresher.SetDistanceToTriggerSync(100);
            refresher.Refreshing = false;
            refresher.Refresh += HandleRefresh;



            return view;
        }

        /// <summary>
        /// Swipe-to-refresh handler; it reloads the list and the piece count for CurrentShelf, then
        /// stops the spinner.
        /// </summary>
        private void HandleRefresh(object sender, EventArgs e)
        {
            da.ClearData();
            Carpets = Helper.dbHelper.ItemsOnShelf(CurrentShelf);
            da.SetData(Carpets);
            Pieces.Description.Text = Helper.dbHelper.ShelfPieces(CurrentShelf).ToString();
            refresher.Refreshing = false;
        }

        /// <summary>
        /// Runs after a scan lookup; an item is placed only when the base template has set
        /// CurrentItem, so a failed lookup changes nothing.
        /// </summary>
        private void NewInventory_OnItemFound(object sender, ScanTemplate.OnItemFoundEventArgs e)
        {

            if (!object.Equals(CurrentItem, null))
            {
                UpdateItemShelf();
            }


        }

        /// <summary>
        /// Moves CurrentItem onto CurrentShelf and saves it; on success the UI is refreshed on the
        /// UI thread, otherwise an error message is shown.
        /// </summary>
        private void UpdateItemShelf()
        {
            CurrentItem.Shelf = CurrentShelf;
            CurrentItem.Placed = DateTime.Now;
            CurrentItem.Updated = DateTime.Now;
            // Check-out is set to a fixed early date, the value this code writes for an item that
            // is in stock.
            CurrentItem.CheckOut = new DateTime(1900, 1, 1);

            if (Helper.dbHelper.InsertOrUpdateCarpet(CurrentItem))
            {
                Activity.RunOnUiThread(() =>
                {
                    Pieces.Description.Text = Helper.dbHelper.ShelfPieces(CurrentShelf).ToString();
                    da.SetData(Helper.dbHelper.ItemsOnShelf(CurrentShelf));

                    // An item with no category, or with width times length equal to zero (for
                    // example width 0 and length 200 gives 0), is checked further for missing
                    // parent data.
                    if (CurrentItem.Category == Guid.Empty ||
                             CurrentItem.Width * CurrentItem.Length == 0)
                    {
                        // The warning is shown only if the database also reports missing parent
                        // data and the warning setting is on.
                        if (Helper.dbHelper.ParentDataMissing(CurrentItem.OID))
                        {
                            string Title = "Αναζήτηση είδους";
                            string message = "Ελλειπή στοιχεία";
                            
                            if (Library.Settings.tts_CarpetWarnings)
                            {
                                Helper.ErrorMessage(Title, message,false);
                            }
                        }
                    }
                });
            }
            else
            {
                // Shown when InsertOrUpdateCarpet returns false; the list and the count are not
                // refreshed in this case.
                string Title = "Αποθήκευση μεταβολών";
                string message = "Η εγγραφή δεν τροποποιήθηκε";
                Helper.ErrorMessage(Title, message,false);
            }
        }

        /// <summary>
        /// On return to the screen the shelf description is reloaded from the Shelves table by id,
        /// and the count and the list are reloaded; the null checks skip views that are not yet
        /// created.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();

            if (!object.Equals(Shelf, null))
            {
                Shelves itemData = Helper.dbHelper.Shelves.Where(o => o.OID == CurrentShelf).FirstOrDefault();
                if (!object.Equals(itemData, null))
                {
                    Shelf.Description.Text = itemData.DESCRIPTION;
                }
            }

            if (!object.Equals(Pieces, null))
            {

                Pieces.Description.Text = Helper.dbHelper.ShelfPieces(CurrentShelf).ToString();
                da.SetData(Helper.dbHelper.ItemsOnShelf(CurrentShelf));

            }
        }


        /// <summary>
        /// Adds one menu item with id 9996, which OnOptionsItemSelected reads to clear the shelf.
        /// </summary>
        public override void OnCreateOptionsMenu(Android.Views.IMenu menu, Android.Views.MenuInflater inflater)
        {
            Android.Views.IMenuItem sysmenu = menu.Add(0,
              9996, 0, Resource.String.action_settings);

            sysmenu.SetIcon(Resource.Drawable.process_100);
            sysmenu.SetShowAsAction(Android.Views.ShowAsAction.WithText);
        }


        /// <summary>
        /// Every menu item reports the event as handled; only id 9996 does any work.
        /// </summary>
        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {

            if (item.ItemId == 9996)
            {
                int errors = 0;
                Toast.MakeText(Activity, $"Καθαρισμός θέσης . Παρακαλώ περιμένετε ",
                                       ToastLength.Long).Show();
                // Each item on the current shelf is detached and saved one by one; a false result
                // or an exception counts as one error, and the loop goes on with the next item.
                foreach (var c in Helper.dbHelper.ItemsOnShelf(CurrentShelf))
                {
                    try
                    {
                        // Guid.Empty is the shelf value for items that are on no shelf.
                        c.Shelf = Guid.Empty;
                        if (!Helper.dbHelper.InsertOrUpdateCarpet(c))
                            errors++;
                    }
                    catch (Exception)
                    {

                        errors++;
                    }
                }
                Activity.RunOnUiThread(() =>
                {

                    // Clears the current item fields but keeps the shelf; CurrentShelf is
                    // unchanged, so the count and the list are reloaded for that same shelf.
                    Assign(null, new ScanItemSource[] { ScanItemSource.Shelf });
                    Pieces.Description.Text = Helper.dbHelper.ShelfPieces(CurrentShelf).ToString();
                    da.SetData(Helper.dbHelper.ItemsOnShelf(CurrentShelf));
                    string msg = $"Ο καθαρισμός της θέσης ολοκληρώθηκε";
                    // With errors equal to 3 the message ends with the count 3; with 0 it ends
                    // with the success wording.
                    if (errors > 0)
                        msg = $"{msg} με {errors} σφάλματα.";
                    else
                        msg = $"{msg} επιτυχώς .";
                    Toast.MakeText(Activity, msg, ToastLength.Long).Show();
                });

                return true;
            }

            return true;
        }

     

        /// <summary>
        /// Opens the shelf list dialog for the long-pressed feature; the chosen shelf then goes
        /// through the same QueryShelf path as a scan.
        /// </summary>
        private void Shelf_LongClick(object sender, LongClickEventArgs e)
        {
            CarpetFeature Feature = (CarpetFeature)sender;
            CurrentFeature = Feature;


            EventHandler<DialogClickEventArgs> Callback = (s, args) =>
            {
                AlertDialog Dialog = (AlertDialog)s;
                int index = Dialog.ListView.CheckedItemPosition;


                // The checked position is used as an index into Helper.dbHelper.Shelves, so the
                // dialog rows must follow that list's order; the shelf code is wrapped as a Code39
                // result so that it passes the format check in QueryShelf.
                Result result = new Result(Helper.dbHelper.Shelves[index].CODE, BarcodeFormat.Code39);
                QueryShelf(result);


                Dialog.Hide();
            };

            Helper.CarpetFeatureDialog(Context, Feature, Callback, CurrentShelf).Show();

        }




        private void Button_LongClick(object sender, LongClickEventArgs e)
        {
            scan(Code);
        }

        /// <summary>
        /// Whatever Excluded the caller gives, the base receives only Shelf, so the shelf selection
        /// survives every reset.
        /// </summary>
        public override void Assign(ScannedCarpets item, ScanItemSource[] Excluded)
        {
            base.Assign(item, new ScanItemSource[] { ScanItemSource.Shelf });
        }




        /// <summary>
        /// Resolves a scanned or chosen code to a shelf through the source of CurrentFeature, which
        /// must be set before the call.
        /// </summary>
        public void QueryShelf(Result result)
        {
            // Shelf codes are accepted only in Code39; any other format plays an error tone and
            // changes nothing.
            if (result.BarcodeFormat != BarcodeFormat.Code39)
            {
                Helper.PlaySound(Tone.SupError);
                return;
            }

            CarpetFeature feature = CurrentFeature;
            ScanItemSource Parameter = feature.Source;
            string code = result.Text;
            TableObject itemData = null;
       
                    itemData = Helper.dbHelper.FindObject(Parameter,code);
        

            // An unknown code leaves CurrentShelf as it was and only plays the error tone.
            if (object.Equals(itemData, null))
            {
                Helper.PlaySound(Tone.SupError);
                return;
            }
            CurrentShelf = itemData.OID;
            Activity.RunOnUiThread(() =>
            {
                Shelf.Description.Text = itemData.CODE;
          
                Pieces.Description.Text = Helper.dbHelper.ShelfPieces(CurrentShelf).ToString();
                Helper.PlaySound(Tone.CdmaHighL);
                // With the new shelf in place, the current item is cleared and focus moves to the
                // next feature for item scanning.
                Assign(null, new ScanItemSource[] { ScanItemSource.Shelf });
                CurrentFeature = NextFeature();
                da.SetData(Helper.dbHelper.ItemsOnShelf(CurrentShelf));
            });
        }

        /// <summary>
        /// Long-pressing a row asks for confirmation, then takes that item off its shelf and
        /// reloads the count and the list.
        /// </summary>
        private void Adapter_ItemLongClick(object sender, DailyAdapterClickEventArgs e)
        {
            new AlertDialog.Builder(Activity)
             .SetTitle("Ακύρωση τοποθέτησης")
             .SetMessage("Θέλετε να ακυρώσετε την εγγραφή ?")
             .SetPositiveButton("Εντάξει", (a, b) =>
             {
                 var Record = da.Data[e.Position];
                 // new Guid() equals Guid.Empty, the same no-shelf value used when clearing a
                 // shelf.
                 Record.Shelf = new Guid();
                 Record.Placed = DateTime.Now;
                 if (!Helper.dbHelper.InsertOrUpdateCarpet(Record))
                     Helper.ErrorMessage("Αποθήκευση μεταβολών", "Η εγγραφή δεν τροποποιήθηκε", false);
                 // The count and the list are reloaded even if the save failed, so the display
                 // shows what the database holds.
                 Pieces.Description.Text = Helper.dbHelper.ShelfPieces(CurrentShelf).ToString();
                 da.SetData(Helper.dbHelper.ItemsOnShelf(CurrentShelf));

             })
             .SetNegativeButton("Ακυρο", (a, b) =>
             {

                 return;
             })
             .Show();
        }
    }
}
