// Stand-in for Android.Content.PM.PackageManager, PackageInfo and ResolveInfo (Mono.Android): the package is the
// app's copied AndroidManifest.xml; intents resolve to app activities or registered external actions.
using System;
using System.Collections.Generic;
using StandIn;

namespace Android.Content.PM
{
    /// <summary>
    /// Only the app's own package is known here, and the flags are ignored. Any other name throws
    /// NameNotFoundException, whereas Android also reports other installed packages.
    /// </summary>
    [Flags]
    public enum PackageInfoFlags
    {
        Activities = 1,
        MetaData = 128,
        MatchDefaultOnly = 65536,
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3,
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1,
        User = 2,
        Behind = 3,
        Sensor = 4,
        Nosensor = 5,
        FullSensor = 10,
        Locked = 14,
    }

    public partial class PackageManager : Java.Lang.Object
    {
        readonly Context context;

        internal PackageManager(Context context)
        {
            this.context = context;
        }

        public partial class NameNotFoundException : Exception
        {
            public NameNotFoundException(string name) : base(name)
            {
            }
        }

        public virtual PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            var manifest = Phone.Require().Manifest;
            if (packageName != manifest.Package)
                throw new NameNotFoundException(packageName);
            return new PackageInfo
            {
                PackageName = manifest.Package,
                VersionName = manifest.VersionName,
                VersionCode = manifest.VersionCode,
                LongVersionCode = manifest.VersionCode,
            };
        }

        /// <summary>An app activity for an explicit intent, or one entry when a device app answers the action.</summary>
        public virtual IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags)
        {
            var list = new List<ResolveInfo>();
            if (intent.ComponentType != null || Phone.ExternalAction(intent.Action) != null)
                list.Add(new ResolveInfo());
            return list;
        }
    }

    public partial class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
        public int VersionCode { get; set; }
        public long LongVersionCode { get; set; }
    }

    public partial class ResolveInfo : Java.Lang.Object
    {
    }
}
