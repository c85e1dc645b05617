// Stand-in for AndroidX.Fragment.App.FragmentActivity (AndroidX): an activity that hosts fragments; its lifecycle,
// options menu and back key reach them.
using Android.App;
using Android.Views;

namespace AndroidX.Fragment.App
{
    public partial class FragmentActivity : Activity
    {
        FragmentManager fragments;

        public FragmentActivity()
        {
        }

        public FragmentManager SupportFragmentManager => fragments ?? (fragments = new FragmentManager(this));

        internal override void DispatchFragments(State state) => SupportFragmentManager.DispatchActivityState(state);

        internal override bool CreateFragmentMenus(IMenu menu) => SupportFragmentManager.DispatchCreateOptionsMenu(menu, MenuInflater);

        internal override bool FragmentsOptionsItemSelected(IMenuItem item) => SupportFragmentManager.DispatchOptionsItemSelected(item);

        /// <summary>Pops the fragment back stack when it has entries, otherwise finishes.</summary>
        public override void OnBackPressed()
        {
            if (SupportFragmentManager.BackStackEntryCount > 0)
                SupportFragmentManager.PopBackStackImmediate();
            else
                base.OnBackPressed();
        }
    }
}
