/*
 * Shows ScannedCarpets rows in a RecyclerView with each row's OID and its packed and placed
 * timestamps. The adapter keeps the caller's list by reference. SetData swaps in a new list and
 * ClearData empties the current one, and both then call NotifyDataSetChanged. A long click goes
 * from the view holder through OnLongClick to the ItemLongClick event, carrying the row view and
 * its position.
 */
using System;
using System.Collections.Generic;

using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

using Warehouse.Library.Data.Tables;

namespace Warehouse.Library.Adapters
{
    class DailyAdapter : RecyclerView.Adapter
    {
        public event EventHandler<DailyAdapterClickEventArgs> ItemClick;

        public event EventHandler<DailyAdapterClickEventArgs> ItemLongClick;

        List<ScannedCarpets> items;

        public DailyAdapter(List<ScannedCarpets> data)
        {
            items = data;
        }

        public List<ScannedCarpets> Data
        {
            get
            {
                return items;
            }
        }

        public void ClearData()
        {
            // Needs a non-null list. Clear empties the caller's own list object, because the
            // adapter holds no copy.
            items.Clear();
            NotifyDataSetChanged();
        }

        public void SetData(List<ScannedCarpets> Data)
        {
            items = Data;
            NotifyDataSetChanged();
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Every viewType gets this same layout, because the viewType argument is not read.
            int layout_type =  Resource.Layout.item_daily_oid;
            
            View itemView = LayoutInflater.From(parent.Context).Inflate(layout_type, parent, false);

            // Create a ViewHolder to find and hold these view references, and 
            // register OnClick with the view holder:
            var vh = new DailyAdapterViewHolder(itemView, OnClick, OnLongClick);
            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            
            DailyAdapterViewHolder vh = viewHolder as DailyAdapterViewHolder;

            vh.Title.Text = items[position].OID.ToString();
            // Custom format: two-digit day, month and year separated by dashes, then hours and
            // minutes on a 24-hour clock. A row that was never packed shows the constructor's
            // placeholder year as 00.
            vh.Packed.Text = items[position].Packed.ToString ("dd-MM-yy HH:mm");
            vh.Placed.Text = items[position].Placed.ToString ("dd-MM-yy HH:mm");
        }

        public override int ItemCount
        {
            get
            {
                // Reads the list directly, so a list must be set before the RecyclerView asks for
                // its size.
                return items.Count;
            }
        }

        void OnClick(DailyAdapterClickEventArgs args)
        {
            ItemClick?.Invoke(this, args);
        }

        void OnLongClick(DailyAdapterClickEventArgs args)
        {
            ItemLongClick?.Invoke(this, args);
        }
    }



    public class DailyAdapterViewHolder : RecyclerView.ViewHolder
    {
        public TextView Title
        {
            get;
            private set;
        }

        public TextView Packed
        {
            get;
            private set;
        }

        public TextView Placed
        {
            get;
            private set;
        }

        public DailyAdapterViewHolder(View itemView, Action<DailyAdapterClickEventArgs> clickListener, Action<DailyAdapterClickEventArgs> longClickListener) : base(itemView)
        {
            // Position is read at long-click time, so it follows the row the recycled holder
            // currently shows. RecyclerView reports NO_POSITION (-1) while a row is being removed.
            itemView.LongClick += (sender, e) => longClickListener (new DailyAdapterClickEventArgs { View = itemView, Position = AdapterPosition });

            Title = itemView.FindViewById<TextView>(Resource.Id.txt_title);
            Packed = itemView.FindViewById<TextView>(Resource.Id.txt_packed);
            Placed = itemView.FindViewById<TextView>(Resource.Id.txt_placed);

        }
    }

    public class DailyAdapterClickEventArgs : EventArgs
    {
        public View View
        {
            get;
            set;
        }

        public int Position
        {
            get;
            set;
        }
    }
}
