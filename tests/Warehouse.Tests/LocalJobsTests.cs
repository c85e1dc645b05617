/*
 * Runs the scanning jobs that work only on the device's local SQLite database, with no server
 * preferences: packing, daily production, shelf inventory, stage counting and the stage list. Each
 * test builds a device seeded with the lookup rows, and With appends extra carpet rows to them.
 * Results are checked both in the screen dump and by querying the database directly through
 * Device.Query.
 */
using System;
using System.Linq;
using SQLite;
using Warehouse.Library.Data.Tables;
using Xunit;

namespace Warehouse.Tests
{
    /// <summary>The scanning jobs on the local database, run from the drawer.</summary>
    public class LocalJobsTests
    {
        static ScannedCarpets Carpet(int number, DateTime packed) =>
            new ScannedCarpets { OID = Rows.Carpet(number), Packed = packed, Placed = packed };

        static object[] With(params object[] more) => Rows.Lookups.Concat(more).ToArray();

        [Fact]
        public void Packing_SavesEveryFieldAndService()
        {
            using (var device = new Device(null, Rows.Lookups))
            {
                // Scans the carpet code, then category code 101, then sets length and width
                // through their dialogs and picks option 1 in each service list.
                device.Run("scan " + Rows.Carpet(1), "scan 101",
                    "longtap frm_length", "type 250", "button positive",
                    "longtap frm_width", "type 170", "button positive",
                    "longtap New_Packing_TopBorderTitle", "choose 1", "button positive",
                    "longtap New_Packing_ServiceTitle", "choose 1", "button positive");
                string screen = device.Run("longtap New_Packing_OtherServicesTitle", "choose 1", "button positive");

                // 4.25 is 250 by 170 read as centimetres: 2.50 m × 1.70 m.
                Assert.Contains("carpet_value: 4.25", screen);
                Assert.Contains("New_Packing_OtherServicesTitle: Αντισκωρικό", screen);
                // Reads the row back from the database to prove every dialog value was saved, not
                // only shown.
                var saved = device.Query(db => db.Find<ScannedCarpets>(Rows.Carpet(1)));
                Assert.Equal(Rows.Category, saved.Category);
                Assert.Equal(250m, saved.Length);
                Assert.Equal(170m, saved.Width);
                Assert.Equal(2, saved.InputUnit);
                Assert.Equal(Rows.Border, saved.TopBorderService);
                Assert.Equal(Rows.Basic, saved.MainService);
                Assert.Equal(Rows.Extra, saved.OtherServices);
                Assert.Equal(DateTime.Today, saved.Packed.Date);
            }
        }

        [Fact]
        public void Packing_RejectsUnknownCodesWrongFormatsAndLongDimensions()
        {
            using (var device = new Device(null, Rows.Lookups))
            {
                // A length scanned before any carpet is loaded has nothing to go into.
                Assert.Contains("[speak] Η εγγραφή δεν τροποποιήθηκε !", device.Run("tap frm_length", "scan 250"));
                // OK on the season list with no season checked keeps the season as it was.
                Assert.DoesNotContain("[error]", device.Run("longtap basics_seazon", "button positive"));
                // Loads carpet 1 so the rejections below are tried against a current carpet.
                device.Run("tap basics_code", "scan " + Rows.Carpet(1));

                Assert.Contains("[speak] Δεν βρέθηκε η κατηγορία", device.Run("scan 999"));
                Assert.Contains("[speak] Λανθασμένη μορφή barcode", device.Run("scan " + Rows.Carpet(2)));
                Assert.Contains("[speak] Λανθασμένη διάσταση", device.Run("longtap frm_length", "type 20000", "button positive"));
                Assert.Contains("[speak] Λανθασμένη διάσταση", device.Run("tap frm_length", "scan AB"));
                // None of the rejected inputs may write the carpet: the row is still absent after
                // all of them.
                Assert.Null(device.Query(db => db.Find<ScannedCarpets>(Rows.Carpet(1))));
            }
        }

