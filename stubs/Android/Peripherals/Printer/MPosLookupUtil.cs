// Stand-in for the Bixolon SDK's device lookup (Plugin.BxlMpXamarinSDK): finds the printers of printers.txt by interface.
#pragma warning disable CA2255
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Plugin.BxlMpXamarinSDK.Abstractions;

namespace Plugin.BxlMpXamarinSDK
{
    public partial class MPosLookupUtil
    {
        static MPosLookupUtil current = new MPosLookupUtil();

        readonly Dictionary<int, List<MposConnectionInformation>> found = new Dictionary<int, List<MposConnectionInformation>>();

        [ModuleInitializer]
        internal static void Register()
        {
            StandIn.Phone.Resetting += () => current = new MPosLookupUtil();
        }

        public static MPosLookupUtil Current => current;

        /// <summary>Searches the interface (at once, whatever the timeout); the answer is Success even when none is found.</summary>
        public Task<int> refreshDeivcesList(int interfaceType, int timeout)
        {
            var printers = PrinterList.Read().Where(p => (int)p.IntefaceType == interfaceType).ToList();
            lock (found)
                found[interfaceType] = printers;
            return Task.FromResult((int)MPosResult.Success);
        }

        /// <summary>The printers found by the last search of that interface.</summary>
        public ObservableCollection<MposConnectionInformation> getDeviceList(int interfaceType)
        {
            lock (found)
                return new ObservableCollection<MposConnectionInformation>(found.TryGetValue(interfaceType, out var list) ? list : new List<MposConnectionInformation>());
        }
    }
}
