// Stand-in for Xamarin.Essentials' Platform: the current activity is the device's top activity.
namespace Xamarin.Essentials
{
    public static partial class Platform
    {
        public static Android.App.Activity CurrentActivity => StandIn.Phone.Current?.CurrentActivity;
    }
}
