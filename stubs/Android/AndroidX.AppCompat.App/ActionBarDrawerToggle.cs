// Stand-in for AndroidX.AppCompat.App.ActionBarDrawerToggle (AndroidX): the drawer icon of the app bar. Home opens
// and closes the drawer while the indicator is enabled.
using Android.App;
using Android.Views;
using AndroidX.AppCompat.Widget;
using DrawerLayoutView = AndroidX.DrawerLayout.Widget.DrawerLayout;

namespace AndroidX.AppCompat.App
{
    public partial class ActionBarDrawerToggle : Java.Lang.Object, DrawerLayoutView.IDrawerListener
    {
        readonly DrawerLayoutView drawer;

        public ActionBarDrawerToggle(Activity activity, DrawerLayoutView drawerLayout, Toolbar toolbar, int openDrawerContentDescRes, int closeDrawerContentDescRes)
        {
            drawer = drawerLayout;
        }

        public bool DrawerIndicatorEnabled { get; set; } = true;

        public void SyncState()
        {
        }

        public void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
        }

        /// <summary>True (and the drawer toggled) for Home while the indicator is enabled.</summary>
        public bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item != null && item.ItemId == Android.Resource.Id.Home && DrawerIndicatorEnabled)
            {
                Toggle();
                return true;
            }
            return false;
        }

        void Toggle()
        {
            if (drawer.IsDrawerOpen((int)GravityFlags.Start))
                drawer.CloseDrawer((int)GravityFlags.Start);
            else
                drawer.OpenDrawer((int)GravityFlags.Start);
        }

        public virtual void OnDrawerOpened(View drawerView) { }
        public virtual void OnDrawerClosed(View drawerView) { }
        public virtual void OnDrawerSlide(View drawerView, float slideOffset) { }
        public virtual void OnDrawerStateChanged(int newState) { }
    }
}
