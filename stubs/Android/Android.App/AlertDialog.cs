// Stand-in for Android.App.AlertDialog and its Builder (Mono.Android): title, message, items, single-choice
// items (ListView.CheckedItemPosition), custom view, and positive/negative/neutral buttons (Which -1/-2/-3).
// An item tap calls the handler with Which = index; a button (or a plain item) closes the dialog after its handler.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using StandIn;

namespace Android.App
{
    public partial class AlertDialog : Dialog
    {
        public const int ButtonPositive = -1;
        public const int ButtonNegative = -2;
        public const int ButtonNeutral = -3;

        internal enum ItemMode { None, Items, SingleChoice }

        internal string MessageText;
        internal string[] ItemTexts;
        internal ItemMode Mode;
        internal EventHandler<DialogClickEventArgs> ItemHandler;
        internal readonly Dictionary<int, (string Text, EventHandler<DialogClickEventArgs> Handler)> Buttons = new Dictionary<int, (string, EventHandler<DialogClickEventArgs>)>();
        internal View CustomView;
        internal int IconId;
        ListView listView;

        protected AlertDialog(Context context) : base(context)
        {
        }

        /// <summary>The dialog's list (items or single-choice items); null when it has none.</summary>
        public ListView ListView => listView;

        public void SetMessage(string message) => MessageText = message;

        public void SetIcon(int resId) => IconId = resId;

        public void SetView(View view)
        {
            CustomView = view;
            RebuildFrame();
        }

        static int ButtonId(int which) => which == ButtonPositive ? Android.Resource.Id.Button1 : which == ButtonNegative ? Android.Resource.Id.Button2 : Android.Resource.Id.Button3;

        internal void SetItems(string[] items, int checkedItem, ItemMode mode, EventHandler<DialogClickEventArgs> handler)
        {
            ItemTexts = items ?? new string[0];
            Mode = mode;
            ItemHandler = handler;
            listView = new ListView(Context) { Id = Android.Resource.Id.List };
            listView.ChoiceMode = mode == ItemMode.SingleChoice ? ChoiceMode.Single : ChoiceMode.None;
            listView.Adapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SelectDialogSingleChoice, ItemTexts);
            listView.ItemClick += (s, e) => ChooseItem(e.Position);
            if (mode == ItemMode.SingleChoice && checkedItem >= 0 && checkedItem < ItemTexts.Length)
                listView.SetItemChecked(checkedItem, true);
            RebuildFrame();
        }

        void RebuildFrame()
        {
            Frame.RemoveAllViews();
            if (listView != null)
                Frame.AddView(listView);
            if (CustomView != null)
            {
                (CustomView.Parent as ViewGroup)?.RemoveView(CustomView);
                Frame.AddView(CustomView);
            }
        }

        /// <summary>A tap on item `index`: single-choice items are checked and the dialog stays; plain items close it.</summary>
        internal void ChooseItem(int index)
        {
            if (ItemTexts == null || index < 0 || index >= ItemTexts.Length)
                throw new ArgumentOutOfRangeException(nameof(index), $"The dialog has no item {index}.");
            if (Mode == ItemMode.SingleChoice)
                listView.SetItemChecked(index, true);
            ItemHandler?.Invoke(this, new DialogClickEventArgs(index));
            if (Mode == ItemMode.Items)
                Dismiss();
        }

        internal void ClickButton(int which)
        {
            if (!Buttons.TryGetValue(which, out var button))
                throw new InvalidOperationException("The dialog has no such button.");
            try
            {
                button.Handler?.Invoke(this, new DialogClickEventArgs(which));
            }
            finally
            {
                Dismiss();
            }
        }

        public partial class Builder : Java.Lang.Object
        {
            readonly Context context;
            readonly AlertDialog dialog;
            bool cancelable = true;

            public Builder(Context context)
            {
                this.context = context;
                dialog = new AlertDialog(context);
            }

            /// <summary>
            /// The theme id is ignored in this stub; Android applies it to the dialog.
            /// </summary>
            public Builder(Context context, int themeResId) : this(context)
            {
            }

            public Context Context => context;

            static string Text(int id) => Phone.Require().Res.GetString(id);

            public Builder SetTitle(string title) { dialog.TitleText = title; return this; }
            public Builder SetTitle(int titleId) => SetTitle(Text(titleId));
            public Builder SetMessage(string message) { dialog.MessageText = message; return this; }
            public Builder SetMessage(int messageId) => SetMessage(Text(messageId));
            public Builder SetIcon(int iconId) { dialog.IconId = iconId; return this; }
            /// <summary>
            /// The attribute id is kept as the icon id itself; Android resolves the theme attribute
            /// to a drawable.
            /// </summary>
            public Builder SetIconAttribute(int attrId) { dialog.IconId = attrId; return this; }
            public Builder SetCancelable(bool cancelable) { this.cancelable = cancelable; return this; }
            public Builder SetView(View view) { dialog.SetView(view); return this; }
            public Builder SetView(int layoutResId) => SetView(LayoutInflater.From(context).Inflate(layoutResId, null, false));

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.Buttons[ButtonPositive] = (text, handler); return this; }
            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetPositiveButton(Text(textId), handler);
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.Buttons[ButtonNegative] = (text, handler); return this; }
            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetNegativeButton(Text(textId), handler);
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.Buttons[ButtonNeutral] = (text, handler); return this; }
            public Builder SetNeutralButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetNeutralButton(Text(textId), handler);

            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.SetItems(items, -1, ItemMode.Items, handler);
                return this;
            }

            public Builder SetItems(int itemsId, EventHandler<DialogClickEventArgs> handler) => SetItems(Phone.Require().Res.GetStringArray(itemsId), handler);

            public Builder SetSingleChoiceItems(string[] items, int checkedItem, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.SetItems(items, checkedItem, ItemMode.SingleChoice, handler);
                return this;
            }

            public Builder SetSingleChoiceItems(int itemsId, int checkedItem, EventHandler<DialogClickEventArgs> handler) => SetSingleChoiceItems(Phone.Require().Res.GetStringArray(itemsId), checkedItem, handler);

            public Builder SetSingleChoiceItems(IListAdapter adapter, int checkedItem, EventHandler<DialogClickEventArgs> handler)
            {
                var texts = new string[adapter.Count];
                for (int i = 0; i < texts.Length; i++)
                    texts[i] = adapter.GetItem(i)?.ToString();
                return SetSingleChoiceItems(texts, checkedItem, handler);
            }

            public AlertDialog Create()
            {
                // Create returns the same dialog instance on every call here; Android builds a new
                // dialog each time.
                dialog.SetCancelable(cancelable);
                return dialog;
            }

            public AlertDialog Show()
            {
                var d = Create();
                d.Show();
                return d;
            }
        }
    }

    public enum ProgressDialogStyle
    {
        Spinner = 0,
        Horizontal = 1,
    }

    public partial class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context)
        {
        }

        public bool Indeterminate { get; set; }
        public int Progress { get; set; }
        public int Max { get; set; } = 100;
        public ProgressDialogStyle Style { get; private set; }

        public void SetProgressStyle(ProgressDialogStyle style) => Style = style;

        public static ProgressDialog Show(Context context, string title, string message)
        {
            // This stub leaves the dialog cancelable; Android's three-argument Show makes it not
            // cancelable.
            var dialog = new ProgressDialog(context) { Indeterminate = true };
            dialog.SetTitle(title);
            dialog.SetMessage(message);
            dialog.Show();
            return dialog;
        }
    }
}
