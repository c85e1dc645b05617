/*
 * Exposes only Format, which always reads BarcodeFormat.Unknown, whatever event arguments
 * construct it.
 */
using Android.Graphics;
using Plugin.BxlMpXamarinSDK;

namespace Warehouse.Library.Bluetooth
{
    public class ScanResult
    {
        internal BarcodeFormat Format => BarcodeFormat.Unknown;

        public ScanResult(ReadThread.StreamReadEventArgs e)
        {

        }
    }
}
