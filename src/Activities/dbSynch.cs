/*
 * Opens a screen with a single fragment container whose content depends on the database
 * connection. The activity owns its own SqlServerHelper. If IsConnectionValid fails, the
 * sqlSettings fragment (tag "Settings") is shown and given this activity and that helper.
 * Otherwise the Tables fragment (tag "Options") is shown. Both fragments slide in with the same
 * animations.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;

using Android.Widget;

using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.App;
using AndroidX.Core.View;
using AndroidX.DrawerLayout.Widget;
using Google.Android.Material.Navigation;

using Warehouse.Library.Data;

using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace Warehouse.Activities
{
    [Activity(Label = "Συγχρονισμός", MainLauncher = false, Icon = "@drawable/Icon", Theme = "@style/UltraClean")]
    public class dbSynch : AppCompatActivity
    {
        /// <summary>
        /// This is a new helper for each activity instance, and it is the one the settings fragment
        /// receives.
        /// </summary>
        public SqlServerHelper Helper = new SqlServerHelper();

        public FrameLayout fragmentContainer;

        public Toolbar mToolbar;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_dbsync);
            fragmentContainer = FindViewById<FrameLayout>(Resource.Id.flContainer);

            mToolbar = FindViewById<Toolbar>(Resource.Id.mToolbar);
            SetSupportActionBar(mToolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            Fragments.sqlSettings sqlFragment;

            // The connection check runs once, in OnCreate, so a connection that becomes valid
            // later does not switch the fragment until the activity is created again.
            if (!Helper.IsConnectionValid())
            {
                sqlFragment = new Fragments.sqlSettings(this, Helper);

                // The four animations are, in order, enter, exit, pop-enter and pop-exit. Replace
                // swaps out whatever flContainer holds. No back-stack entry is added, so Back
                // leaves the activity.
                SupportFragmentManager.BeginTransaction().SetCustomAnimations(
                        Resource.Animation.slideup, Resource.Animation.antislideup,
                        Resource.Animation.slidedown, Resource.Animation.antislidedown)
                .Replace(Resource.Id.flContainer, sqlFragment, "Settings").Commit();
            }
            else
            {
                var opsFragment = new Fragments.Tables();

                SupportFragmentManager.BeginTransaction().SetCustomAnimations(
                        Resource.Animation.slideup, Resource.Animation.antislideup,
                        Resource.Animation.slidedown, Resource.Animation.antislidedown)
                .Replace(Resource.Id.flContainer, opsFragment, "Options").Commit();
            }
        }

        /// <summary>
        /// Only the base behaviour runs here.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
        }
    }
}
