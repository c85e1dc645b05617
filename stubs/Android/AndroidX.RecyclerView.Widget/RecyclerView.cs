// Stand-in for AndroidX.RecyclerView.Widget.RecyclerView (AndroidX): after SetAdapter and every Notify* it binds a
// holder for every item (on the main thread, as a layout pass would), so rows are real child views; positions
// follow pending removals and insertions at once, as AdapterPosition does.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using StandIn;

namespace AndroidX.RecyclerView.Widget
{
    [Android.Runtime.Register("androidx.recyclerview.widget.RecyclerView")]
    public partial class RecyclerView : ViewGroup
    {
        public const int NoPosition = -1;
        public const int Horizontal = 0;
        public const int Vertical = 1;

        Adapter adapter;
        LayoutManager layoutManager;
        readonly List<ViewHolder> holders = new List<ViewHolder>();
        bool layoutPending;

        public RecyclerView(Context context) : base(context)
        {
        }

        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public RecyclerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs)
        {
        }

        public void SetAdapter(Adapter adapter)
        {
            this.adapter?.Detach(this);
            this.adapter = adapter;
            adapter?.Attach(this);
            foreach (var holder in holders)
                RemoveView(holder.ItemView);
            holders.Clear();
            RequestLayout();
        }

        public Adapter GetAdapter() => adapter;

        public void SetLayoutManager(LayoutManager layout)
        {
            layoutManager = layout;
            if (layout != null)
                layout.RecyclerView = this;
            RequestLayout();
        }

        public LayoutManager GetLayoutManager() => layoutManager;

        /// <summary>
        /// The body is empty, so decorations are dropped and never drawn, where AndroidX keeps them
        /// and calls them on each draw.
        /// </summary>
        public void AddItemDecoration(ItemDecoration decor)
        {
        }

        /// <summary>
        /// The body is empty, so nothing scrolls; AndroidX passes this request to its layout
        /// manager.
        /// </summary>
        public void ScrollToPosition(int position)
        {
        }

        /// <summary>Schedules binding of every item on the main thread.</summary>
        public override void RequestLayout()
        {
            if (layoutPending)
                return;
            layoutPending = true;
            Phone.Require().Loop.Enqueue(Layout);
        }

        /// <summary>Binds a holder for every item, reusing holders of the same view type.</summary>
        internal void Layout()
        {
            // Every item gets a bound holder and child view however long the list is, where
            // AndroidX binds only the rows its layout manager shows.
            layoutPending = false;
            int count = adapter?.ItemCount ?? 0;
            for (int i = 0; i < count; i++)
            {
                int type = adapter.GetItemViewType(i);
                ViewHolder holder = i < holders.Count ? holders[i] : null;
                if (holder == null || holder.ItemViewType != type)
                {
                    var created = adapter.OnCreateViewHolder(this, type);
                    created.ItemViewType = type;
                    created.Owner = this;
                    if (holder != null)
                    {
                        RemoveView(holder.ItemView);
                        holders[i] = created;
                    }
                    else
                        holders.Add(created);
                    if (created.ItemView.Parent != null)
                        (created.ItemView.Parent as ViewGroup)?.RemoveView(created.ItemView);
                    AddView(created.ItemView, i);
                    holder = created;
                }
                holder.Position = i;
                holder.ItemId = adapter.GetItemId(i);
                adapter.OnBindViewHolder(holder, i);
            }
            while (holders.Count > count)
            {
                var extra = holders[holders.Count - 1];
                holders.RemoveAt(holders.Count - 1);
                extra.Position = NoPosition;
                RemoveView(extra.ItemView);
            }
        }

        internal IReadOnlyList<ViewHolder> Holders => holders;

        internal void ItemsRemoved(int start, int count)
        {
            foreach (var h in holders)
            {
                if (h.Position >= start + count)
                    h.Position -= count;
                else if (h.Position >= start)
                    h.Position = NoPosition;
            }
            RequestLayout();
        }

        public ViewHolder FindViewHolderForAdapterPosition(int position) => holders.FirstOrDefault(h => h.Position == position && h.Position != NoPosition);

        public abstract partial class Adapter : Java.Lang.Object
        {
            readonly List<RecyclerView> views = new List<RecyclerView>();

            internal void Attach(RecyclerView view) => views.Add(view);

            internal void Detach(RecyclerView view) => views.Remove(view);

            public abstract int ItemCount { get; }

            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            public virtual int GetItemViewType(int position) => 0;

            public virtual long GetItemId(int position) => NoPosition;

            public void NotifyDataSetChanged() => views.ToList().ForEach(v => v.RequestLayout());

            /// <summary>
            /// The whole list is rebound here, where AndroidX rebinds only the changed range.
            /// </summary>
            public void NotifyItemRangeChanged(int positionStart, int itemCount) => NotifyDataSetChanged();

            public void NotifyItemRemoved(int position) => views.ToList().ForEach(v => v.ItemsRemoved(position, 1));
        }

        public abstract partial class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView)
            {
                ItemView = itemView ?? throw new ArgumentNullException(nameof(itemView), "itemView may not be null");
            }

            public View ItemView { get; }

            internal RecyclerView Owner;
            internal int Position = NoPosition;

            public int AdapterPosition => Position;
            public long ItemId { get; internal set; } = NoPosition;
            public int ItemViewType { get; internal set; }
        }

        public abstract partial class LayoutManager : Java.Lang.Object
        {
            internal RecyclerView RecyclerView;

            public int ChildCount => RecyclerView?.ChildCount ?? 0;

            public View GetChildAt(int index) => RecyclerView?.GetChildAt(index);

            public int ItemCount => RecyclerView?.GetAdapter()?.ItemCount ?? 0;

            /// <summary>The row view bound to the adapter position; null when there is none.</summary>
            public virtual View FindViewByPosition(int position) => RecyclerView?.FindViewHolderForAdapterPosition(position)?.ItemView;

            public virtual void ScrollToPosition(int position)
            {
            }
        }

        public partial class State : Java.Lang.Object
        {
            public int ItemCount { get; internal set; }
        }

        public abstract partial class ItemDecoration : Java.Lang.Object
        {
            public virtual void OnDrawOver(Canvas c, RecyclerView parent, State state)
            {
            }
        }
    }

    public partial class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;

        public LinearLayoutManager(Context context) : this(context, Vertical, false)
        {
        }

        public LinearLayoutManager(Context context, int orientation, bool reverseLayout)
        {
            // Orientation and ReverseLayout are only stored here; nothing lays rows out or scrolls
            // by them, unlike the AndroidX LinearLayoutManager.
            Orientation = orientation;
            ReverseLayout = reverseLayout;
        }

        public int Orientation { get; set; }
        public bool ReverseLayout { get; set; }
    }
}
