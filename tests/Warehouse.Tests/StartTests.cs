/*
 * Checks the first start of a Device and the camera-scanner path into packing. The start test
 * captures output written before the first screen and checks the drawer, the database file and the
 * default rows. The scan tests use a Device given no lookup rows.
 */
using System;
using System.IO;
using System.Linq;
using Warehouse.Fragments;
using Warehouse.Library.Data.Tables;
using Xunit;

namespace Warehouse.Tests
{
    /// <summary>Start-up and the scanner path.</summary>
    public class StartTests
    {
        [Fact]
        public void Start_ShowsVersionThenOpensPackingWithTheDrawerBuilt()
        {
            var echo = new StringWriter();
            // The StringWriter collects what is written during start-up, where the version label
            // appears; an empty row array seeds nothing.
            using (var device = new Device(echo, null, new object[0]))
            {
                Assert.Contains("textView_version: 1.0 - 1", echo.ToString());

                string screen = device.Phone.Screen();
                Assert.IsType<NewPacking>(device.Root.mCurrentFragment);
                Assert.Contains("0: Πακετάρισμα, enabled", screen);
                Assert.Contains("basics_code:", screen);
                Assert.Contains("9998: Συγχρονισμός", screen);
                Assert.True(File.Exists(device.DatabasePath));
                // The first start stores each lookup table's default row, the season's too.
                Assert.Equal(new[] { Guid.Empty }, device.Query(db => db.Table<Seazons>().Select(s => s.OID).ToArray()));
            }
        }

        [Fact]
        public void Scan_ReachesPackingAndFindsTheCarpet()
        {
            using (var device = new Device())
            {
                // The number 202400012345 is shown and spoken as 12345, its last five digits, and
                // the whole number becomes CurrentItem's OID.
                string output = device.Run("scan 202400012345");

                Assert.Contains("[tone] CdmaHighL", output);
                Assert.Contains("[speak] 12345", output);
                Assert.Equal("12345", device.Root.NewPacking.Code.Description.Text);
                Assert.Equal(202400012345, device.Root.NewPacking.CurrentItem.OID);
            }
        }

        [Fact]
        public void Scan_WithUnknownPartner_SaysSo()
        {
            using (var device = new Device())
            {
                // Only the leading 2099 differs from a season's 2024 digits, yet the spoken error
                // names the partner as not found, and no carpet is selected.
                string output = device.Run("scan 209900112345");

                Assert.Contains("[speak] Δεν βρέθηκε ο συνεργάτης !", output);
                Assert.Null(device.Root.NewPacking.CurrentItem);
            }
        }
    }
}
