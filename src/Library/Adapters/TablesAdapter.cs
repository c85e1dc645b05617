/*
 * Lists the lookup tables in a RecyclerView. Each row shows a title, the local row count, and a
 * checkmark or warning icon depending on whether the local and remote copies hold the same number
 * of rows. Row keys come from the list given to the constructor or to SetData, while titles come
 * from the Titles array by position. Counts are read through LocalHelper and RemoteHelper, each of
 * which reuses Helper.dbHelper when it has the matching type and otherwise creates its own helper
 * on first use. A long press raises ItemLongClick with the row's position.
 */
using System;
using System.Collections.Generic;

using Android.Views;
using Android.Widget;
using AndroidX.Core.Widget;
using AndroidX.RecyclerView.Widget;
using Warehouse.Library.Data;

namespace Warehouse.Library.Adapters
{
  internal class TablesAdapter : RecyclerView.Adapter
  {
    List<string> items;

    public event EventHandler<TableAdapterClickEventArgs> ItemClick;
    public event EventHandler<TableAdapterClickEventArgs> ItemLongClick;

    SqlServerHelper _RemoteHelper;
    public SqlServerHelper RemoteHelper
    {
      get
      {
        // Resolved once on first read and then cached. A value assigned through the setter
        // replaces the cached one.
        if (Equals(_RemoteHelper, null))
        {
          if (Helper.dbHelper is SqlServerHelper)
          {
            _RemoteHelper = (SqlServerHelper)Helper.dbHelper;
          }
          else
          {
            _RemoteHelper = new SqlServerHelper();
          }
        }
        return _RemoteHelper;
      }
      set => _RemoteHelper = value;
    }

    SqlliteHelper _LocalHelper;
    public SqlliteHelper LocalHelper
    {
      get
      {
        if (Equals(_LocalHelper, null))
        {
          if (Helper.dbHelper is SqlliteHelper)
          {
            _LocalHelper = (SqlliteHelper)Helper.dbHelper;
          }
          else
          {
            _LocalHelper = new SqlliteHelper();
          }
        }
        return _LocalHelper;
      }
      set => _LocalHelper = value;
    }

    /// <summary>
    /// Titles are matched to items by position only, so items must follow the same order. More than
    /// eight items makes OnBindViewHolder throw.
    /// </summary>
    string[] Titles = new string[]{"Συνεργάτες",
                              "Σεζόν",
                              "Κατηγορίες",
                              "Χρώματα",
                              "Μεγέθη",
                              "Ράφια",
                              "Εργασίες",
                              "Αποθήκες"};

    public TablesAdapter(List<string> data)
    {
      items = data;
    }

    public List<string> Data
    {
      get { return items; }
    }
    /// <summary>
    /// Clears in place the list that was passed to the constructor or to SetData.
    /// </summary>
    public void ClearData()
    {
      //Clear table
      items.Clear();
      NotifyDataSetChanged();
    }
    public 


      void SetData(List<string> Data)
    {
      items = Data;
      NotifyDataSetChanged();
    }

    public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
    {

      int id = Resource.Layout.presenter_list_item;

      return new TableAdapterViewHolder(LayoutInflater.From(parent.Context).Inflate(id, parent, false), (args) => OnClick(args), (args) => OnLongClick(args));
    }

    public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
    {
      var holder = viewHolder as TableAdapterViewHolder;

      holder.Title.Text = Titles[position];

      holder.Records.Text = GetRows(position).ToString();

      holder.Bar.Hide();
      SetImage(holder.ImageView, position);
    }

    public override int ItemCount
    {
      get { return items.Count; }
    }

    void OnClick(TableAdapterClickEventArgs args) => ItemClick?.Invoke(this, args);

    void OnLongClick(TableAdapterClickEventArgs args)
    {
      ItemLongClick?.Invoke(this, args);
    }
    /// <summary>
    /// Keys are English table names. Any other key gives a count of 0.
    /// </summary>
    int GetRows(int Position)
    {
      int i = 0;
      switch (items[Position])
      {
        case "Categories": i = LocalHelper.Categories.Count; break;
        case "Seazons": i = LocalHelper.Seazons.Count; break;
        case "Colors": i = LocalHelper.Colors.Count; break;
        case "Sizes": i = LocalHelper.Sizes.Count; break;
        case "Shelves": i = LocalHelper.Shelves.Count; break;
        case "Services": i = LocalHelper.Services.Count; break;
        case "Collaborators": i = LocalHelper.Collaborators.Count; break;
      }
      return i;
    }

    void SetImage(ImageView View, int Position)
    {
      if (RowMatched(Position))
        View.SetImageResource(Resource.Drawable.icos8_checkmark_16);
      else
        View.SetImageResource(Resource.Drawable.icos8_warning_16);
    }

    /// <summary>
    /// Only row counts are compared, so tables with equal counts show a checkmark. A key not listed
    /// here also counts as matched.
    /// </summary>
    bool RowMatched(int Position)
    {
      switch (items[Position])
      {
        case "Categories": return LocalHelper.Categories.Count == RemoteHelper.Categories.Count;
        case "Seazons": return LocalHelper.Seazons.Count == RemoteHelper.Seazons.Count;
        case "Colors": return LocalHelper.Colors.Count == RemoteHelper.Colors.Count;
        case "Sizes": return LocalHelper.Sizes.Count == RemoteHelper.Sizes.Count;
        case "Shelves": return LocalHelper.Shelves.Count == RemoteHelper.Shelves.Count;
        case "Services":return LocalHelper.Services.Count == RemoteHelper.Services.Count;
        case "Collaborators": return LocalHelper.Collaborators.Count == RemoteHelper.Collaborators.Count;
      }
      return true;
    }
  }

  public class TableAdapterViewHolder : RecyclerView.ViewHolder
  {
    public TextView Title { get; private set; }
    public TextView Records { get; private set; }
    public ContentLoadingProgressBar Bar { get; private set; }
    public ImageView ImageView { get; private set; }

    public TableAdapterViewHolder(View itemView, Action<TableAdapterClickEventArgs> clickListener, Action<TableAdapterClickEventArgs> longClickListener) : base(itemView)
    {
      // AdapterPosition is read when the long press happens, so the position stays current after
      // rows move.
      itemView.LongClick += (sender, e) => { longClickListener(new TableAdapterClickEventArgs { View = itemView, Position = AdapterPosition }); };

      Title = itemView.FindViewById<TextView>(Resource.Id.textViewRowName);
      Records = itemView.FindViewById<TextView>(Resource.Id.textViewRowCount);

#pragma warning disable CS0618 // Type or member is obsolete
        Bar = itemView.FindViewById<ContentLoadingProgressBar>(Resource.Id.progressBar);
#pragma warning restore CS0618 // Type or member is obsolete
        ImageView = ItemView.FindViewById<ImageView>(Resource.Id.imageView1);
    }
  }

  public class TableAdapterClickEventArgs : EventArgs
  {
    public View View { get; set; }
    public int Position { get; set; }
  }
}
