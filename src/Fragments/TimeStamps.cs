/*
 * Shows time-stamp records in a vertical RecyclerView fed by a TimeStampsAdapter, inside a
 * SwipeRefreshLayout. Pulling down far enough asks the adapter to reload its data and then stops
 * the refresh indicator.
 */
using AndroidX.Fragment.App;
using System;
using AndroidX.ViewPager.Widget;
using AndroidX.RecyclerView.Widget;
using Warehouse.Library.Adapters;
using Android.Views;
using Android.OS;
using AndroidX.SwipeRefreshLayout.Widget;
using Android.App;
using AndroidX.AppCompat.App;
using Warehouse.Library.Data;

namespace Warehouse.Fragments
{
    public class TimeStamps : AndroidX.Fragment.App.Fragment
	{
		SwipeRefreshLayout refresher;
		RecyclerView rv;
		RecyclerView.LayoutManager lm;
		Library.Adapters.TimeStampsAdapter da;

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.TimeStamps, container, false);

			rv = view.FindViewById<RecyclerView>(Resource.Id.recyclerView);
			lm = new LinearLayoutManager(Activity);
			rv.SetLayoutManager(lm);
			da = new TimeStampsAdapter();
			rv.SetAdapter(da);

			refresher = view.FindViewById<SwipeRefreshLayout>(Resource.Id.refresh_layout);
			// The refresh spinner cycles through these four colours.
			refresher.SetColorSchemeColors(Resources.GetColor(Resource.Color.md_red_500), Resources.GetColor(Resource.Color.md_orange_500), Resources.GetColor(Resource.Color.xam_dark_blue), Resources.GetColor(Resource.Color.xam_purple));
			// Sets how far the user must pull down before a refresh is triggered.
			refresher.SetDistanceToTriggerSync(100);
			refresher.Refreshing = false;
			refresher.Refresh += HandleRefresh;

			return view;
		}
		void HandleRefresh(object sender, EventArgs e)
		{
			// The indicator is turned off as soon as RefreshData returns.
			da.RefreshData();
			refresher.Refreshing = false;
		}
	}
}
