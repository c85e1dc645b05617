// Stand-in for Android.Content.Context and ContextWrapper (Mono.Android): package info, resources, the device
// folder's external files, shared preferences, starting activities and sending broadcasts.
using System;
using System.IO;
using StandIn;

namespace Android.Content
{
    public partial class Context : Java.Lang.Object
    {
        public virtual Context ApplicationContext => Phone.Require().Application;

        public virtual string PackageName => Phone.Require().Manifest.Package;

        public virtual PM.PackageManager PackageManager => new PM.PackageManager(this);

        public virtual Res.Resources Resources => new Res.Resources(this);

        public string GetString(int resId) => Phone.Require().Res.GetString(resId);

        /// <summary>
        /// Only %s, %1$s, %2$s and %d become .NET placeholders, while Android's formatter takes any
        /// Java format spec. For example, "%d items" with 3 gives "3 items".
        /// </summary>
        public string GetString(int resId, params object[] formatArgs) => string.Format(GetString(resId).Replace("%s", "{0}").Replace("%1$s", "{0}").Replace("%2$s", "{1}").Replace("%d", "{0}"), formatArgs);

        /// <summary>files/&lt;type&gt;/ in the device folder (files/ when type is null).</summary>
        public virtual Java.IO.File GetExternalFilesDir(string type)
        {
            string dir = Path.Combine(Phone.Require().DeviceFolder, "files");
            if (!string.IsNullOrEmpty(type))
                dir = Path.Combine(dir, type);
            Directory.CreateDirectory(dir);
            return new Java.IO.File(dir);
        }

        public virtual void StartActivity(Intent intent)
        {
            Phone.Require().StartActivity(intent, null, null, -1);
        }

        public void StartActivity(Type type)
        {
            StartActivity(new Intent(this, type));
        }

        public virtual void SendBroadcast(Intent intent)
        {
            Phone.Require().SendBroadcast(intent);
        }

        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            var phone = Phone.Require();
            lock (phone.Receivers)
                phone.Receivers.Add((receiver, filter, this));
            // This always returns null. Android returns the matching sticky broadcast, if there is
            // one.
            return null;
        }
    }

    public partial class ContextWrapper : Context
    {
        public ContextWrapper()
        {
        }

        public ContextWrapper(Context baseContext)
        {
            BaseContext = baseContext;
        }

        public Context BaseContext { get; private set; }
    }
}

namespace Android.Views
{
    public partial class ContextThemeWrapper : Android.Content.ContextWrapper
    {
        public ContextThemeWrapper()
        {
        }

        public ContextThemeWrapper(Android.Content.Context baseContext, int themeResId) : base(baseContext)
        {
        }
    }
}