        [Fact]
        public void DailyProduction_ListsTodaysPackedCarpets()
        {
            // Carpets 1 and 2 are packed now and carpet 3 yesterday, so only the first two belong
            // on today's production list.
            using (var device = new Device(null, With(Carpet(1, DateTime.Now), Carpet(2, DateTime.Now), Carpet(3, DateTime.Today.AddDays(-1)))))
            {
                string screen = device.Run("menu 9997");

                Assert.Contains("txt_title: " + Rows.Carpet(1), screen);
                Assert.Contains("txt_title: " + Rows.Carpet(2), screen);
                Assert.DoesNotContain(Rows.Carpet(3).ToString(), screen);
            }
        }

        [Fact]
        public void Inventory_PlacesScannedCarpetsOnTheChosenShelf()
        {
            using (var device = new Device(null, Rows.Lookups))
            {
                device.Run("drawer 1", "tap frm_shelf", "scan A01", "scan " + Rows.Carpet(1));
                string screen = device.Run("scan " + Rows.Carpet(2));

                Assert.Contains("carpet_value: 2", screen);
                // Both scanned carpets now carry the scanned shelf in the database.
                Assert.Equal(2, device.Query(db => db.Table<ScannedCarpets>().Where(c => c.Shelf == Rows.Shelf).Count()));

                // A long tap and confirm on the first row takes that carpet off the shelf.
                device.Run("longtap recyclerView1 0", "button positive");
                Assert.Equal(1, device.Query(db => db.Table<ScannedCarpets>().Where(c => c.Shelf == Rows.Shelf).Count()));

                // While another connection holds the database for writing, the carpet cannot be saved.
                using (var writer = new SQLiteConnection(device.DatabasePath))
                {
                    // BEGIN IMMEDIATE takes SQLite's write lock on this second connection, so the
                    // device cannot write while it is held and menu 9996 must clear the shelf with
                    // one error. After the rollback the same menu clears the remaining carpet.
                    writer.Execute("begin immediate");
                    Assert.Contains("[toast] Ο καθαρισμός της θέσης ολοκληρώθηκε με 1 σφάλματα.", device.Run("menu 9996"));
                    writer.Execute("rollback");
                }

                device.Run("menu 9996");
                Assert.Equal(0, device.Query(db => db.Table<ScannedCarpets>().Where(c => c.Shelf == Rows.Shelf).Count()));
            }
        }

        [Fact]
        public void Counting_StampsTheChosenStageAndListsItsOwnCarpets()
        {
            using (var device = new Device(null, Rows.Lookups))
            {
                // Stage choice 4 is RepairOut in the column order CheckIn, Shaked, Washed,
                // Spreaded, RepairOut, RepairIn, CheckOut, hence the RepairOut date checked below.
                device.Run("drawer 2", "longtap JobView", "choose 4");
                device.Run("scan " + Rows.Carpet(1));
                string sent = device.Run("tap basics_code", "scan " + Rows.Carpet(2));

                Assert.Contains("PiecesCount: 2", sent);
                var saved = device.Query(db => db.Find<ScannedCarpets>(Rows.Carpet(1)));
                Assert.Equal(DateTime.Today, saved.RepairOut.Date);

                // Choice 5, RepairIn, lists only carpets stamped in that column, so it is empty
                // and carpet 1 does not appear.
                string returned = device.Run("longtap JobView", "choose 5");
                Assert.Contains("PiecesCount: 0", returned);
                Assert.DoesNotContain(Rows.Carpet(1).ToString(), returned);
            }
        }

        [Fact]
        public void Stages_ListsTheSevenStagesAndRefreshes()
        {
            using (var device = new Device())
            {
                device.Run("drawer 8");
                // After a refresh, all seven stage titles must be listed.
                string screen = device.Run("pull refresh_layout");

                foreach (var stage in new[] { "Εισαγωγή", "Τίναγμα", "Πλύσιμο", "Απλωμα", "Προς επισκευή", "Από επισκευή", "Εξαγωγή" })
                    Assert.Contains("textViewTimeStampTitle: " + stage, screen);
            }
        }
    }
}
