// Stand-in for the Bluetooth barcode scanner's side of the link (Mono.Android host): the shell's `scan CODE` and the idle check.
#pragma warning disable CA2255
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace Android.Bluetooth
{
    internal static class ScannerLink
    {
        static readonly object gate = new object();
        static readonly List<BluetoothSocket> connected = new List<BluetoothSocket>();

        [ModuleInitializer]
        internal static void Register()
        {
            StandIn.Phone.RegisterCommand("scan", Scan);
            StandIn.Phone.RegisterIdleCheck(IsIdle);
            StandIn.Phone.Resetting += Reset;
        }

        public static void Add(BluetoothSocket socket)
        {
            lock (gate)
                if (!connected.Contains(socket))
                    connected.Add(socket);
        }

        public static void Remove(BluetoothSocket socket)
        {
            lock (gate)
                connected.Remove(socket);
        }

        /// <summary>`scan CODE`: the scanner sends CODE and CR LF to every connected socket.</summary>
        static string Scan(string args)
        {
            string code = (args ?? "").Trim();
            if (code.Length == 0)
                return "[scan] usage: scan CODE";
            BluetoothSocket[] sockets;
            lock (gate)
                sockets = connected.ToArray();
            if (sockets.Length == 0)
                return "[scan] no scanner connected";
            byte[] bytes = Encoding.UTF8.GetBytes(code + "\r\n");
            foreach (BluetoothSocket socket in sockets)
                socket.Input.Feed(bytes);
            return "";
        }

        static bool IsIdle()
        {
            lock (gate)
                return connected.All(s => s.Input.IsIdle);
        }

        // A new boot: every socket is closed, so the readers blocked on them get Java.IO.IOException.
        static void Reset()
        {
            BluetoothSocket[] sockets;
            lock (gate)
                sockets = connected.ToArray();
            foreach (BluetoothSocket socket in sockets)
                socket.Close();
        }
    }
}
