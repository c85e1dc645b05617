// Stand-in for Xamarin.Essentials' Connectivity: on line by default; the shell's `network on|off` switches it.
#pragma warning disable CA2255
using System;
using System.Runtime.CompilerServices;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Lacks Local and ConstrainedInternet, which Xamarin.Essentials defines as 2 and 3; only
    /// Internet or None is ever reported here.
    /// </summary>
    public enum NetworkAccess
    {
        Unknown = 0,
        None = 1,
        Internet = 4,
    }

    public partial class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access)
        {
            NetworkAccess = access;
        }

        public NetworkAccess NetworkAccess { get; }
    }

    public static partial class Connectivity
    {
        static volatile bool online = true;

        [ModuleInitializer]
        internal static void Register()
        {
            StandIn.Phone.RegisterCommand("network", Switch);
            StandIn.Phone.Resetting += () => online = true;
        }

        public static NetworkAccess NetworkAccess => online ? NetworkAccess.Internet : NetworkAccess.None;

        /// <summary>Raised on the main thread when the shell switches the network.</summary>
        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        static string Switch(string args)
        {
            string state = (args ?? "").Trim().ToLowerInvariant();
            if (state != "on" && state != "off")
                return "[network] usage: network on|off";
            bool wanted = state == "on";
            if (wanted != online)
            {
                online = wanted;
                var e = new ConnectivityChangedEventArgs(NetworkAccess);
                StandIn.Phone.Current?.Post(() => ConnectivityChanged?.Invoke(null, e));
            }
            return "[network] " + state;
        }
    }
}
