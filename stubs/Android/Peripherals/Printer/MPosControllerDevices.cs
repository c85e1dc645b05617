// Stand-in for the Bixolon SDK's device controller (Plugin.BxlMpXamarinSDK): opens a printer listed in printers.txt.
using System;
using System.Linq;
using System.Threading.Tasks;
using Plugin.BxlMpXamarinSDK.Abstractions;

namespace Plugin.BxlMpXamarinSDK
{
    public partial class MPosControllerDevices
    {
        int interfaceType;
        string address;

        /// <summary>The printer the service is open on, or null.</summary>
        internal MposConnectionInformation Opened { get; private set; }

        public int selectInterface(int interfaceType, string address)
        {
            this.interfaceType = interfaceType;
            this.address = address;
            return (int)MPosResult.Success;
        }

        public int selectCommandMode(int mode)
        {
            return (int)MPosResult.Success;
        }

        /// <summary>
        /// Opens the selected printer when printers.txt lists it; with no interface selected, the
        /// device's default: the first printer listed.
        /// </summary>
        public Task<int> openService(int timeout)
        {
            var printers = PrinterList.Read();
            MposConnectionInformation printer = address == null
                ? printers.FirstOrDefault()
                : printers.FirstOrDefault(p => (int)p.IntefaceType == interfaceType && string.Equals(p.Address, address, StringComparison.OrdinalIgnoreCase));
            if (printer == null)
            {
                StandIn.Phone.Current?.Log("[printer] cannot open " + (address ?? "the default printer") + ": not in printers.txt");
                return Task.FromResult((int)MPosResult.Fail);
            }
            Opened = printer;
            return Task.FromResult((int)MPosResult.Success);
        }

        public Task<int> closeService(int timeout)
        {
            if (Opened == null)
                return Task.FromResult((int)MPosResult.NotOpened);
            Opened = null;
            return Task.FromResult((int)MPosResult.Success);
        }
    }
}
