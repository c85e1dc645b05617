// Stand-in for Android's BluetoothDevice (Mono.Android): a paired device from <device>/bluetooth.txt.
namespace Android.Bluetooth
{
    public partial class BluetoothDevice : Java.Lang.Object
    {
        internal BluetoothDevice(string name, string address)
        {
            Name = name;
            Address = address;
        }

        public string Name { get; }

        public string Address { get; }

        /// <summary>
        /// Ignores uuid, which Android resolves by SDP on connect.
        /// </summary>
        public BluetoothSocket CreateRfcommSocketToServiceRecord(Java.Util.UUID uuid)
        {
            return new BluetoothSocket(this, uuid);
        }

        public override string ToString() => Address;
    }
}
