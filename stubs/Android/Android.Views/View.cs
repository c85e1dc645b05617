// Stand-in for Android.Views.View (Mono.Android): id, tag, text-free state, visibility, background, click and long
// click, FindViewById over the tree. Built from layout XML through the (Context, IAttributeSet) constructor.
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using StandIn;

namespace Android.Views
{
    public partial interface IViewParent
    {
        IViewParent Parent { get; }
    }

    public partial class View : Java.Lang.Object
    {
        public const int NoId = -1;

        public View(Context context)
        {
            Context = context;
        }

        public View(Context context, IAttributeSet attrs) : this(context)
        {
            if (attrs != null)
                ApplyViewAttributes(attrs);
        }

        /// <summary>
        /// defStyleAttr and defStyleRes are ignored here, so no theme or style attributes are
        /// applied, unlike Android.
        /// </summary>
        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs)
        {
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context, attrs)
        {
        }

        void ApplyViewAttributes(IAttributeSet attrs)
        {
            var res = Phone.Require().Res;
            string value = attrs.GetAttributeValue(Res.AndroidNs.NamespaceName, "id");
            if (value != null)
                Id = res.Ref(value);
            value = attrs.GetAttributeValue(Res.AndroidNs.NamespaceName, "tag");
            if (value != null)
                Tag = res.Text(value);
            switch (attrs.GetAttributeValue(Res.AndroidNs.NamespaceName, "visibility"))
            {
                case "invisible":
                    Visibility = ViewStates.Invisible;
                    break;
                case "gone":
                    Visibility = ViewStates.Gone;
                    break;
            }
            value = attrs.GetAttributeValue(Res.AndroidNs.NamespaceName, "background");
            if (value != null && value.StartsWith("@"))
                BackgroundResource = res.Ref(value);
            else if (value != null && value.StartsWith("#"))
                BackgroundColor = Color.ParseColor(value);
            Enabled = attrs.GetAttributeBooleanValue(Res.AndroidNs.NamespaceName, "enabled", true);
            Clickable = attrs.GetAttributeBooleanValue(Res.AndroidNs.NamespaceName, "clickable", Clickable);
            LongClickable = attrs.GetAttributeBooleanValue(Res.AndroidNs.NamespaceName, "longClickable", LongClickable);
            ContentDescription = res.Text(attrs.GetAttributeValue(Res.AndroidNs.NamespaceName, "contentDescription"));
        }

        public Context Context { get; }
        public virtual int Id { get; set; } = NoId;
        public virtual Java.Lang.Object Tag { get; set; }
        public virtual ViewStates Visibility { get; set; } = ViewStates.Visible;
        public virtual bool Enabled { get; set; } = true;
        public bool Clickable { get; set; }
        public bool LongClickable { get; set; }
        public bool Focusable { get; set; }
        public bool HapticFeedbackEnabled { get; set; } = true;
        public string ContentDescription { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public IViewParent Parent { get; internal set; }

        /// <summary>
        /// Width, Height, Left, Top, Right and Bottom are always 0 here, and PaddingLeft and
        /// PaddingRight have no setter, so they stay 0. On Android these come from padding and the
        /// layout pass.
        /// </summary>
        public int Width => 0;
        public int Height => 0;
        public int Left => 0;
        public int Top => 0;
        public int Right => 0;
        public int Bottom => 0;
        public int PaddingLeft { get; }
        public int PaddingRight { get; }

        /// <summary>The background resource last set (layout XML or SetBackgroundResource); 0 for none.</summary>
        public int BackgroundResource { get; private set; }

        /// <summary>The background colour last set with SetBackgroundColor (null for none).</summary>
        public Color? BackgroundColor { get; private set; }

        public Drawable Background
        {
            get => BackgroundResource != 0 ? new Drawable(BackgroundResource) : BackgroundColor.HasValue ? new ColorDrawable(BackgroundColor.Value) : null;
            set
            {
                BackgroundResource = value?.ResourceId ?? 0;
                BackgroundColor = (value as ColorDrawable)?.Color;
            }
        }

        public void SetBackgroundResource(int resid)
        {
            BackgroundResource = resid;
            BackgroundColor = null;
        }

        public virtual void SetBackgroundColor(Color color)
        {
            BackgroundColor = color;
            BackgroundResource = 0;
        }

        public View RootView
        {
            get
            {
                View view = this;
                while (view.Parent is View parent)
                    view = parent;
                return view;
            }
        }

        /// <summary>Visible, with every ancestor visible.</summary>
        public bool IsShown
        {
            get
            {
                for (View v = this; v != null; v = v.Parent as View)
                {
                    if (v.Visibility != ViewStates.Visible)
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// RequestFocus always records this view and returns true, even when the view is not
        /// focusable or not shown; Android returns false in those cases.
        /// </summary>
        public bool RequestFocus()
        {
            FocusedView.Current = this;
            return true;
        }

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public View FindViewById(int id)
        {
            if (id == NoId)
                return null;
            return FindViewTraversal(id);
        }

        internal virtual View FindViewTraversal(int id) => Id == id ? this : null;

        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;

        public partial class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled)
            {
                Handled = handled;
            }

            public bool Handled { get; set; }
        }

        internal bool HasClickHandler => Click != null;
        internal bool HasLongClickHandler => LongClick != null;

        /// <summary>
        /// The Enabled check here differs from Android. There, PerformClick still calls the click
        /// listener on a disabled view; only touch input is blocked.
        /// </summary>
        public virtual bool PerformClick()
        {
            if (!Enabled)
                return false;
            OnPerformClick();
            bool handled = false;
            if (Click != null)
            {
                Click(this, EventArgs.Empty);
                handled = true;
            }
            return handled;
        }

        internal virtual void OnPerformClick()
        {
        }

        public virtual bool PerformLongClick()
        {
            if (!Enabled)
                return false;
            bool handled = false;
            if (LongClick != null)
            {
                var args = new LongClickEventArgs(true);
                LongClick(this, args);
                handled |= args.Handled;
            }
            return handled;
        }

        /// <summary>
        /// No feedback is produced here; the result is only HapticFeedbackEnabled.
        /// </summary>
        public bool PerformHapticFeedback(FeedbackConstants feedbackConstant) => HapticFeedbackEnabled;

        /// <summary>
        /// Invalidate and RequestLayout do nothing here, whereas Android schedules a redraw or a
        /// layout pass.
        /// </summary>
        public virtual void Invalidate()
        {
        }

        public virtual void RequestLayout()
        {
        }

        /// <summary>Inflates the layout; with a root the views are added to it and the root is returned.</summary>
        public static View Inflate(Context context, int resource, ViewGroup root)
        {
            return LayoutInflater.From(context).Inflate(resource, root, root != null);
        }
    }
}

namespace StandIn
{
    internal static class FocusedView
    {
        public static Android.Views.View Current;
    }
}
