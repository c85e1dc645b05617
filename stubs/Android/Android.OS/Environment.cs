// Stand-in for Android.OS.Environment (Mono.Android): public storage lives in the device folder.
using System.IO;
using StandIn;

namespace Android.OS
{
    public partial class Environment : Java.Lang.Object
    {
        public const string DirectoryDcim = "DCIM";
        public const string DirectoryDownloads = "Download";
        public const string DirectoryPictures = "Pictures";
        public const string DirectoryDocuments = "Documents";
        public const string MediaMounted = "mounted";

        public static string ExternalStorageState => MediaMounted;

        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(Phone.Require().DeviceFolder);

        /// <summary>&lt;device folder&gt;/&lt;type&gt;, e.g. DCIM.</summary>
        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            string dir = Path.Combine(Phone.Require().DeviceFolder, type ?? "");
            Directory.CreateDirectory(dir);
            return new Java.IO.File(dir);
        }
    }
}
