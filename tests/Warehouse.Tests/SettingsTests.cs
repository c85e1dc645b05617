/*
 * Exercises the settings screens through Device.Run. Each test opens drawer entry 6 or 4, taps
 * preferences by key and picks list entries with choose. It then checks both the static
 * Library.Settings values and the summary text on screen. Sub-pages are opened from the root page
 * and left with home, which must restore the Settings fragment and the drawer indicator. Some
 * flags set here are checked where other screens read them, such as scan feedback and the packing
 * field order.
 */
using System.IO;
using System.Linq;
using Warehouse.Fragments;
using Warehouse.Library.Data.Tables;
using Xunit;
using Settings = Warehouse.Library.Settings;

namespace Warehouse.Tests
{
    /// <summary>The settings screens, opened from the drawer.</summary>
    public class SettingsTests
    {
        [Fact]
        public void RootSettings_ShowsVersionChoosesScannerSearchesPrintersAndOpensSubPages()
        {
            // The device starts with CS4070 stored as the scanner; choosing entry 0 must replace
            // it with BS80+5653, both in Settings and in the summary.
            using (var device = new Device("<string name=\"BarCodeDevice\">CS4070</string>"))
            {
                Assert.Contains("Version: Έκδοση, 1.0 (1)", device.Run("drawer 6"));

                string scanner = device.Run("pref BarCodeDevice", "choose 0");
                Assert.Equal("BS80+5653", Settings.BarCodeDevice);
                Assert.Contains("BarCodeDevice: Σαρωτής, BS80+5653, BS80+5653", scanner);

                // Entry 0 of the printer list is a Bluetooth address, which is then chosen.
                Assert.Contains("0: 74:F0:7D:E0:00:01", device.Run("pref PrinterName"));
                device.Run("choose 0");

                // Each sub-page must disable the drawer indicator while it is open. Home must
                // return to the root Settings fragment with the indicator enabled again.
                foreach (var page in new[] { "general", "peripherals", "tts", "fields", "dbtools" })
                {
                    device.Run("pref button_document_setting_key_" + page);
                    Assert.False(device.Root.mDrawerToggle.DrawerIndicatorEnabled);
                    device.Run("home");
                    Assert.IsType<Fragments.Settings>(device.Root.mCurrentFragment);
                    Assert.True(device.Root.mDrawerToggle.DrawerIndicatorEnabled);
                }
            }
        }

        [Fact]
        public void General_CopiesEachChoiceIntoSettingsWithItsSummary()
        {
            using (var device = new Device())
            {
                device.Run("drawer 6", "pref button_document_setting_key_general");
                // The chosen index is not always the stored value: fontsize entry 2 gives 25f,
                // while DimensionIn entry 0 stores UnitType 1.
                device.Run("pref fontsize", "choose 2");
                device.Run("pref barcode", "choose 2");
                device.Run("pref shipment", "choose 1");
                string screen = device.Run("pref DimensionIn", "choose 0");

                Assert.Equal(25f, Settings.fontsize);
                Assert.Equal(2, Settings.barcode);
                Assert.Equal(1, Settings.shipment);
                Assert.Equal(1, Settings.UnitType);
                Assert.Contains("barcode: Τύπος γραμμωτού κώδικα, EAN-13, 2", screen);
                Assert.Contains("shipment: Σειρά φόρτωσης, Ανά ράφι, 1", screen);
                Assert.Contains("DimensionIn: Μονάδα διαστάσεων, Μέτρα, 1", screen);
            }
        }

        [Fact]
        public void Peripherals_ListsPairedDevicesAndCopiesThePrinterChoice()
        {
            using (var device = new Device())
            {
                device.Run("drawer 6", "pref button_document_setting_key_peripherals");
                // The paired scanner is listed as entry 0; button negative closes the list without
                // choosing.
                Assert.Contains("0: BS80+5653", device.Run("pref BarCodeDevice"));
                device.Run("button negative");

                // No network printer is listed: the search keeps the list as it was.
                Assert.DoesNotContain("74:F0:7D:E0:00:01", device.Run("pref PrinterInterfaceType", "choose 1", "pref PrinterName"));
                device.Run("button negative");
                // Interface entry 1 stores 2, and entry 0 below stores 1. Only under type 1 does
                // the printer list offer the Bluetooth address.
                Assert.Equal(2, Settings.PrinterInterfaceType);

                string screen = device.Run("pref PrinterInterfaceType", "choose 0", "pref PrinterName", "choose 0");
                Assert.Equal(1, Settings.PrinterInterfaceType);
                Assert.Equal("74:F0:7D:E0:00:01", Settings.PrinterName);
                Assert.Contains("PrinterInterfaceType: Σύνδεση εκτυπωτή, Bluetooth, 1", screen);
            }
        }

        [Fact]
        public void SpeechAndFieldFlags_ActWhereTheyAreRead()
        {
            using (var device = new Device(null, Rows.Lookups))
            {
                // Toggling tts_ScannerData and EnableCategory and then scanning from drawer 0 must
                // give a tone without speech. With categories off, the first feature to fill comes
                // from Color.
                device.Run("drawer 6", "pref button_document_setting_key_tts", "pref tts_ScannerData", "home");
                device.Run("pref button_document_setting_key_fields", "pref EnableCategory", "home", "drawer 0");

                string output = device.Run("scan " + Rows.Carpet(1));
                Assert.Contains("[tone] CdmaHighL", output);
                Assert.DoesNotContain("[speak]", output);
                Assert.False(Settings.EnableCategory);
                Assert.Equal(Library.ScanItemSource.Color, device.Root.NewPacking.CurrentFeature.Source);
            }
        }

        [Fact]
        public void DatabaseTools_CleanKeepsTheDefaultRowsAndUploadMailsTheFile()
        {
            using (var device = new Device(null, Rows.Lookups))
            {
                device.Run("drawer 6", "pref button_document_setting_key_dbtools");
                // UploadDatabase must produce an email and copy the database as Warehoust.db into
                // outbox/1 under the device folder.
                Assert.Contains("[email] Hello", device.Run("pref UploadDatabase"));
                Assert.True(File.Exists(Path.Combine(device.Folder, "outbox", "1", "Warehoust.db")));

                // Confirming CleanDatabase with button positive must remove the seeded rows, so
                // Collaborators and Shelves each keep only the row whose OID is Guid.Empty.
                Assert.Contains("[toast] Επιτυχής καθαρισμός βάσης δεδομένων", device.Run("pref CleanDatabase", "button positive"));
                Assert.Equal(new[] { System.Guid.Empty }, device.Query(db => db.Table<Collaborators>().Select(c => c.OID).ToArray()));
                Assert.Equal(new[] { System.Guid.Empty }, device.Query(db => db.Table<Shelves>().Select(c => c.OID).ToArray()));
            }
        }

        [Fact]
        public void Connection_ConnectsLocallyOrShowsTheServersError()
        {
            using (var device = new Device())
            {
                device.Run("drawer 4");
                // Connecting locally lands on NewPacking with drawer entry 1 enabled.
                string connected = device.Run("menu 100");
                Assert.IsType<NewPacking>(device.Root.mCurrentFragment);
                Assert.Contains("1: Απογραφή, enabled", connected);

                device.Run("drawer 4", "pref WorkOnLine", "pref Server", "type 127.0.0.1,1", "button positive");
                Assert.IsType<Library.Data.SqlServerHelper>(Library.Helper.dbHelper);
                string failed = device.Run("menu 100");
                Assert.Contains("Connection refused", failed);
                Assert.Contains("1: Απογραφή, disabled", failed);
            }
        }
    }
}
