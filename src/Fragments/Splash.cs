/*
 * Shows a startup screen with the app's version while a progress spinner runs. It then waits two
 * seconds, opens the database through Helper.dbHelper and hands control to the host Root activity.
 * On success the activity enables its menu and selects item 0; on failure it disables the menu and
 * selects item 99. The startup runs on a thread-pool task, so every view change is sent back
 * through RunOnUiThread.
 */
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using System.Threading.Tasks;
using Warehouse.Library.Data;
using Xamarin.Essentials;
using Android.App;
using AndroidX.Core.Widget;
using Android.Widget;
using System;
using System.Threading;

using Android.Graphics;
using Android.Runtime;
using Warehouse.Library;

namespace Warehouse.Fragments
{
	class Splash : AndroidX.Fragment.App.Fragment    {
		ContentLoadingProgressBar clpb;

		/// <summary>
		/// Hides the host's toolbar while the splash is shown, which requires the host activity to
		/// be a Root.
		/// </summary>
		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			((Root)Activity).mToolbar.Visibility = ViewStates.Invisible;
		}
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.Splash, container, false);
			// GetPackageInfo is read twice, once for the version name and once for the integer
			// version code.
			string ver = Context.PackageManager.GetPackageInfo(Context.PackageName, 0).VersionName;
			int code = Context.PackageManager.GetPackageInfo(Context.PackageName, 0).VersionCode;
			clpb = view.FindViewById<ContentLoadingProgressBar>(Resource.Id.contentLoadingProgressBar);
			// For example, version name "1.2" with code 7 shows as "1.2 - 7".
			string v = string.Format("{0} - {1}", ver, code);
			view.FindViewById<TextView>(Resource.Id.textView_version).Text = v;

			return view;
		}

       
    public override void OnResume()
        {
            base.OnResume();
            Activity.RunOnUiThread(() =>
            {
                clpb.Show();
            });
            // The startup sequence runs on the thread pool so the two-second delay and the
            // database open do not block the UI thread.
            Task.Run(() => SimulateStartup());
        }

        async void SimulateStartup()
        {

            await Task.Delay(2000);
            // A pool thread has no SynchronizationContext, and FromCurrentSynchronizationContext
            // throws without one. A plain context lets the continuation be scheduled, but it still
            // runs on the pool, hence the RunOnUiThread calls inside.
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            await Helper.dbHelper.Open().ContinueWith(t =>
            {
                if (t.IsFaulted)
                {
                    Activity.RunOnUiThread(() =>
                    {
                        clpb.Hide();
                        ((Root)Activity).InitializeMenu(false);
                        ((Root)Activity).ListItemClicked(99);
                    });
                    return;
                }

                // IsCompleted is true for any finished task. Faulted tasks have already returned
                // above, so this branch handles every other outcome.
                if (t.IsCompleted)
                {
                    Activity.RunOnUiThread(() =>
                    {
                        clpb.Hide();
                        Root root = (Root)Activity;

                        root.InitializeMenu(true);
                        root.ListItemClicked(0);
                    });
                }

            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
    }
}
