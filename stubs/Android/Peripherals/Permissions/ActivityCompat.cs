// Stand-in for AndroidX's ActivityCompat (AndroidX.Core): a permission request is granted and reported back to the activity.
using System.Linq;
using AndroidX.Core.Content;

namespace AndroidX.Core.App
{
    public static partial class ActivityCompat
    {
        /// <summary>The user grants every permission asked for; the activity hears of it on the main thread.</summary>
        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode)
        {
            foreach (string permission in permissions)
                ContextCompat.Grant(permission);
            StandIn.Phone.Current?.Log("[permission] granted " + string.Join(", ", permissions));
            var results = permissions.Select(p => Android.Content.PM.Permission.Granted).ToArray();
            StandIn.Phone.Current?.Post(() => activity.OnRequestPermissionsResult(requestCode, permissions, results));
        }

        /// <summary>True only after the user refused once; the stand-in's user never refuses.</summary>
        public static bool ShouldShowRequestPermissionRationale(Android.App.Activity activity, string permission)
        {
            return false;
        }
    }
}
