/*
 * Drives a simulated device through the screens that need the server: shipments and loading,
 * picking by day and route, carpet details and label printing. Online empties the server, seeds
 * the given carpets and only then builds the device from the server preferences, so every test
 * starts from known rows. Device.Run plays UI actions and returns a text dump of the screen for
 * the assertions. Loaded checks on the server what a scan wrote.
 */
using System;
using System.IO;
using Xunit;

namespace Warehouse.Tests
{
    /// <summary>
    /// The jobs only the server feeds: shipments, loading, carpet details, picking and labels.
    /// </summary>
    public class LoadingTests
    {
        /// <summary>
        /// Counts server rows for the carpet that are flagged Loaded and stamped CheckOut today or
        /// later, so 1 means it was dispatched today and 0 that it was not.
        /// </summary>
        static long Loaded(long oid) =>
            Convert.ToInt64(Server.Scalar("select count(*) from ScannedCarpets where OID = @p0 and Loaded and CheckOut >= current_date", oid));

        /// <summary>
        /// Reset runs first so no earlier test's rows survive, and the device is built only after
        /// the carpets exist.
        /// </summary>
        static Device Online(params long[] carpets)
        {
            Server.Reset();
            foreach (long carpet in carpets)
                Server.Carpet(carpet);
            return new Device(Server.Prefs);
        }

        [Fact]
        public void Shipments_ListTheServersShipmentsAndReturnTheChosenOne()
        {
            using (var device = Online(Rows.Carpet(1), Rows.Carpet(2), Rows.Carpet(3)))
            {
                Server.Shipment("Βόρεια", DateTime.Today, Rows.Carpet(1), Rows.Carpet(2));
                Server.Shipment("Νότια", DateTime.Today.AddDays(1), Rows.Carpet(3));

                string list = device.Run("drawer 9", "menu 9001", "pull refresher");
                Assert.Contains("txt_route: Νότια\n        txt_qua: 1", list);
                Assert.Contains("txt_route: Βόρεια\n        txt_qua: 2", list);
                Server.Shipment("Δυτικά", DateTime.Today);
                Assert.Contains("txt_route: Δυτικά\n        txt_qua: 0", device.Run("menu 9900"));

                string loading = device.Run("tap rvs 1");
                Assert.Contains("shipment_truck: Βόρεια", loading);
                Assert.Contains("shipment_countitems: 2", loading);
                Assert.Contains("textViewData: 2", loading);

                device.Run("tap shipment_day", "home");
                Assert.IsType<Fragments.Shipment>(device.Root.mCurrentFragment);
            }
        }

        [Fact]
        public void Loading_DispatchesScannedAndDeletedCarpetsAndRejectsOthers()
        {
            using (var device = Online(Rows.Carpet(1), Rows.Carpet(2), Rows.Carpet(3)))
            {
                Server.Shipment("Βόρεια", DateTime.Today, Rows.Carpet(1), Rows.Carpet(2), Rows.Carpet(3));
                device.Run("drawer 9", "tap shipment_day", "tap rvs 0");

                // A trailing digit makes a thirteen-character scan that must still resolve to
                // carpet 1: it sounds the high tone, drops the carpet from the list and marks it
                // loaded on the server. The newline in the assertion stops a longer value that
                // starts with 1 from matching.
                string scanned = device.Run("scan " + Rows.Carpet(1) + "9");
                Assert.Contains("[tone] CdmaHighL", scanned);
                Assert.DoesNotContain("textViewData: 1\n", scanned);
                Assert.Equal(1, Loaded(Rows.Carpet(1)));

                Assert.Contains("[speak] Ο κωδικός 100009 δεν υπάρχει", device.Run("scan " + Rows.Carpet(9)));
                Assert.Contains("[speak] Ο κωδικός AB12 δεν πληρεί τις προϋποθέσεις", device.Run("scan AB12"));

                // With carpet 1 gone, row 0 is carpet 2. Deleting it dispatches it like a scan,
                // while carpet 3 stays unloaded.
                device.Run("tap btnDelete 0");
                Assert.Equal(1, Loaded(Rows.Carpet(2)));
                Assert.Equal(0, Loaded(Rows.Carpet(3)));

                string refreshed = device.Run("pull shipment_refresher");
                Assert.Contains("textViewData: 3", refreshed);
                Assert.DoesNotContain("textViewData: 1\n", refreshed);
                Assert.Contains("shipment_countscanned: 2", refreshed);
            }
        }

