/*
 * Shows ScannedCarpets rows as document lines. Each row's Shelf, Category, Color and Size Guids
 * are turned into readable text through the lookup collections on Helper.dbHelper. Length and
 * width are shown converted to meters. ItemCount treats a null list as empty, and item(Position)
 * lets callers fetch the row behind a selected line. SetData replaces the list and ClearData
 * empties it, and each then calls NotifyDataSetChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

using Warehouse.Library.Data.Tables;

namespace Warehouse.Library.Adapters
{
    class DocWithItemsAdapter : RecyclerView.Adapter
    {
        public event EventHandler<DocWithItemsAdapterClickEventArgs> ItemClick;

        public event EventHandler<DocWithItemsAdapterClickEventArgs> ItemLongClick;

        List<ScannedCarpets> items;

        public DocWithItemsAdapter(List<ScannedCarpets> data)
        {
            items = data;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // One layout serves every viewType, because the viewType argument is not consulted.
            int layout_type =  Resource.Layout.item_carpet_doc;
            
            View itemView = LayoutInflater.From(parent.Context).Inflate(layout_type, parent, false);

            // Create a ViewHolder to find and hold these view references, and 
            // register OnClick with the view holder:
            var vh = new DocWithItemsAdapterViewHolder(itemView, OnClick, OnLongClick);
            return vh;
        }

        public override int ItemCount
        {
            get
            {
                // A null list reports zero rows, so the adapter can be attached before SetData
                // supplies any data.
                if (object.Equals(items, null))
                    return 0;
                else
                    return items.Count;
            }
        }

        /// <summary>
        /// There is no bounds or null check: Position must lie within 0..Count-1 of a non-null
        /// list.
        /// </summary>
        public ScannedCarpets item(int Position)
        {
            return items[Position];
        }

        void OnClick(DocWithItemsAdapterClickEventArgs args)
        {
            ItemClick?.Invoke(this, args);
        }

        void OnLongClick(DocWithItemsAdapterClickEventArgs args)
        {
            ItemLongClick?.Invoke(this, args);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            
            DocWithItemsAdapterViewHolder vh = viewHolder as DocWithItemsAdapterViewHolder;


            // OID is shown as a plain integer. Of the looked-up fields below, Shelf shows its
            // CODE, while Category, Color and Size show their DESCRIPTION.
            vh.OID.Text = items[position].OID.ToString();
            // Each lookup searches the whole table for every bind. A missing or empty Guid makes
            // FirstOrDefault return null, and the field is then left empty.
            vh.Shelf.Text = Helper.dbHelper.Shelves.Where(s => s.OID == items[position].Shelf).FirstOrDefault()?.CODE;
            vh.Category.Text = Helper.dbHelper.Categories.Where(s => s.OID == items[position].Category).FirstOrDefault()?.DESCRIPTION;
            vh.Color.Text = Helper.dbHelper.Colors.Where(s => s.OID == items[position].Color).FirstOrDefault()?.DESCRIPTION;
            vh.Size.Text = Helper.dbHelper.Sizes.Where(s => s.OID == items[position].Size).FirstOrDefault()?.DESCRIPTION;
            // Length and width are stored in the row's input unit and turned into meter strings
            // with two decimals. For example, 1234 with InputUnit set to millimeters shows 1.23.
            vh.Length.Text = items[position].LengthToMeters;
            vh.Width.Text = items[position].WidthToMeters;
        }

        public void ClearData()
        {
            // Clear empties the caller's list object, which the adapter shares rather than copies.
            // Unlike ItemCount, this method needs a non-null list.
            items.Clear();
            NotifyDataSetChanged();
        }

        public void SetData(List<ScannedCarpets> Data)
        {
            items = Data;
            NotifyDataSetChanged();
        }
    }



    public class DocWithItemsAdapterViewHolder : RecyclerView.ViewHolder
    {
        public TextView OID
        {
            get;
            private set;
        }

        public TextView Shelf
        {
            get;
            private set;
        }

        public TextView Category
        {
            get;
            private set;
        }

        public TextView Color
        {
            get;
            private set;
        }

        public TextView Size
        {
            get;
            private set;
        }

        public TextView Length
        {
            get;
            private set;
        }

        public TextView Width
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

        public TextView CheckedIn
        {
            get;
            private set;
        }

        public TextView CheckedOut
        {
            get;
            private set;
        }


        /// <summary>
        /// FindViewById returns null when the inflated layout lacks an id, so each id here must
        /// exist in the item_carpet_doc layout.
        /// </summary>
        public DocWithItemsAdapterViewHolder(View itemView, Action<DocWithItemsAdapterClickEventArgs> clickListener, Action<DocWithItemsAdapterClickEventArgs> longClickListener) : base(itemView)
        {            
            OID = itemView.FindViewById<TextView>(Resource.Id.txt_oid);
            
            Shelf = itemView.FindViewById<TextView>(Resource.Id.txt_shelf);
            Category = itemView.FindViewById<TextView>(Resource.Id.txt_category);
            Color = itemView.FindViewById<TextView>(Resource.Id.txt_color);
            Size = itemView.FindViewById<TextView>(Resource.Id.txt_size);
            Length = itemView.FindViewById<TextView>(Resource.Id.txt_length);
            Width = itemView.FindViewById<TextView>(Resource.Id.txt_width);

            CheckedIn = itemView.FindViewById<TextView>(Resource.Id.txt_checkin);
            Packed = itemView.FindViewById<TextView>(Resource.Id.txt_packed);
            Placed = itemView.FindViewById<TextView>(Resource.Id.txt_placed);
            CheckedOut = itemView.FindViewById<TextView>(Resource.Id.txt_checkout);
        }
    }

    public class DocWithItemsAdapterClickEventArgs : EventArgs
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
