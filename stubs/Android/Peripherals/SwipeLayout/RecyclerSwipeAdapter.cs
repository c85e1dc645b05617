// Stand-in for AndroidSwipeLayout's RecyclerSwipeAdapter, its item manager and adapter interface.
using System.Collections.Generic;

namespace AndroidSwipeLayout.Interfaces
{
    public partial interface ISwipeAdapterInterface
    {
        int GetSwipeLayoutResourceId(int position);
    }
}

namespace AndroidSwipeLayout.Implements
{
    /// <summary>Keeps which rows' swipe layouts are open; one open at a time, as the library's default mode.</summary>
    public partial class SwipeItemRecyclerMangerImpl
    {
        readonly Interfaces.ISwipeAdapterInterface adapter;
        readonly HashSet<SwipeLayout> bound = new HashSet<SwipeLayout>();
        readonly HashSet<SwipeLayout> shown = new HashSet<SwipeLayout>();

        public SwipeItemRecyclerMangerImpl(Interfaces.ISwipeAdapterInterface adapter)
        {
            this.adapter = adapter;
        }

        public void BindView(Android.Views.View view, int position)
        {
            int id = adapter.GetSwipeLayoutResourceId(position);
            var layout = view.Id == id ? view as SwipeLayout : view.FindViewById<SwipeLayout>(id);
            if (layout == null)
                throw new System.InvalidOperationException("can not find SwipeLayout in target view");
            // Open state follows the layout object here; the library also records open positions
            // and reopens or closes a recycled layout when it is bound to a row again.
            if (!bound.Add(layout))
                return;
            layout.Opened += (sender, e) =>
            {
                foreach (SwipeLayout other in new List<SwipeLayout>(shown))
                    if (other != e.Layout)
                        other.Close();
                shown.Add(e.Layout);
            };
            layout.Closed += (sender, e) => shown.Remove(e.Layout);
        }

        public void CloseAllItems()
        {
            foreach (SwipeLayout layout in new List<SwipeLayout>(shown))
                layout.Close();
        }

        public void RemoveShownLayouts(SwipeLayout layout)
        {
            shown.Remove(layout);
        }
    }
}

namespace AndroidSwipeLayout.Adapters
{
    public abstract partial class RecyclerSwipeAdapter : AndroidX.RecyclerView.Widget.RecyclerView.Adapter, Interfaces.ISwipeAdapterInterface
    {
        protected RecyclerSwipeAdapter()
        {
            MItemManager = new Implements.SwipeItemRecyclerMangerImpl(this);
        }

        public Implements.SwipeItemRecyclerMangerImpl MItemManager { get; }

        public abstract int GetSwipeLayoutResourceId(int position);
    }
}