        [Fact]
        public void Loading_ShortCodesAreThisYearsCarpets()
        {
            // Worked example: in 2024 this is 2024 × 100000000 + 12 = 202400000012. Scanning only
            // 12 must load it, so a short code expands to this year's carpet.
            long carpet = DateTime.Today.Year * 100000000L + 12;
            using (var device = Online(carpet))
            {
                Server.Shipment("Βόρεια", DateTime.Today, carpet);
                device.Run("drawer 9", "tap shipment_day", "tap rvs 0", "scan 12");
                Assert.Equal(1, Loaded(carpet));
            }
        }

        [Fact]
        public void CarpetDetails_ShowTheDatesAndTheShelvesOfThatDay()
        {
            using (var device = Online(Rows.Carpet(1), Rows.Carpet(2)))
            {
                Server.Scalar("update ScannedCarpets set DocuIn = 31 where OID = @p0", Rows.Carpet(1));
                Server.Shipment("Βόρεια", DateTime.Today, Rows.Carpet(1));
                device.Run("drawer 9", "tap shipment_day", "tap rvs 0", "longtap rvRouteCarpets 0", "choose 0");
                string details = device.Run("button positive");

                Assert.Contains("tvCode: " + Rows.Carpet(1), details);
                Assert.Contains("tvDocuInNum: 31", details);
                // The packed date is formatted with the current culture, so the expected text
                // follows the test machine's locale.
                Assert.Contains("tvPacked: " + DateTime.Today.ToString("dddd dd MMMM yyyy"), details);
                Assert.Contains("A01", details);
            }
        }

        [Fact]
        public void Picking_ChoosesDayAndRouteThenMarksScannedCarpetsLoaded()
        {
            using (var device = Online(Rows.Carpet(1), Rows.Carpet(2), Rows.Carpet(3)))
            {
                // Two routes leave tomorrow and one the day after, so day 0 offers Βόρεια and
                // Δυτικά and day 1 offers only Νότια.
                Server.Shipment("Βόρεια", DateTime.Today.AddDays(1), Rows.Carpet(1), Rows.Carpet(2));
                Server.Shipment("Δυτικά", DateTime.Today.AddDays(1), Rows.Carpet(3));
                Server.Shipment("Νότια", DateTime.Today.AddDays(2), Rows.Carpet(3));

                device.Run("drawer 10", "tap Day", "choose 0", "button positive");
                Assert.DoesNotContain("[error]", device.Run("tap Route", "button positive"));
                Assert.Contains("1: Δυτικά", device.Run("tap Route"));
                // Since Δυτικά is item 1, choice 0 is Βόρεια, whose list has carpet 2 but not
                // carpet 3.
                string route = device.Run("choose 0", "button positive");
                Assert.Contains("CarpetCode: " + Rows.Carpet(2), route);
                Assert.DoesNotContain("CarpetCode: " + Rows.Carpet(3), route);

                Assert.Contains("CheckImage: (image icos8_checkmark_16)", device.Run("scan " + Rows.Carpet(1)));
                Assert.Equal(1, Loaded(Rows.Carpet(1)));
                Assert.Contains("δεν είναι στην λίστα", device.Run("scan " + Rows.Carpet(3)));
                Assert.Contains("δεν πληρεί τις προϋποθέσεις", device.Run("button positive", "scan AB"));

                string nextDay = device.Run("button positive", "tap Day", "choose 1", "button positive");
                Assert.Contains("Route: Νότια", nextDay);
            }
        }

        [Fact]
        public void Picking_OffLineShowsItsPlainLayout()
        {
            // With no preferences there is no server, so picking shows no pull-to-refresh and a
            // scan sounds the error tone.
            using (var device = new Device())
            {
                Assert.DoesNotContain("swiperefresher", device.Run("drawer 10"));
                Assert.Contains("[tone] SupError", device.Run("scan " + Rows.Carpet(1)));
            }
        }

        [Fact]
        public void Labels_FindThePrinterThenPrintTheCarpetsLabel()
        {
            using (var device = Online(Rows.Carpet(1)))
            {
                // A carpet is scanned first so there is one to label. The first menu 10000 locates
                // the printer and the second prints.
                device.Run("scan " + Rows.Carpet(1));
                Assert.Contains("[speak] Επιτυχής εντοπισμός εκτυπωτή", device.Run("menu 10000"));

                string printed = device.Run("menu 10000");
                Assert.Contains("[label] text 20,110 font 4: " + Rows.Carpet(1), printed);
                Assert.Contains("[label] block", printed);
                string file = File.ReadAllText(Path.Combine(device.Folder, "printed_labels.txt"));
                // The label file records the area: 2.50 × 1.70 = 4.25 square metres.
                Assert.Contains("2.50 x 1.70 = 4.25 m2", file);
                Assert.DoesNotContain(":20:", file);
            }
        }
    }
}
