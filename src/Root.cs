/*
 * Main activity that hosts every screen in one container: it builds the toolbar and navigation
 * drawer, shows Splash first, and swaps screens through LoadFragment, which records the shown
 * fragment in mCurrentFragment. Drawer picks go through LeftDrawer_NavigationItemSelected to
 * ListItemClicked, which turns a position into a fragment and calls LoadFragment. On every resume
 * it tries to open an RFCOMM link to the bonded scanner named in settings and starts a ReadThread,
 * whose scans are routed on the UI thread to mCurrentFragment by its type. Sunmi scanner
 * broadcasts are received separately by SunmiReceiver.
 */
using System;
using System.Linq;
using Android.App;
using Android.Bluetooth;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.Core.View;
using AndroidX.DrawerLayout.Widget;
using Google.Android.Material.Navigation;
using Java.Util;
using Warehouse.Fragments;
using Warehouse.Fragments.Tempates;
using Warehouse.Library;
using Warehouse.Library.Bluetooth;
using Warehouse.Library.BroadcastReceivers;
using Fragment = AndroidX.Fragment.App.Fragment;
using Result = Warehouse.Library.Result;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace Warehouse
{
    /// <summary>
    /// Κύρια δραστηριότητα: γραμμή εργαλείων, συρτάρι με τις οθόνες, ο σαρωτής Bluetooth και ο
    /// δέκτης σαρώσεων Sunmi. Ξεκινά με την οθόνη εκκίνησης.
    /// </summary>
    [Activity(Label = "@string/app_name", MainLauncher = true, Theme = "@style/UltraClean")]
    public class Root : AppCompatActivity
    {
        /// <summary>
        /// Σειριακή θύρα (SPP) του σαρωτή.
        /// </summary>
        const string SerialPortUUID = "00001101-0000-1000-8000-00805F9B34FB";

        public Toolbar mToolbar;
        public ActionBarDrawerToggle mDrawerToggle;
        public NavigationView mLeftDrawer;
        public Fragment mCurrentFragment;
        /// <summary>
        /// One packing screen lives for the activity's lifetime: menu position 0 always loads this
        /// same instance, while every other screen is created anew on each pick.
        /// </summary>
        public NewPacking NewPacking;

        DrawerLayout mDrawerLayout;
        BluetoothSocket mSocket;
        ReadThread mReading;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_main);

            mToolbar = FindViewById<Toolbar>(Resource.Id.mToolbar);
            SetSupportActionBar(mToolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            mDrawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);
            mLeftDrawer = FindViewById<NavigationView>(Resource.Id.left_drawer);
            mDrawerToggle = new ActionBarDrawerToggle(this, mDrawerLayout, mToolbar, Resource.String.drawer_open, Resource.String.drawer_close);
            mDrawerLayout.AddDrawerListener(mDrawerToggle);
            // Aligns the toolbar's drawer indicator with the drawer's current open or closed
            // state; the listener added above keeps it in step afterwards.
            mDrawerToggle.SyncState();
            mLeftDrawer.NavigationItemSelected += LeftDrawer_NavigationItemSelected;

            NewPacking = new NewPacking(Resource.Layout.fragment_packing);

            // Scans from a Sunmi device arrive as this broadcast and are handled by SunmiReceiver,
            // apart from the Bluetooth path.
            RegisterReceiver(new SunmiReceiver(), new Android.Content.IntentFilter("com.sunmi.scanner.ACTION_DATA_CODE_RECEIVED"));

            // Splash is shown first with no back stack entry, and the packing item is checked in
            // the drawer.
            LoadFragment(new Splash(), Resource.Id.menu_packing, "Splash", FragmentDirection.Enter, false);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Runs on every resume, so a scanner that was off or out of range is tried again each
            // time the activity returns; an already connected socket makes it return at once.
            ConnectScanner();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (!Helper.Is_null(mSocket))
                mSocket.Close();
        }

        /// <summary>
        /// Συνδέεται με τη συζευγμένη συσκευή που έχει οριστεί ως σαρωτής και διαβάζει τις σαρώσεις της.
        /// </summary>
        void ConnectScanner()
        {
            if (!Helper.Is_null(mSocket) && mSocket.IsConnected)
                return;

            try
            {
                // Takes the first bonded device whose name equals Settings.BarCodeDevice. With no
                // Bluetooth adapter the ?. makes device null, and the method returns without an
                // error message.
                BluetoothDevice device = Helper.BluetoothAdapter?.BondedDevices.FirstOrDefault(d => d.Name == Library.Settings.BarCodeDevice);
                if (Helper.Is_null(device))
                    return;

                mSocket = device.CreateRfcommSocketToServiceRecord(UUID.FromString(SerialPortUUID));
                // Connect blocks until the link is made or throws, and here it runs on the UI
                // thread from OnResume; any failure lands in the catch.
                mSocket.Connect();

                // The reader gets the socket's input stream and reports each scan through
                // StreamRead.
                mReading = new ReadThread(this, mSocket.InputStream);
                mReading.StreamRead += Reading_StreamRead;
                mReading.Start();
            }
            catch (Exception ex)
            {
                // Clearing the socket lets the next OnResume try again, since the early return
                // needs a non-null, connected socket.
                mSocket = null;
                Helper.ErrorMessage("Σύνδεση σαρωτή", ex.Message, false);
            }
        }

        /// <summary>
        /// Δίνει κάθε σάρωση στην τρέχουσα οθόνη, στο κύριο νήμα.
        /// </summary>
        void Reading_StreamRead(object sender, ReadThread.StreamReadEventArgs e)
        {
            // FullID is preferred; CleanData is used only when FullID is null.
            Result result = new Result(e.FullID ?? e.CleanData, e.Format);

            // Fragments are touched only on the UI thread, so the routing is posted there whatever
            // thread raised the event.
            RunOnUiThread(() =>
            {
                // Types are tested in this order, so a ScanTemplate gets QueryScanResult even if
                // it also matches a later type. NewPicking gets ValidateCode instead, and a screen
                // of any other type drops the scan.
                if (mCurrentFragment is ScanTemplate template)
                    template.QueryScanResult(result);
                else if (mCurrentFragment is Fragments.Shipment shipment)
                    shipment.QueryScanResult(result);
                else if (mCurrentFragment is NewPicking picking)
                    picking.ValidateCode(result);
            });
        }

        public void LoadFragment(Fragment fragment, int MenuItemId, string Tag, FragmentDirection Direction, bool AddToBackStack)
        {
            // Set before the transaction commits, so a scan arriving right away already routes to
            // the new screen.
            mCurrentFragment = fragment;

            var transaction = SupportFragmentManager.BeginTransaction();
            // Enter uses slide-up for the entering and exiting views and slide-down for back stack
            // pops; any other direction swaps the two pairs.
            if (Direction == FragmentDirection.Enter)
                transaction.SetCustomAnimations(Resource.Animation.slideup, Resource.Animation.antislideup, Resource.Animation.slidedown, Resource.Animation.antislidedown);
            else
                transaction.SetCustomAnimations(Resource.Animation.slidedown, Resource.Animation.antislidedown, Resource.Animation.slideup, Resource.Animation.antislideup);
            // Replace removes whatever fragment sits in the container, so one screen shows at a
            // time; the tag also names the back stack entry.
            transaction.Replace(Resource.Id.container, fragment, Tag);
            if (AddToBackStack)
                transaction.AddToBackStack(Tag);
            transaction.Commit();

            mLeftDrawer.SetCheckedItem(MenuItemId);
            mDrawerLayout.CloseDrawers();
        }

        /// <summary>
        /// Χωρίς σύνδεση με βάση δεδομένων μένουν ενεργές μόνο η σύνδεση και οι ρυθμίσεις.
        /// </summary>
        public void InitializeMenu(bool connected)
        {
            // Example: with connected false, a submenu item stays enabled only if it is
            // menu_connection or menu_settings, and every top-level item without a submenu is
            // disabled whatever its id. Items that have submenus are never changed themselves.
            IMenu menu = mLeftDrawer.Menu;
            for (int i = 0; i < menu.Size(); i++)
            {
                IMenuItem item = menu.GetItem(i);
                if (item.HasSubMenu)
                {
                    for (int j = 0; j < item.SubMenu.Size(); j++)
                    {
                        IMenuItem sub = item.SubMenu.GetItem(j);
                        sub.SetEnabled(connected || sub.ItemId == Resource.Id.menu_connection || sub.ItemId == Resource.Id.menu_settings);
                    }
                }
                else
                    item.SetEnabled(connected);
            }
        }

        void LeftDrawer_NavigationItemSelected(object sender, NavigationView.NavigationItemSelectedEventArgs e)
        {
            // Maps drawer ids to ListItemClicked positions; an id that is not listed loads
            // nothing.
            switch (e.MenuItem.ItemId)
            {
                case Resource.Id.menu_packing: ListItemClicked(0); break;
                case Resource.Id.menu_inventory: ListItemClicked(1); break;
                case Resource.Id.menu_timestamp: ListItemClicked(2); break;
                case Resource.Id.menu_timestamps: ListItemClicked(3); break;
                case Resource.Id.menu_shipment: ListItemClicked(4); break;
                case Resource.Id.menu_picking: ListItemClicked(5); break;
                case Resource.Id.menu_notes: ListItemClicked(6); break;
                case Resource.Id.menu_pending: ListItemClicked(7); break;
                case Resource.Id.menu_tables: ListItemClicked(8); break;
                case Resource.Id.menu_settings: ListItemClicked(9); break;
                case Resource.Id.menu_connection: ListItemClicked(99); break;
            }
        }

        /// <summary>
        /// Ανοίγει την οθόνη της θέσης: 0 πακετάρισμα, ..., 99 η σύνδεση με τη βάση δεδομένων.
        /// </summary>
        public void ListItemClicked(int position)
        {
            // Restores the drawer indicator, which OnOptionsItemSelected reads to choose between
            // opening the drawer and returning to settings. It is set even for a position with no
            // case, which loads nothing.
            mDrawerToggle.DrawerIndicatorEnabled = true;

            switch (position)
            {
                case 0:
                    LoadFragment(NewPacking, Resource.Id.menu_packing, "Packing", FragmentDirection.Enter, false);
                    break;
                case 1:
                    LoadFragment(new NewInventory(Resource.Layout.fragment_inventory), Resource.Id.menu_inventory, "Inventory", FragmentDirection.Enter, false);
                    break;
                case 2:
                    LoadFragment(new TimeStamp(Resource.Layout.fragment_timestamp), Resource.Id.menu_timestamp, "Counting", FragmentDirection.Enter, false);
                    break;
                case 3:
                    LoadFragment(new TimeStamps(), Resource.Id.menu_timestamps, "TimeStamps", FragmentDirection.Enter, false);
                    break;
                case 4:
                    LoadFragment(new Fragments.Shipment(), Resource.Id.menu_shipment, "Shipment", FragmentDirection.Enter, false);
                    break;
                case 5:
                    LoadFragment(new NewPicking(), Resource.Id.menu_picking, "Picking", FragmentDirection.Enter, false);
                    break;
                case 6:
                    LoadFragment(new Notes(Resource.Layout.fragment_notes), Resource.Id.menu_notes, "Notes", FragmentDirection.Enter, false);
                    break;
                case 7:
                    LoadFragment(new Pending(), Resource.Id.menu_pending, "Pending", FragmentDirection.Enter, false);
                    break;
                case 8:
                    LoadFragment(new Tables(), Resource.Id.menu_tables, "Tables", FragmentDirection.Enter, false);
                    break;
                case 9:
                    LoadFragment(new Fragments.Settings(), Resource.Id.menu_settings, "Settings", FragmentDirection.Enter, false);
                    break;
                case 99:
                    // The connection screen receives this activity and the shared Helper.dbHelper
                    // rather than a layout id.
                    LoadFragment(new dbSettings(this, Helper.dbHelper), Resource.Id.menu_connection, "Connection", FragmentDirection.Enter, false);
                    break;
            }
        }

        /// <summary>
        /// Το κουμπί αρχικής ανοίγει το συρτάρι· σε υποσελίδα ρυθμίσεων (χωρίς δείκτη συρταριού)
        /// επιστρέφει στις ρυθμίσεις.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                // Position 9 reloads the settings screen, and ListItemClicked turns the indicator
                // back on.
                if (mDrawerToggle.DrawerIndicatorEnabled)
                    mDrawerLayout.OpenDrawer(GravityCompat.Start);
                else
                    ListItemClicked(9);
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
