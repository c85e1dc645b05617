// Stand-in for Android's ToneGenerator, Tone and Stream (Mono.Android): a tone prints what would be heard.
namespace Android.Media
{
    public enum Tone
    {
        CdmaConfirm,
        CdmaHighL,
        SupError,
    }

    public enum Stream
    {
        Ring = 2,
        Music = 3,
        Alarm = 4,
        Notification = 5,
    }

    public partial class ToneGenerator : Java.Lang.Object
    {
        public ToneGenerator(Stream streamType, int volume)
        {
        }

        public bool StartTone(Tone toneType, int durationMs)
        {
            StandIn.Phone.Current?.Log("[tone] " + toneType);
            return true;
        }
    }
}
