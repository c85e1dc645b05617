// Stand-in for the Bixolon label printer SDK's shared types (Plugin.BxlMpXamarinSDK.Abstractions).
namespace Plugin.BxlMpXamarinSDK.Abstractions
{
    /// <summary>
    /// The numbers the app stores in its "PrinterInterfaceType" setting (1 Bluetooth, 2 TCP, 4 USB) and
    /// the first field of printers.txt.
    /// </summary>
    public enum MPosInterfaceType
    {
        Bluetooth = 1,
        EthernetBonjour = 2,
        Usb = 4,
    }

    public enum MPosDeviceType
    {
        LabelPrinter = 1,
    }

    public enum MPosResult
    {
        Success = 0,
        Fail = 1,
        NotOpened = 2,
    }

    public partial class MposConnectionInformation
    {
        public MPosInterfaceType IntefaceType { get; set; }

        public string Name { get; set; }

        public string Address { get; set; }
    }
}
