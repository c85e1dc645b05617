// Stand-in for Android's RingtoneManager and Ringtone (Mono.Android): playing prints "[tone] ringtone".
namespace Android.Media
{
    public enum RingtoneType
    {
        Ringtone = 1,
        Notification = 2,
        Alarm = 4,
    }

    public partial class RingtoneManager : Java.Lang.Object
    {
        public static Android.Net.Uri GetDefaultUri(RingtoneType type)
        {
            string name = type == RingtoneType.Notification ? "notification_sound" : type == RingtoneType.Alarm ? "alarm_alert" : "ringtone";
            return Android.Net.Uri.Parse("content://settings/system/" + name);
        }

        public static Ringtone GetRingtone(Android.Content.Context context, Android.Net.Uri ringtoneUri)
        {
            // Ignores the context and Uri; every call gives a ringtone that only logs.
            return new Ringtone();
        }
    }

    public partial class Ringtone : Java.Lang.Object
    {
        internal Ringtone()
        {
        }

        public void Play()
        {
            StandIn.Phone.Current?.Log("[tone] ringtone");
        }
    }
}
