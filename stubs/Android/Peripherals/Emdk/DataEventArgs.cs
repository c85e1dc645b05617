// Stand-in for Symbol EMDK's barcode scanner data event (Symbol.XamarinEMDK.Barcode.Scanner).
namespace Symbol.XamarinEMDK.Barcode.Scanner
{
    public partial class DataEventArgs : System.EventArgs
    {
    }
}
