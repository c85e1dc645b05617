/*
 * Drives a simulated Device with scripted commands and checks photo capture, Sunmi broadcast scans
 * and the pending screen. Each test opens its own Device, usually seeded with Rows.Lookups. It
 * sends command strings through Run and asserts on the returned screen text, on database rows read
 * back with Query, or on JPEG files under the device folder. The order of commands matters: the
 * photo test expects the first fab tap after a scan to leave no file and the next tap to store
 * one.
 */
using System.IO;
using System.Linq;
using Warehouse.Library.Data.Tables;
using Xunit;

namespace Warehouse.Tests
{
    /// <summary>Photos, the Sunmi scanner's broadcasts and the pending screen.</summary>
    public class PhotosAndSunmiTests
    {
        /// <summary>
        /// Matches file names by prefix, so a longer carpet number that starts with the same digits
        /// would also be counted. A missing folder gives an empty array, because Directory.GetFiles
        /// would throw.
        /// </summary>
        static string[] Pictures(Device device, long carpet)
        {
            string folder = Path.Combine(device.Folder, "DCIM", "Carpets");
            return Directory.Exists(folder) ? Directory.GetFiles(folder, carpet + "*.jpg") : new string[0];
        }

        [Fact]
        public void Photos_AreTakenNamedAfterTheCarpetAndPagedPerCarpet()
        {
            using (var device = new Device(null, Rows.Lookups))
            {
                // With no carpet scanned yet, the fab tap is expected only to speak a warning.
                Assert.Contains("[speak] Δεν έχετε επιλέξει είδος", device.Run("drawer 11", "tap fab"));

                // The scan and this first fab tap write nothing; only the following tap stores one
                // photo named after carpet 1, and the pager then shows one page.
                device.Run("scan " + Rows.Carpet(1), "tap fab");
                Assert.Empty(Pictures(device, Rows.Carpet(1)));
                string first = device.Run("tap fab");
                Assert.Single(Pictures(device, Rows.Carpet(1)));
                Assert.Contains("(page 0 of 1)", first);

                // Scanning another carpet must empty the pager, so photos are paged per carpet
                // rather than shared.
                string second = device.Run("tap basics_code", "scan " + Rows.Carpet(2));
                Assert.Contains("viewpager: (no pages)", second);
                Assert.Contains("(page 0 of 1)", device.Run("tap fab"));
                Assert.Single(Pictures(device, Rows.Carpet(2)));

                // A 13-digit carpet whose number starts with carpet 2's: each shows its own photo only.
                device.Run("tap basics_code", "scan F" + Rows.Carpet(2) + "0", "tap fab");
                Assert.Contains("(page 0 of 1)", device.Run("tap basics_code", "scan " + Rows.Carpet(2)));
            }
        }

        [Fact]
        public void Sunmi_ScansReachPackingInventoryAndCounting()
        {
            using (var device = new Device(null, Rows.Lookups))
            {
                // A broadcast of carpet 1 with an extra digit appended, 2024001000019, still
                // selects carpet 202400100001, and its item number 1 is spoken.
                Assert.Contains("[speak] 1", device.Run("sunmi " + Rows.Carpet(1) + "9"));
                Assert.Equal(Rows.Carpet(1), device.Root.NewPacking.CurrentItem.OID);

                // With frm_shelf focused, the shelf code A01 is scanned before the carpet, and the
                // carpet's stored row is expected to carry the Rows.Shelf id.
                device.Run("drawer 1", "tap frm_shelf", "sunmi A01", "sunmi " + Rows.Carpet(2));
                Assert.Equal(Rows.Shelf, device.Query(db => db.Find<ScannedCarpets>(Rows.Carpet(2)).Shelf));

                Assert.Contains("PiecesCount: 1", device.Run("drawer 2", "sunmi " + Rows.Carpet(3)));

                // Under drawer 3 a scan must produce no bracketed feedback line such as [speak] or
                // [tone].
                Assert.DoesNotContain(device.Run("drawer 3", "sunmi " + Rows.Carpet(4)).Split('\n'), l => l.StartsWith("["));
            }
        }

        [Fact]
        public void Sunmi_InvoiceAndShortItemNumbersReachTheDeliveryNote()
        {
            // DocuNumbers turns on document scans, and barcode 2 selects EAN-13, as the general
            // settings summary shows.
            string prefs = "<boolean name=\"DocuNumbers\" value=\"true\" /><string name=\"barcode\">2</string>";
            using (var device = new Device(prefs, Rows.Lookups))
            {
                // The nine-digit scan after the carpet is stored as that carpet's DocuIn.
                device.Run("drawer 2", "sunmi " + Rows.Carpet(1), "sunmi 123456789");
                Assert.Equal(123456789, device.Query(db => db.Find<ScannedCarpets>(Rows.Carpet(1)).DocuIn));

                // With EAN-13 as the item format, a 7-digit code is kept whole.
                device.Run("tap docuInView", "sunmi 1234567");
                Assert.Equal(1234567, device.Query(db => db.Find<ScannedCarpets>(Rows.Carpet(1)).DocuIn));
            }
        }

        [Fact]
        public void Sunmi_RejectsUnknownFormatsAndScansWithoutNetworkOnLine()
        {
            using (var device = new Device(null, Rows.Lookups))
            {
                // An 11-digit code matches no format, and a code with a letter fails the numeric
                // check; button positive dismisses each message before the next scan.
                Assert.Contains("[speak] Ο τύπος γραμμωτού κώδικα δεν αναγνωρίστηκε ! 12345678901", device.Run("sunmi 12345678901"));
                Assert.Contains("[speak] Ο κωδικός είδους πρέπει να είναι αριθμός ! 2024A0100001", device.Run("button positive", "sunmi 2024A0100001"));
                Assert.Contains("[speak] 1", device.Run("button positive", "network off", "sunmi " + Rows.Carpet(1)));
            }

            // A device built from Server.Prefs with no lookup rows must refuse the scan when the
            // network is off, leaving CurrentItem null, whereas the locally seeded device above
            // still found the carpet.
            Server.Reset();
            using (var device = new Device(Server.Prefs))
            {
                Assert.Contains("[speak] Δεν υπάρχει ενεργή σύνδεση δικτύου !", device.Run("network off", "sunmi " + Rows.Carpet(1)));
                Assert.Null(device.Root.NewPacking.CurrentItem);
            }
        }

        [Fact]
        public void Pending_ShowsItsLayout()
        {
            using (var device = new Device())
            {
                // Drawer entry 12 must open the Pending fragment, and its layout shows the Route
                // label.
                string screen = device.Run("drawer 12");
                Assert.IsType<Fragments.Pending>(device.Root.mCurrentFragment);
                Assert.Contains("Route: Δρομολόγιο", screen);
            }
        }
    }
}
