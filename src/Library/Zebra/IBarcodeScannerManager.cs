/*
 * Contract for a disposable scanner that can be enabled or disabled and raises ScanReceived.
 */
using System;

using Symbol.XamarinEMDK.Barcode.Scanner;

namespace Warehouse.Library.Zebra
{
    public interface IBarcodeScannerManager : IDisposable
    {
        event EventHandler<DataEventArgs> ScanReceived;

        bool IsScannerEnabled { get; }

        void Enable ();
        void Disable ();
    }
}
