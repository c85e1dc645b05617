// Stand-in for AndroidX's ContextCompat (AndroidX.Core): run-time permissions are denied until requested.
#pragma warning disable CA2255
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace AndroidX.Core.Content
{
    public static partial class ContextCompat
    {
        static readonly object gate = new object();
        static readonly HashSet<string> granted = new HashSet<string>();

        [ModuleInitializer]
        internal static void Register()
        {
            StandIn.Phone.Resetting += () => { lock (gate) granted.Clear(); };
        }

        /// <summary>
        /// Even normal permissions start denied here, though Android grants them at install.
        /// </summary>
        public static Android.Content.PM.Permission CheckSelfPermission(Android.Content.Context context, string permission)
        {
            lock (gate)
                return granted.Contains(permission) ? Android.Content.PM.Permission.Granted : Android.Content.PM.Permission.Denied;
        }

        internal static void Grant(string permission)
        {
            lock (gate)
                granted.Add(permission);
        }
    }
}
