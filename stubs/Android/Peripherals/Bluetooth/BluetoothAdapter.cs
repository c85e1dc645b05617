// Stand-in for Android's BluetoothAdapter (Mono.Android): the paired devices are read from <device>/bluetooth.txt.
using System;
using System.Collections.Generic;
using System.IO;

namespace Android.Bluetooth
{
    public partial class BluetoothAdapter : Java.Lang.Object
    {
        static readonly BluetoothAdapter defaultAdapter = new BluetoothAdapter();

        public static BluetoothAdapter DefaultAdapter => defaultAdapter;

        /// <summary>The devices named in bluetooth.txt, one a line: NAME or NAME|ADDRESS (no file: none).</summary>
        public ICollection<BluetoothDevice> BondedDevices => ReadPairedDevices();

        internal static List<BluetoothDevice> ReadPairedDevices()
        {
            var devices = new List<BluetoothDevice>();
            string folder = StandIn.Phone.Current?.DeviceFolder;
            string file = folder == null ? null : Path.Combine(folder, "bluetooth.txt");
            if (file == null || !File.Exists(file))
                return devices;
            foreach (string raw in File.ReadAllLines(file))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                string[] parts = line.Split('|');
                string name = parts[0].Trim();
                string address = parts.Length > 1 && parts[1].Trim().Length > 0 ? parts[1].Trim() : AddressOf(name);
                devices.Add(new BluetoothDevice(name, address));
            }
            return devices;
        }

        // A device listed without an address gets a fixed one made from its name.
        static string AddressOf(string name)
        {
            byte[] hash = System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(name));
            return string.Join(":", Array.ConvertAll(hash[..6], b => b.ToString("X2")));
        }
    }
}
