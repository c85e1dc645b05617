/*
 * Lists the shipments read from Helper.dbHelper in a RecyclerView and lets the user pick one. The
 * pick is sent back to the caller: the row's OID, Day and Route are placed as string extras in a
 * result intent, and the activity finishes. A swipe-down and the toolbar menu item both call
 * HandleRefresh, which reloads the same list into the adapter. The Home button finishes with a
 * Canceled result.
 */
using System.Collections.Generic;

using Android.OS;
using Android.App;
using Android.Views;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;

using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using AndroidX.RecyclerView.Widget;

using Warehouse.Library.Data.Tables;
using Warehouse.Library.Adapters;
using Helper = Warehouse.Library.Helper;

namespace Warehouse.Activities
{
    /// <summary>
    /// Portrait only; SingleInstance keeps a single instance of this activity, in its own task.
    /// </summary>
    [Activity(Label="Φορτώσεις", Icon = "@drawable/Icon", Theme = "@style/UltraClean",
        ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleInstance)]
    public class Shipments : AppCompatActivity
    {
        public Toolbar mToolbar;

        SwipeRefreshLayout refresher;

        RecyclerView rv;
        RecyclerView.LayoutManager lm;
        ShipmentsAdapter da;

        /// <summary>
        /// This is the list handed to the adapter; HandleRefresh replaces it with a fresh read from
        /// the helper.
        /// </summary>
        List<Library.Data.Tables.Shipments> MyShipments;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_shipments);
            mToolbar = FindViewById<Toolbar>(Resource.Id.mToolbar);

            SetSupportActionBar(mToolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            rv = FindViewById<RecyclerView>(Resource.Id.rvs);

            lm = new LinearLayoutManager(this);
            rv.SetLayoutManager(lm);

            // The rows are read once here and reflect this read until a refresh.
            MyShipments = Helper.dbHelper.Shipments;
            da = new ShipmentsAdapter(MyShipments);
            rv.SetAdapter(da);

            refresher = FindViewById<SwipeRefreshLayout>(Resource.Id.refresher);
            refresher.SetColorSchemeColors(Resources.GetColor(Android.Resource.Color.HoloGreenLight),
                Resources.GetColor(Android.Resource.Color.HoloBlueLight), Resources.GetColor(Android.Resource.Color.HoloOrangeLight), Resources.GetColor(Android.Resource.Color.HoloRedLight));
            // The user must pull 100 pixels before the Refresh event fires.
            refresher.SetDistanceToTriggerSync(100);
            refresher.Refreshing = false;

            refresher.Refresh += HandleRefresh;
            // Row taps reach Adapter_ItemClick only through this subscription, made after the
            // adapter is attached.
            da.ItemClick += Adapter_ItemClick;
        }

        /// <summary>
        /// Builds the result from the tapped row in da.Data. The extra keyed "Truck" carries the
        /// row's Route. Setting Ok and finishing hands the extras to whichever activity started
        /// this one for a result.
        /// </summary>
        void Adapter_ItemClick(object sender, ShipmentsAdapterClickEventArgs e)
        {
            Intent returnIntent = new Intent();

            returnIntent.PutExtra("OID", da.Data[e.Position].OID.ToString());
            returnIntent.PutExtra("Day", da.Data[e.Position].Day.ToString());
            returnIntent.PutExtra("Truck", da.Data[e.Position].Route.ToString());

            SetResult(Result.Ok, returnIntent);
            Finish();
        }

        private void
        HandleRefresh(object sender, System.EventArgs e)
        {
            // The adapter rows are cleared first, then filled with a fresh read from the helper.
            da.ClearData();
            MyShipments = Helper.dbHelper.Shipments;
            da.SetData(MyShipments);

            // Hides the spinner; this is also needed when the reload comes from the menu item.
            refresher.Refreshing = false;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Item id 9900 reloads the list as a pull does (OnOptionsItemSelected).
            IMenuItem miRefresh = menu.Add(0, 9900, 0, Resource.String.actitvity_carpet_Refresh);

            miRefresh.SetIcon(Resource.Drawable.ic_sync_24dp);
            miRefresh.SetShowAsAction(ShowAsAction.Always);

            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    // No intent is attached, so the caller gets Canceled with no extras.
                    SetResult(Result.Canceled);
                    Finish();

                    return true;

                case 9900:
                    HandleRefresh(this, System.EventArgs.Empty);

                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
