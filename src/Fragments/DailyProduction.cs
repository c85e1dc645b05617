/*
 * Shows today's packed items as a vertical list. It inflates the layout, then gives its
 * RecyclerView a LinearLayoutManager and a DailyAdapter over Helper.dbHelper.PackedToday(). That
 * data is read once, when the view is created, so the list changes only when the view is rebuilt.
 */
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Warehouse.Library;
using Warehouse.Library.Adapters;

namespace Warehouse.Fragments
{
    /// <summary>
    /// Ημερήσια παραγωγή: τα χαλιά που πακεταρίστηκαν σήμερα, με ώρα πακεταρίσματος και τοποθέτησης.
    /// </summary>
    public class DailyProduction : AndroidX.Fragment.App.Fragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.daily_production, container, false);

            RecyclerView rv = view.FindViewById<RecyclerView>(Resource.Id.recyclerView);
            rv.SetLayoutManager(new LinearLayoutManager(Activity));
            rv.SetAdapter(new DailyAdapter(Helper.dbHelper.PackedToday()));

            return view;
        }
    }
}
