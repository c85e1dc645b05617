using System;
using System.IO;
using StandIn;

namespace Warehouse.Example
{
    /// <summary>
    /// The host's part: boots the device stand-in with the app and hands it the console.
    /// The device folder is the first argument, or ./device.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            string folder = Path.GetFullPath(args.Length > 0 ? args[0] : "device");
            Directory.CreateDirectory(folder);

            using (Phone phone = Phone.Boot(folder, typeof(Warehouse.Root).Assembly, Console.Out))
                Shell.Run(phone, Console.In, Console.Out);
        }
    }
}
