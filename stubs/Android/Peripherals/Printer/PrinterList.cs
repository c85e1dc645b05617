// Stand-in for the printers the Bixolon SDK can reach: read from <device>/printers.txt (INTERFACETYPE|NAME|ADDRESS a line).
using System;
using System.Collections.Generic;
using System.IO;
using Plugin.BxlMpXamarinSDK.Abstractions;

namespace Plugin.BxlMpXamarinSDK
{
    internal static class PrinterList
    {
        /// <summary>INTERFACETYPE is the MPosInterfaceType number (1 Bluetooth, 2 TCP, 4 USB) or its name.</summary>
        public static List<MposConnectionInformation> Read()
        {
            var printers = new List<MposConnectionInformation>();
            string folder = StandIn.Phone.Current?.DeviceFolder;
            string file = folder == null ? null : Path.Combine(folder, "printers.txt");
            if (file == null || !File.Exists(file))
                return printers;
            foreach (string raw in File.ReadAllLines(file))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                string[] parts = line.Split('|');
                if (parts.Length < 3 || !Enum.TryParse(parts[0].Trim(), true, out MPosInterfaceType type))
                    continue;
                printers.Add(new MposConnectionInformation { IntefaceType = type, Name = parts[1].Trim(), Address = parts[2].Trim() });
            }
            return printers;
        }
    }
}
