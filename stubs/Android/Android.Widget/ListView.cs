// Stand-in for Android.Widget lists (Mono.Android): AdapterView, ListView (rows are real child views, single
// choice with CheckedItemPosition), BaseAdapter and ArrayAdapter.
using System;
using System.Collections;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;
using StandIn;

namespace Android.Widget
{
    public enum ChoiceMode
    {
        None = 0,
        Single = 1,
        Multiple = 2,
    }

    public partial interface IAdapter
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public partial interface IListAdapter : IAdapter
    {
    }

    public abstract partial class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        internal event Action Changed;

        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public virtual void NotifyDataSetChanged() => Changed?.Invoke();
    }

    public partial class ArrayAdapter : BaseAdapter
    {
        readonly Context context;
        readonly int resource;
        readonly int textViewResourceId;
        protected readonly List<object> items = new List<object>();

        public ArrayAdapter(Context context, int resource) : this(context, resource, 0, null)
        {
        }

        public ArrayAdapter(Context context, int resource, IList objects) : this(context, resource, 0, objects)
        {
        }

        public ArrayAdapter(Context context, int resource, int textViewResourceId, IList objects)
        {
            this.context = context;
            this.resource = resource;
            this.textViewResourceId = textViewResourceId;
            // The items are copied, so later changes to the passed list never reach the adapter.
            // An Android ArrayAdapter keeps the given list and adds to it directly.
            if (objects != null)
            {
                foreach (var o in objects)
                    items.Add(o);
            }
        }

        public Context Context => context;

        public override int Count => items.Count;
        public override Java.Lang.Object GetItem(int position) => items[position] as Java.Lang.Object ?? new JavaValue(items[position]);
        public override long GetItemId(int position) => position;

        public void Add(Java.Lang.Object item)
        {
            items.Add(item);
            NotifyDataSetChanged();
        }

        public void Clear()
        {
            items.Clear();
            NotifyDataSetChanged();
        }

        internal string TextAt(int position) => items[position]?.ToString();

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView ?? LayoutInflater.From(context).Inflate(resource, parent, false);
            // With no field id and a root that is not a TextView, this looks up Text1 and leaves
            // the row unchanged when that is missing. Android's ArrayAdapter throws instead.
            var text = textViewResourceId != 0 ? view.FindViewById<TextView>(textViewResourceId) : view as TextView ?? view.FindViewById<TextView>(Android.Resource.Id.Text1);
            if (text != null)
                text.Text = TextAt(position);
            return view;
        }
    }

    public partial class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int resource) : base(context, resource)
        {
        }

        public ArrayAdapter(Context context, int resource, IList<T> objects) : base(context, resource, (IList)new List<T>(objects))
        {
        }

        public ArrayAdapter(Context context, int resource, T[] objects) : base(context, resource, (IList)objects)
        {
        }

        public void Add(T item)
        {
            items.Add(item);
            NotifyDataSetChanged();
        }

        public new T GetItem(int position) => (T)items[position];
    }

    public abstract partial class AdapterView : ViewGroup
    {
        public const int InvalidPosition = -1;

        protected AdapterView(Context context) : base(context)
        {
        }

        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public partial class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        internal virtual bool PerformItemClick(View view, int position, long id)
        {
            if (ItemClick == null)
                return false;
            ItemClick(this, new ItemClickEventArgs(this, view, position, id));
            return true;
        }
    }

    public partial class ListView : AdapterView
    {
        IListAdapter adapter;

        public ListView(Context context) : base(context)
        {
        }

        public ListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public IListAdapter Adapter
        {
            get => adapter;
            set
            {
                if (adapter is BaseAdapter old)
                    old.Changed -= Rebuild;
                adapter = value;
                if (adapter is BaseAdapter added)
                    added.Changed += Rebuild;
                Rebuild();
            }
        }

        public ChoiceMode ChoiceMode { get; set; }

        /// <summary>The checked row in single-choice mode; -1 when none.</summary>
        public int CheckedItemPosition { get; private set; } = InvalidPosition;

        public int Count => adapter?.Count ?? 0;

        /// <summary>
        /// This ignores ChoiceMode. On Android, SetItemChecked does nothing when the choice mode is
        /// None.
        /// </summary>
        public void SetItemChecked(int position, bool value)
        {
            if (value)
                CheckedItemPosition = position;
            else if (CheckedItemPosition == position)
                CheckedItemPosition = InvalidPosition;
        }

        public bool IsItemChecked(int position) => CheckedItemPosition == position && position != InvalidPosition;

        /// <summary>
        /// Only single choice updates the checked row here; a click in Multiple mode checks
        /// nothing.
        /// </summary>
        internal override bool PerformItemClick(View view, int position, long id)
        {
            if (ChoiceMode == ChoiceMode.Single)
                SetItemChecked(position, true);
            return base.PerformItemClick(view, position, id);
        }

        /// <summary>
        /// Every row is built at once, with a null convertView. Android creates only the visible
        /// rows and recycles them.
        /// </summary>
        void Rebuild()
        {
            RemoveAllViews();
            if (adapter == null)
                return;
            for (int i = 0; i < adapter.Count; i++)
                AddView(adapter.GetView(i, null, this));
        }
    }
}
