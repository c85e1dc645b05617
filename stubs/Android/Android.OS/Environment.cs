// Stand-in for Android.OS.Environment (Mono.Android): public storage lives in the device folder.
using System.IO;
using StandIn;

namespace Android.OS
{
    public partial class Environment : Java.Lang.Object
    {
        public const string DirectoryDcim = "DCIM";
        public const string DirectoryDownloads = "Download";

        /// <summary>&lt;device folder&gt;/&lt;type&gt;, e.g. DCIM.</summary>
        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            string dir = Path.Combine(Phone.Require().DeviceFolder, type ?? "");
            Directory.CreateDirectory(dir);
            return new Java.IO.File(dir);
        }
    }
}
