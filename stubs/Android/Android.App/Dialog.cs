// Stand-in for Android.App.Dialog (Mono.Android): a window over the current activity; the device screen shows the
// top one. Show, Hide, Dismiss, Cancel, title, custom content and FindViewById.
using System;
using Android.Content;
using Android.Views;
using Android.Widget;
using StandIn;

namespace Android.App
{
    public partial class Dialog : Java.Lang.Object, IDialogInterface
    {
        Window window;

        public Dialog(Context context)
        {
            Context = context;
            Frame = new FrameLayout(context);
        }

        public Context Context { get; }

        /// <summary>Holds the dialog's content view.</summary>
        internal FrameLayout Frame { get; }

        internal string TitleText { get; set; }

        public bool IsShowing { get; private set; }

        public bool Cancelable { get; private set; } = true;

        public Window Window => window ?? (window = new Window(Frame));

        public LayoutInflater LayoutInflater => LayoutInflater.From(Context);

        public event EventHandler ShowEvent;
        public event EventHandler DismissEvent;
        public event EventHandler CancelEvent;

        public virtual void SetTitle(string title) => TitleText = title;

        public virtual void SetTitle(int titleId) => TitleText = Phone.Require().Res.GetString(titleId);

        public void SetCancelable(bool flag) => Cancelable = flag;

        public void SetContentView(View view)
        {
            Frame.RemoveAllViews();
            Frame.AddView(view);
        }

        public void SetContentView(int layoutResID)
        {
            Frame.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, Frame, true);
        }

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public virtual View FindViewById(int id) => Frame.FindViewById(id);

        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState)
        {
        }

        /// <summary>
        /// Show never calls OnCreate in this stub, unlike Android, which runs it the first time a
        /// dialog is shown.
        /// </summary>
        public virtual void Show()
        {
            if (IsShowing)
                return;
            var phone = Phone.Require();
            lock (phone.Dialogs)
            {
                phone.Dialogs.Remove(this);
                phone.Dialogs.Add(this);
            }
            IsShowing = true;
            ShowEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Takes the dialog off the screen without dismissing it.</summary>
        public void Hide()
        {
            RemoveFromScreen();
        }

        public virtual void Dismiss()
        {
            bool was = IsShowing;
            RemoveFromScreen();
            if (was)
                DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Cancel()
        {
            CancelEvent?.Invoke(this, EventArgs.Empty);
            Dismiss();
        }

        void RemoveFromScreen()
        {
            var phone = Phone.Current;
            if (phone != null)
            {
                lock (phone.Dialogs)
                    phone.Dialogs.Remove(this);
            }
            IsShowing = false;
        }
    }
}
