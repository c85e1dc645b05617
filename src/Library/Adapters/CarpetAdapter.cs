/*
 * Binds a list of ScannedCarpets rows to a RecyclerView and shows each row's OID, check-in time
 * and inbound document number. The adapter keeps the caller's list by reference rather than
 * copying it. SetData and ClearData both act on that shared list and then call
 * NotifyDataSetChanged to redraw. SetData also stores a job mode string: in Export mode, a row
 * whose width times length is zero gets a marked background. A long click on a row goes from the
 * view holder through OnLongClick to the ItemLongClick event, carrying the row view and its
 * position.
 */
using System;
using System.Collections.Generic;

using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

using Warehouse.Library.Data.Tables;

namespace Warehouse.Library.Adapters
{
    class CarpetAdapter : RecyclerView.Adapter
    {
        public event EventHandler<CarpetAdapterClickEventArgs> ItemClick;

        public event EventHandler<CarpetAdapterClickEventArgs> ItemLongClick;

        List<ScannedCarpets> items;
        /// <summary>
        /// Mode string set only by SetData. It stays null until SetData is called, so rows bound
        /// after the constructor alone are never marked.
        /// </summary>
        String job;

        public CarpetAdapter(List<ScannedCarpets> data)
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
            // The null check covers the list only, so NotifyDataSetChanged still runs when the
            // list is null. Clear empties the caller's own list object, because the adapter keeps
            // no copy.
            if ( !object.Equals(items , null ) )
                items.Clear();

            NotifyDataSetChanged();
        }

        public void SetData(List<ScannedCarpets> Data, String job)
        {
            items = Data;
            this.job = job;

            NotifyDataSetChanged();
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            int layout_type = Resource.Layout.item_carpet_in;

            View itemView = LayoutInflater.From(parent.Context).Inflate(layout_type, parent, false);

            // Create a ViewHolder to find and hold these view references, and 
            // register OnClick with the view holder:
            var vh = new CheckInAdapterViewHolder(itemView, OnClick, OnLongClick);
            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {

            CheckInAdapterViewHolder vh = viewHolder as CheckInAdapterViewHolder;


            vh.Title.Text = items[position].OID.ToString();
            // Uses DateTime's default ToString, so the text follows the device culture. A row that
            // was never checked in shows the constructor's placeholder date.
            vh.Caption.Text = items[position].CheckIn.ToString();
            vh.DocuNum.Text = items[position].DocuIn.ToString();

            if ( job == "Export")
            {
                // Zero in either dimension makes the product zero, so for example 250 by 0 marks
                // the row. Setting resource 0 in the else branch removes the background. This
                // matters because holders are recycled: without it, a row bound into a holder that
                // was once red would stay red.
                if ( (items[position].Width * items[position].Length) == 0)
                {
                    vh.CheckMark.SetBackgroundResource(Resource.Drawable.DradelorRed);
                }
                else
                {
                    vh.CheckMark.SetBackgroundResource(0);
                }
            }
        }

        public override int ItemCount
        {
            get
            {
                return items.Count;
            }
        }

        void OnClick(CarpetAdapterClickEventArgs args)
        {
            ItemClick?.Invoke(this, args);
        }

        void OnLongClick(CarpetAdapterClickEventArgs args)
        {
            ItemLongClick?.Invoke(this, args);
        }
    }



    public class CheckInAdapterViewHolder : RecyclerView.ViewHolder
    {
        public TextView Title
        {
            get;
            private set;
        }

        public TextView DocuNum
        {
            get;
            private set;
        }

        public TextView Caption
        {
            get;
            private set;
        }

        public TextView CheckMark
        {
            get;
            private set;
        }

        public CheckInAdapterViewHolder(View itemView, Action<CarpetAdapterClickEventArgs> clickListener, Action<CarpetAdapterClickEventArgs> longClickListener) : base(itemView)
        {
            // AdapterPosition is read when the long click happens, not when the holder is built,
            // so it gives the row the recycled view shows at that moment.
            itemView.LongClick += (sender, e) => longClickListener(new CarpetAdapterClickEventArgs { View = itemView, Position = AdapterPosition });

            Title = itemView.FindViewById<TextView>(Resource.Id.txt_title);
            Caption = itemView.FindViewById<TextView>(Resource.Id.txt_caption);
            DocuNum = itemView.FindViewById<TextView>(Resource.Id.txt_docuNum);
            CheckMark = itemView.FindViewById<TextView>(Resource.Id.txt_check);
            
        }
    }

    public class CarpetAdapterClickEventArgs : EventArgs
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
