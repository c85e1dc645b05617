/*
 * Shows the details of one scanned carpet, whose OID comes in as the string extra "OID". The
 * carpet is looked up through Helper.dbHelper, and its code, packed and placed dates and incoming
 * document number fill the text views. The shelves that PackedDayRelatedShelves returns for the
 * packed date fill the list.
 */
using Android.OS;
using Android.Widget;
using Android.Views;

using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;

using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using Warehouse.Library;

namespace Warehouse.Activities
{
    [Android.App.Activity(Label = "Πληροφορίες είδους", Theme = "@style/UltraClean")]
    public class ExtraInfos : AppCompatActivity
    {
        /// <summary>
        /// This is the intent extra key that callers must use for the carpet OID.
        /// </summary>
        public const string EXTRA_NAME = "OID";
        TextView code, packed, placed, docuNum;
        ListView listView;
        Toolbar toolBar;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_extraInfos);

            toolBar = FindViewById<Toolbar>(Resource.Id.mToolbar);
            SetSupportActionBar(toolBar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            code = FindViewById<TextView>(Resource.Id.tvCode);
            packed = FindViewById<TextView>(Resource.Id.tvPacked);
            placed = FindViewById<TextView>(Resource.Id.tvPlaced);
            docuNum = FindViewById<TextView>(Resource.Id.tvDocuInNum);
            listView = FindViewById<ListView>(Resource.Id.listView);

            var str = Intent.GetStringExtra(EXTRA_NAME);

            // If the extra is missing or is not a number, id stays 0 and that value is still
            // looked up.
            long.TryParse(str, out long id);

            var carpet = Helper.dbHelper.FindCarpet(id);

            // If no carpet is found, the views keep their layout text and the list stays empty.
            if (!object.Equals(carpet, null))
            {
                code.Text = carpet.OID.ToString();
                // The pattern gives the full weekday name, a two-digit day, the full month name
                // and a four-digit year, in the current culture.
                packed.Text = carpet.Packed.ToString("dddd dd MMMM yyyy");
                placed.Text = carpet.Placed.ToString("dddd dd MMMM yyyy");
                docuNum.Text = carpet.DocuIn.ToString();

                var data = Helper.dbHelper.PackedDayRelatedShelves(carpet.Packed);

                // Each returned string becomes one row in the built-in single-text layout.
                listView.Adapter = new ArrayAdapter(this, Android.Resource.Layout.SimpleListItem1, data);
            }
        }

        /// <summary>
        /// Returning true with no items added shows an empty menu.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                SetResult(Android.App.Result.Canceled);
                Finish();

                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
