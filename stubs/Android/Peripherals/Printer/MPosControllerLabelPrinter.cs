// Stand-in for the Bixolon SDK's label printer (Plugin.BxlMpXamarinSDK): draws into a label; printBuffer prints it
// to <device>/printed_labels.txt and as "[label]" lines.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Plugin.BxlMpXamarinSDK.Abstractions;

namespace Plugin.BxlMpXamarinSDK
{
    public partial class MPosControllerLabelPrinter : MPosControllerDevices
    {
        static readonly object fileGate = new object();

        readonly List<string> label = new List<string>();
        Encoding encoding;
        int density;
        int marginX, marginY;
        char orientation = 'T';

        static Task<int> Answer(MPosResult result) => Task.FromResult((int)result);

        /// <summary>Labels are always drawn into the buffer and printed by printBuffer, so the mode changes nothing here.</summary>
        public Task<int> setTransaction(int mode)
        {
            return Answer(Opened == null ? MPosResult.NotOpened : MPosResult.Success);
        }

        public Task<int> setCharacterset(int characterset)
        {
            return Answer(Opened == null ? MPosResult.NotOpened : MPosResult.Success);
        }

        /// <summary>Text is sent in this code page, so what it cannot hold prints as '?'.</summary>
        public int setTextEncoding(int codePage)
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            try
            {
                encoding = Encoding.GetEncoding(codePage);
                return (int)MPosResult.Success;
            }
            catch (Exception)
            {
                return (int)MPosResult.Fail;
            }
        }

        public Task<int> setDensity(int density)
        {
            if (Opened == null)
                return Answer(MPosResult.NotOpened);
            this.density = density;
            return Answer(MPosResult.Success);
        }

        public Task<int> setMargin(int horizontal, int vertical)
        {
            if (Opened == null)
                return Answer(MPosResult.NotOpened);
            marginX = horizontal;
            marginY = vertical;
            return Answer(MPosResult.Success);
        }

        public Task<int> setOrientation(char orientation)
        {
            if (Opened == null)
                return Answer(MPosResult.NotOpened);
            this.orientation = orientation;
            return Answer(MPosResult.Success);
        }

        public Task<int> drawTextDeviceFont(string data, int xPosition, int yPosition, char fontSelection, int fontWidth, int fontHeight,
            int rightSpace, int rotation, bool reverse, bool bold, bool rightToLeft, int alignment)
        {
            if (Opened == null)
                return Answer(MPosResult.NotOpened);
            string text = encoding == null ? data : encoding.GetString(encoding.GetBytes(data ?? ""));
            label.Add(string.Format("text {0},{1} font {2}: {3}", xPosition, yPosition, (int)fontSelection, text));
            return Answer(MPosResult.Success);
        }

        public Task<int> drawBlock(int startX, int startY, int endX, int endY, char option, int thickness)
        {
            if (Opened == null)
                return Answer(MPosResult.NotOpened);
            label.Add(string.Format("block {0},{1} {2},{3} {4} {5}", startX, startY, endX, endY, option, thickness));
            return Answer(MPosResult.Success);
        }

        /// <summary>
        /// Prints the label drawn so far: a header line "label on NAME (ADDRESS): copies N, density D,
        /// margin X,Y, orientation O", then its lines, then a blank line in printed_labels.txt.
        /// </summary>
        public Task<int> printBuffer(int copies)
        {
            if (Opened == null)
                return Answer(MPosResult.NotOpened);
            var lines = new List<string>
            {
                string.Format("label on {0} ({1}): copies {2}, density {3}, margin {4},{5}, orientation {6}",
                    Opened.Name, Opened.Address, copies, density, marginX, marginY, orientation)
            };
            lines.AddRange(label);
            label.Clear();
            lock (fileGate)
                File.AppendAllText(Path.Combine(StandIn.Phone.Current.DeviceFolder, "printed_labels.txt"), string.Join("\n", lines) + "\n\n");
            foreach (string line in lines)
                StandIn.Phone.Current.Log("[label] " + line);
            return Answer(MPosResult.Success);
        }
    }
}
