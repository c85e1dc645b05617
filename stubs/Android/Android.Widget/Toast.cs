// Stand-in for Android.Widget.Toast (Mono.Android): Show prints "[toast] text" as a device event.
using Android.Content;
using StandIn;

namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }

    public partial class Toast : Java.Lang.Object
    {
        string text;

        public Toast(Context context)
        {
        }

        public ToastLength Duration { get; set; }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(context) { text = text, Duration = duration };

        public static Toast MakeText(Context context, int resId, ToastLength duration) => MakeText(context, Phone.Require().Res.GetString(resId), duration);

        public static Toast MakeText(Context context, Java.Lang.ICharSequence text, ToastLength duration) => MakeText(context, text?.ToString(), duration);

        public void SetText(string s) => text = s;

        public void SetText(int resId) => text = Phone.Require().Res.GetString(resId);

        /// <summary>
        /// Nothing appears on screen; the text is only logged, and Duration is never used.
        /// </summary>
        public void Show() => Phone.Require().Log("[toast] " + text);

        public void Cancel()
        {
        }
    }
}
