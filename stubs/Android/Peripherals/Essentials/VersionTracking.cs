// Stand-in for Xamarin.Essentials' VersionTracking: the app's version from its manifest, through the PackageManager.
namespace Xamarin.Essentials
{
    public static partial class VersionTracking
    {
        public static string CurrentVersion => Package().VersionName;

        public static string CurrentBuild => Package().VersionCode.ToString();

        static Android.Content.PM.PackageInfo Package()
        {
            Android.Content.Context context = Android.App.Application.Context;
            return context.PackageManager.GetPackageInfo(context.PackageName, 0);
        }
    }
}
