// Stand-in detail: Android.Net.Uri (declared by the peripherals stand-in) is parcelable, so intents carry it.
namespace Android.Net
{
    public partial class Uri : Android.OS.IParcelable
    {
    }
}
