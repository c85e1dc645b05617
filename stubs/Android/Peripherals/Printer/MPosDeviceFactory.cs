// Stand-in for the Bixolon SDK's device factory (Plugin.BxlMpXamarinSDK).
using Plugin.BxlMpXamarinSDK.Abstractions;

namespace Plugin.BxlMpXamarinSDK
{
    public partial class MPosDeviceFactory
    {
        public static MPosDeviceFactory Current { get; } = new MPosDeviceFactory();

        public MPosControllerDevices createDevice(MPosDeviceType type)
        {
            return type == MPosDeviceType.LabelPrinter ? new MPosControllerLabelPrinter() : null;
        }
    }
}
