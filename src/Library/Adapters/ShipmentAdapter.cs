/*
 * Shows the scanned carpets of a shipment as swipeable RecyclerView rows and removes a carpet once
 * it has been exported. Each row shows a 1-based number, a short code cut from the OID, the shelf
 * code, the dimensions and the category, looked up through Helper.dbHelper, and turns orange when
 * data is missing. A row leaves the list either through its swiped-open delete button or through
 * RemoveItem with a scanned number, and in both cases Helper.dbHelper.ExportNow must return true
 * first. The list passed in is held by reference, so removals also change the caller's list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidSwipeLayout;
using AndroidSwipeLayout.Implements;
using AndroidSwipeLayout.Interfaces;
using AndroidSwipeLayout.Adapters;
using AndroidViewAnimations;
using AndroidX.RecyclerView.Widget;
using Warehouse.Activities;
using Warehouse.Library.Data;
using Warehouse.Library.Data.Tables;
using Xamarin.Essentials;

namespace Warehouse.Library.Adapters
{
    public class ShipmentAdapter : RecyclerSwipeAdapter
    {
        Context context;
        List<ScannedCarpets> dataset;

        /// <summary>
        /// Request code passed to StartActivityForResult, so the hosting activity can recognise the
        /// result that comes back from ExtraInfos.
        /// </summary>
        const int RC_CHANGE_CARPET = 101;

        class SimpleViewHolder : RecyclerView.ViewHolder
        {
            public SwipeLayout SwipeLayout;
            public LinearLayout SwipeRowLayout;
            public TextView TextViewPos;
            public TextView TextViewData;
            public TextView TextViewShelf;
            public TextView TextViewDimensions;
            public TextView TextViewCategory;
            public ImageView ButtonDelete;

            public SimpleViewHolder(View itemView) : base(itemView)
            {
                SwipeLayout = itemView.FindViewById<SwipeLayout>(Resource.Id.traces_swipe_layout);
                SwipeRowLayout = ItemView.FindViewById<LinearLayout>(Resource.Id.swipe_row_layout);
                TextViewPos = itemView.FindViewById<TextView>(Resource.Id.textViewPos);
                TextViewData = itemView.FindViewById<TextView>(Resource.Id.textViewData);
                TextViewShelf = itemView.FindViewById<TextView>(Resource.Id.textViewShelf);
                TextViewDimensions = itemView.FindViewById<TextView>(Resource.Id.textViewDimensions);
                TextViewCategory = itemView.FindViewById<TextView>(Resource.Id.textViewCategory);
                ButtonDelete = itemView.FindViewById<ImageView>(Resource.Id.btnDelete);
            }
        }

        public class RecyclerViewClickEventArgs : EventArgs
        {
            public View View { get; set; }
            public int Position { get; set; }
        }

        public ShipmentAdapter(Context context, List<ScannedCarpets> objects)
        {
            this.context = context;
            dataset = objects;
        }
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View v = Android.Views.LayoutInflater.From(parent.Context).Inflate(Resource.Layout.traces_view_row, parent, false);
            SimpleViewHolder viewHolder = new SimpleViewHolder(v);
            // In LayDown mode the delete button stays in place beneath the row while the top view
            // slides away.
            viewHolder.SwipeLayout.SetShowMode(SwipeLayout.ShowMode.LayDown);
            viewHolder.SwipeLayout.Opened += (sender, e) =>
            {
                // Each time a row is swiped open, the delete button plays a 500 ms Tada animation
                // after a 100 ms delay.
                YoYo.With(Techniques.Tada).Duration(500).Delay(100).PlayOn(e.Layout.FindViewById(Resource.Id.btnDelete));
            };
            // A long press opens a single-choice dialog with two options, starting with nothing
            // checked. Only the first option, at index 0, triggers an action.
            viewHolder.SwipeLayout.LongClick += (sender, e) =>
            {
                try
                {
                    List<string> Options = new List<string>();
                    Options.Add("Λεπτομέρειες");
                    Options.Add("Είδη δελτίου");

                    var choices = Options.ToArray();
                    EventHandler<Android.Content.DialogClickEventArgs> okHandler = delegate (object s, DialogClickEventArgs args)
                    {
                        try
                        {
                            // Which is -1, the positive button, when OK is pressed. The chosen
                            // option is then read from the dialog list's CheckedItemPosition.
                            if (args.Which == -1)
                            {
                                var lw = (s as Android.App.AlertDialog).ListView;
                                var pos = lw.CheckedItemPosition;
                                var item = Options[pos];

                                // The carpet is looked up by the row's AdapterPosition at click
                                // time, not by the position the row was bound with.
                                ScannedCarpets carpet = dataset[viewHolder.AdapterPosition];
                                switch (pos)
                                {
                                    case 0:
                                        Intent intent = new Intent(context, typeof(ExtraInfos));

                                        // The OID is passed as a string extra. Starting the
                                        // activity casts context to Activity, so this adapter
                                        // needs an Activity as its context.
                                        intent.PutExtra(ExtraInfos.EXTRA_NAME, carpet.OID.ToString());

                                        ((Activity)context).StartActivityForResult(intent, RC_CHANGE_CARPET);
                                        break;

                                    case 1: break;
                                }
                            }
                        }
                        catch (Exception ex) { Toast.MakeText(context, ex.Message, ToastLength.Short).Show(); }
                    };

                    var alert = new AlertDialog.Builder(context)
                               .SetTitle("Επιλογή προβολής")
                               .SetPositiveButton("Εντάξει", okHandler)
                               .SetNegativeButton("Ακυρο", delegate { return; })
                               .SetSingleChoiceItems(choices, -1, delegate { return; })
                               .Show();
                }
                catch (Exception ex) { Toast.MakeText(context, ex.Message, ToastLength.Short).Show(); }
            };
            viewHolder.ButtonDelete.Click += (sender, e) =>
            {
                // AdapterPosition is read at click time, so the row's current index is used after
                // earlier removals. It is kept, as it is no longer valid once the row is removed.
                int position = viewHolder.AdapterPosition;
                ScannedCarpets carpet = dataset[position];
                // The row is removed only when the export succeeds. When ExportNow returns false,
                // nothing changes and no message is shown.
                if (Helper.dbHelper.ExportNow(carpet.OID, carpet.Shelf))
                {
                    MItemManager.RemoveShownLayouts(viewHolder.SwipeLayout);
                    dataset.RemoveAt(position);
                    NotifyItemRemoved(position);
                    // Rows after the removed one move up a place, so they are rebound to refresh
                    // their 1-based numbers.
                    NotifyItemRangeChanged(position, dataset.Count);
                    MItemManager.CloseAllItems();
                    Toast.MakeText(viewHolder.ButtonDelete.Context, "Deleted " + viewHolder.TextViewData.Text + "!", ToastLength.Short).Show();
                }
            };
            return viewHolder;
        }
        /// <summary>
        /// Removes a carpet by a scanned number whose first 12 digits are its OID. For
        /// 123456789012345 the lookup uses 123456789012. A number shorter than 12 digits is
        /// rejected with an error tone and message.
        /// </summary>
        public void RemoveItem(long OID)
        {
            //Basically this is basecode length and removing - new Serial Barcode model gives maybe 15 digitts:)
            if (OID.ToString().Length < 12)
            {
                Helper.PlaySound(Tone.SupError);

                Helper.ErrorMessage("Ελεγχος κωδικού είδους", "Λάθος μήκος κωδικού", false);
                return;
            }

            //Now also check if this carpet has been already scanned so 
            ScannedCarpets carpet = dataset.Where(o => o.OID == System.Convert.ToInt64(OID.ToString().Substring(0, 12))).FirstOrDefault();
            if (Equals(carpet, null))
            {
                Helper.PlaySound(Tone.SupError);

                // The message shows digits 5 to 12 as an integer, so leading zeros drop. For
                // 100000000042 the digits are "00000042" and the message shows 42.
                Helper.ErrorMessage("Ελεγχος κωδικού είδους", "Ο κωδικός " + System.Convert.ToInt32(OID.ToString().Substring(4, 8)) + " δεν υπάρχει", false);
                return;
            }

            int i = dataset.IndexOf(carpet);
            if (Helper.dbHelper.ExportNow(carpet.OID, carpet.Shelf))
            {
                dataset.RemoveAt(i);
                NotifyItemRemoved(i);
                // The range starts at 0, so every remaining row is rebound and renumbered.
                NotifyItemRangeChanged(0, dataset.Count);
                MItemManager.CloseAllItems();

                Helper.PlaySound(Tone.CdmaHighL);
            }
        }
        private void SwipeLayout_LongClick(object sender, View.LongClickEventArgs e)
        {
           
        }
        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            SimpleViewHolder holder = (SimpleViewHolder)viewHolder;

            ScannedCarpets c = dataset[position];
                 
            // The single | evaluates all three tests. A row is orange when its area is zero or
            // when its category or shelf is Guid.Empty.
            if (c.Width * c.Length == decimal.Zero | c.Category == Guid.Empty | c.Shelf == Guid.Empty)
            {
                holder.SwipeRowLayout.SetBackgroundColor(Android.Graphics.Color.Orange);
            }
            else
            {
                holder.SwipeRowLayout.SetBackgroundColor(Android.Graphics.Color.White);
            }

            holder.TextViewPos.Text = (position+1).ToString()+".";
            // The short code is the last five digits of a 12-digit OID with leading zeros trimmed.
            // For 100000000042, Substring gives "00042" and the row shows 42.
            holder.TextViewData.Text = c.OID.ToString().Substring(7, 5).TrimStart('0');

            Shelves s = Helper.dbHelper.Shelves.Where(o => o.OID == c.Shelf).FirstOrDefault();
            // A shelf with no match shows an empty string rather than throwing. Categories are
            // handled the same way below.
            holder.TextViewShelf.Text = s == null ? "" : s.CODE;

            // Stored sizes are divided by 100 and shown length first, so a length of 250 and a
            // width of 180 show as 2.50 x 1.80 in the current culture's number format.
            holder.TextViewDimensions.Text = string.Format("{0:n2} x {1:n2}", (c.Length / 100), (c.Width / 100));

            Categories cd = Helper.dbHelper.Categories.Where(o => o.OID == c.Category).FirstOrDefault();
            holder.TextViewCategory.Text = cd == null ? "" : cd.DESCRIPTION;

            holder.ItemView.LongClickable = true;

            // Binds the row to the base class's swipe item manager, which the delete path later
            // uses through RemoveShownLayouts and CloseAllItems.
            MItemManager.BindView(holder.ItemView, position);
        }
        public override int ItemCount
        {
            get { return dataset.Count; }
        }
        public override int GetSwipeLayoutResourceId(int position)
        {
            return Resource.Id.traces_swipe_layout;
        }
        public void ClearData()
        {
            //Clear table
            dataset.Clear();
            NotifyDataSetChanged();
        }
        /// <summary>
        /// In Customer mode the given list is used as it is. In Shelf mode a new list is built,
        /// ordered by shelf CODE, and because Join is an inner join, carpets whose Shelf has no row
        /// in Shelves are left out. Any other setting keeps the old list but still notifies.
        /// </summary>
        public void SetData(List<ScannedCarpets> Data)
        {
            switch (Settings.shipment)
            {
                case (int)Shipment.Customer: { dataset = Data; }break;

                case (int)Shipment.Shelf: 
                    {
                    dataset = Data
                    .Join(Helper.dbHelper.Shelves, o => o.Shelf, Shelf => Shelf.OID, (o, Shelf) => new { o, Shelf }).OrderBy(a => a.Shelf.CODE).Select(a => a.o).ToList();
                }
                break;
            }
            NotifyDataSetChanged();
        }
        /// <summary>
        /// Returns the live list rather than a copy, so changes made through it bypass the
        /// adapter's notifications.
        /// </summary>
        public List<ScannedCarpets> Data
        {
            get { return dataset; }

        }
    }
}
