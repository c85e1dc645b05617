// Stand-in for Android's BluetoothSocket (Mono.Android): an RFCOMM link whose InputStream gives what the shell's `scan` types.
using System.Linq;

namespace Android.Bluetooth
{
    public partial class BluetoothSocket : Java.Lang.Object
    {
        readonly ScannerStream input = new ScannerStream();

        internal BluetoothSocket(BluetoothDevice device, Java.Util.UUID uuid)
        {
            RemoteDevice = device;
        }

        public BluetoothDevice RemoteDevice { get; }

        public bool IsConnected { get; private set; }

        /// <summary>Blocking: one Read returns what has arrived, at most the buffer; Close makes it throw Java.IO.IOException.</summary>
        public System.IO.Stream InputStream => input;

        internal ScannerStream Input => input;

        /// <summary>Connects when the device is still listed in bluetooth.txt.</summary>
        public void Connect()
        {
            if (input.IsClosed)
                throw new Java.IO.IOException("socket closed");
            if (!BluetoothAdapter.ReadPairedDevices().Any(d => d.Address == RemoteDevice.Address))
                throw new Java.IO.IOException("read failed, socket might closed or timeout, read ret: -1");
            IsConnected = true;
            ScannerLink.Add(this);
        }

        public void Close()
        {
            IsConnected = false;
            input.Close();
            ScannerLink.Remove(this);
        }
    }
}
