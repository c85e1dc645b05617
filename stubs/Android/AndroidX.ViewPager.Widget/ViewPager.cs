// Stand-in for AndroidX.ViewPager.Widget.ViewPager and PagerAdapter (AndroidX): the adapter instantiates a page per
// item into the pager; on NotifyDataSetChanged pages whose position is POSITION_NONE are destroyed and rebuilt.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;

namespace AndroidX.ViewPager.Widget
{
    [Android.Runtime.Register("androidx.viewpager.widget.ViewPager")]
    public partial class ViewPager : ViewGroup
    {
        PagerAdapter adapter;
        readonly List<(int Position, Java.Lang.Object Item)> items = new List<(int, Java.Lang.Object)>();
        int currentItem;

        public ViewPager(Context context) : base(context)
        {
        }

        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public PagerAdapter Adapter
        {
            get => adapter;
            set
            {
                if (adapter != null)
                {
                    adapter.Changed -= DataSetChanged;
                    foreach (var item in items.ToList())
                        adapter.DestroyItem(this, item.Position, item.Item);
                    items.Clear();
                }
                adapter = value;
                currentItem = 0;
                if (adapter != null)
                {
                    adapter.Changed += DataSetChanged;
                    Populate();
                }
                AdapterChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public int CurrentItem
        {
            get => currentItem;
            set => SetCurrentItem(value, false);
        }

        public event EventHandler<PageSelectedEventArgs> PageSelected;

        internal event EventHandler AdapterChanged;
        internal event EventHandler PagesChanged;

        public partial class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position)
            {
                Position = position;
            }

            public int Position { get; }
        }

        public void SetCurrentItem(int item, bool smoothScroll)
        {
            // smoothScroll is ignored, so the page changes at once and only PageSelected is
            // raised, where AndroidX can animate and reports progress through PageScrolled.
            int count = adapter?.Count ?? 0;
            item = Math.Max(0, Math.Min(item, count - 1));
            if (item == currentItem)
                return;
            currentItem = item;
            PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
        }

        /// <summary>The page objects in position order.</summary>
        internal IEnumerable<(int Position, Java.Lang.Object Item)> Pages => items.OrderBy(i => i.Position).ToList();

        void Populate()
        {
            // Every position gets a page, where AndroidX keeps only the current page and its
            // offscreen neighbours, one on each side by default.
            int count = adapter.Count;
            adapter.StartUpdate(this);
            for (int i = 0; i < count; i++)
            {
                if (!items.Any(p => p.Position == i))
                    items.Add((i, adapter.InstantiateItem(this, i)));
            }
            adapter.FinishUpdate(this);
            if (currentItem >= count)
                currentItem = Math.Max(0, count - 1);
            PagesChanged?.Invoke(this, EventArgs.Empty);
        }

        void DataSetChanged()
        {
            adapter.StartUpdate(this);
            foreach (var item in items.ToList())
            {
                int position = adapter.GetItemPosition(item.Item);
                if (position == PagerAdapter.PositionUnchanged)
                    continue;
                items.Remove(item);
                if (position == PagerAdapter.PositionNone)
                    adapter.DestroyItem(this, item.Position, item.Item);
                else
                    items.Add((position, item.Item));
            }
            items.RemoveAll(i => i.Position >= adapter.Count);
            adapter.FinishUpdate(this);
            Populate();
        }
    }

    public abstract partial class PagerAdapter : Java.Lang.Object
    {
        public const int PositionUnchanged = -1;
        public const int PositionNone = -2;

        internal event Action Changed;

        public abstract int Count { get; }

        public abstract bool IsViewFromObject(View view, Java.Lang.Object @object);

        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            throw new NotSupportedException("Required method InstantiateItem was not overridden");
        }

        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            throw new NotSupportedException("Required method DestroyItem was not overridden");
        }

        public virtual int GetItemPosition(Java.Lang.Object @object) => PositionUnchanged;

        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;

        public virtual void StartUpdate(ViewGroup container)
        {
        }

        public virtual void FinishUpdate(ViewGroup container)
        {
        }

        public virtual void NotifyDataSetChanged() => Changed?.Invoke();
    }
}
