/*
 * Shows a fixed list of seven processing stages as RecyclerView rows: Import, Shaked, Washed,
 * Spreaded, Sended, Returned and Export. Each row shows the stage's display title, with its Name
 * as the caption. The list is built the first time items is read, and ItemCount, binding and
 * RefreshData all work from that cached list.
 */
using System;
using System.Collections.Generic;

using Android.Views;
using Android.Widget;
using AndroidSwipeLayout.Implements;
using AndroidSwipeLayout.Interfaces;
using AndroidX.RecyclerView.Widget;
using Warehouse.Library.Data;
using Warehouse.Library.Data.Tables;

namespace Warehouse.Library.Adapters
{
  internal class TimeStampsAdapter : RecyclerView.Adapter
  {
    List<TimeStampItem> _items;

    public event EventHandler<TimeStampsAdapterClickEventArgs> ItemClick;
    public event EventHandler<TimeStampsAdapterClickEventArgs> ItemLongClick;

    public class TimeStampItem
    {
      public string Name { get; private set; }
      public string Title { get; private set; }
      public string Column { get; private set; }
      public string LastItem { get; private set; }
      public string TotalItems { get; private set; }

      /// <summary>
      /// Only Name, Title and Column are set here, and every built-in stage passes an empty Column.
      /// </summary>
      public TimeStampItem(string name, string title, string column)
      {
        Name = name;
        Title = title;
        Column = column;
      }
    }

    public TimeStampsAdapter()
    {
    }

    /// <summary>
    /// Built on first read and cached, so the stages keep this order and their indexes are the row
    /// positions used in OnBindViewHolder.
    /// </summary>
    public List<TimeStampItem> items
    {
      get
      {

        if (Equals(_items, null))
        {
          _items = new List<TimeStampItem>();
          _items.Add(new TimeStampItem("Import", "Εισαγωγή", ""));
          _items.Add(new TimeStampItem("Shaked", "Τίναγμα", ""));
          _items.Add(new TimeStampItem("Washed", "Πλύσιμο", ""));
          _items.Add(new TimeStampItem("Spreaded", "Απλωμα", ""));
          _items.Add(new TimeStampItem("Sended", "Προς επισκευή", ""));
          _items.Add(new TimeStampItem("Returned", "Από επισκευή", ""));
          _items.Add(new TimeStampItem("Export", "Εξαγωγή", ""));
        }
        return _items;
      }
    }
    /// <summary>
    /// Rebinds every row from items without changing the list.
    /// </summary>
    public void RefreshData()
    {
      NotifyDataSetChanged();
    }

    public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
    {

      int id = Resource.Layout.timestamp_list_item;

      return new TimeStampsAdapterViewHolder(LayoutInflater.From(parent.Context).Inflate(id, parent, false), (args) => OnClick(args), (args) => OnLongClick(args));
    }

      public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
      {
          var holder = viewHolder as TimeStampsAdapterViewHolder;

          holder.Title.Text = items[position].Title;
          // The caption shows the English Name key, while the title above shows the display Title.
          holder.Caption.Text = items[position].Name;
      }

    public override int ItemCount
    {
      get { return items.Count; }
    }

    void OnClick(TimeStampsAdapterClickEventArgs args) => ItemClick?.Invoke(this, args);

    void OnLongClick(TimeStampsAdapterClickEventArgs args)
    {
      ItemLongClick?.Invoke(this, args);
    }

  }

  public class TimeStampsAdapterViewHolder : RecyclerView.ViewHolder
  {
    public TextView Title { get; private set; }
    public TextView Caption { get; private set; }
    public TimeStampsAdapterViewHolder(View itemView, Action<TimeStampsAdapterClickEventArgs> clickListener,
                        Action<TimeStampsAdapterClickEventArgs> longClickListener) : base(itemView)
    {
      Title = itemView.FindViewById<TextView>(Resource.Id.textViewTimeStampTitle);
      Caption = itemView.FindViewById<TextView>(Resource.Id.textViewTimeStampCaption);
    }
  }

  public class TimeStampsAdapterClickEventArgs : EventArgs
  {
    public View View { get; set; }
    public int Position { get; set; }
  }
}
