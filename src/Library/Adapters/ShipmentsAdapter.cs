/*
 * Lists Shipments rows in a RecyclerView, each showing the day, route and item count. The adapter
 * shares the caller's list. SetData replaces it and ClearData empties it, and each then calls
 * NotifyDataSetChanged. A tap on a row goes from the view holder's Click handler through OnClick
 * to the ItemClick event, carrying the row view and its position.
 */
using System;
using System.Collections.Generic;

using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

using Warehouse.Library.Data.Tables;

namespace Warehouse.Library.Adapters
{
    class ShipmentsAdapter : RecyclerView.Adapter
    {
        public event EventHandler<ShipmentsAdapterClickEventArgs> ItemClick;
        public event EventHandler<ShipmentsAdapterClickEventArgs> ItemLongClick;

        List<Shipments> items;

        public ShipmentsAdapter(List<Shipments> data)
        {
            items = data;
        }

        public List<Shipments> Data
        {
            get
            {
                return items;
            }
        }

        public void ClearData()
        {
            // Needs a non-null list. Clear empties the caller's own list, because the adapter
            // holds no copy.
            items.Clear();
            NotifyDataSetChanged();
        }

        public void SetData(List<Shipments> Data)
        {
            items = Data;
            NotifyDataSetChanged();
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Every viewType gets this one layout.
            int layout_type = Resource.Layout.item_shipment;
            View itemView = LayoutInflater.From(parent.Context).Inflate(layout_type, parent, false);

            // Create a ViewHolder to find and hold these view references, and 
            // register OnClick with the view holder:
            var vh = new ShipmentsAdapterViewHolder(itemView, OnClick, OnLongClick);
            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            
            ShipmentsAdapterViewHolder vh = viewHolder as ShipmentsAdapterViewHolder;

            // In a .NET custom format the slash is the culture's date separator, so some devices
            // show dots or dashes in its place.
            vh.Day.Text = items[position].Day.ToString ("dd/MM/yyyy");
            vh.Description.Text = items[position].Route.ToString();
            // Items is the shipment's piece count, shown in the txt_qua view.
            vh.Pieces.Text = items[position].Items.ToString ();
        }

        public override int ItemCount
        {
            get
            {
                return items.Count;
            }
        }

        void OnClick(ShipmentsAdapterClickEventArgs args)
        {
            ItemClick?.Invoke(this, args);
        }

        void OnLongClick(ShipmentsAdapterClickEventArgs args) 
        { 
            ItemLongClick?.Invoke(this, args);
        }
    }



    public class ShipmentsAdapterViewHolder : RecyclerView.ViewHolder
    {
        public TextView Day
        {
            get;
            private set;
        }

        public TextView Description
        {
            get;
            private set;
        }

        public TextView Pieces
        {
            get;
            private set;
        }

        public ShipmentsAdapterViewHolder(View itemView, Action<ShipmentsAdapterClickEventArgs> clickListener, Action<ShipmentsAdapterClickEventArgs> longClickListener) : base(itemView)
        {
            // AdapterPosition is read at click time, so a recycled holder reports the row it
            // currently shows. The value -1 (NO_POSITION) can come through while a row is being
            // removed.
            itemView.Click += (sender, e) => clickListener (new ShipmentsAdapterClickEventArgs { View = itemView, Position = AdapterPosition });
            
            Day = itemView.FindViewById<TextView>(Resource.Id.txt_day);
            Description = itemView.FindViewById<TextView>(Resource.Id.txt_route);
            Pieces = itemView.FindViewById<TextView>(Resource.Id.txt_qua);
        }
    }

    public class ShipmentsAdapterClickEventArgs : EventArgs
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
