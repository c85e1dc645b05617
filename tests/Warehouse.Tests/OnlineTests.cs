/*
 * Runs the device against the PostgreSQL database reached through the SQL Server client
 * replacement. It checks that screens and the server helper read and write server rows, that a
 * refused login is shown, and that the local tables are filled from the server. Server.Prefs point
 * the device at the server. The tests that turn every true in them to false keep the server
 * address and check the local tables against it.
 */
using System;
using System.IO;
using System.Linq;
using Warehouse.Library;
using Warehouse.Library.Data;
using Warehouse.Library.Data.Tables;
using Xunit;

namespace Warehouse.Tests
{
    /// <summary>
    /// Working on line against the SQL Server replacement, and the synchronisation of the local
    /// database.
    /// </summary>
    public class OnlineTests
    {
        /// <summary>
        /// The condition is pasted after the OID filter, and the count tells whether the carpet's
        /// server row meets it: 1 yes, 0 no.
        /// </summary>
        static long ServerCarpetValue(string column, long oid) =>
            Convert.ToInt64(Server.Scalar("select count(*) from ScannedCarpets where OID = @p0 and " + column, oid));

        [Fact]
        public void OnLine_ScanningScreensReadAndWriteTheServersCarpets()
        {
            Server.Reset();
            using (var device = new Device(Server.Prefs))
            {
                Assert.IsType<SqlServerHelper>(Helper.dbHelper);
                // Packing, shelf inventory and drawer 2 counting below each write their result to
                // the server row.
                device.Run("scan " + Rows.Carpet(1), "scan 101");
                Assert.Equal(1, ServerCarpetValue("Category = '" + Rows.Category + "'", Rows.Carpet(1)));

                device.Run("drawer 1", "tap frm_shelf", "scan A01", "scan " + Rows.Carpet(2));
                Assert.Equal(1, ServerCarpetValue("Shelf = '" + Rows.Shelf + "'", Rows.Carpet(2)));

                string counted = device.Run("drawer 2", "scan " + Rows.Carpet(3));
                Assert.Equal(1, ServerCarpetValue("CheckIn >= current_date", Rows.Carpet(3)));
                Assert.Contains("PiecesCount: 1", counted);
            }
        }

        [Fact]
        public void OnLine_WrongPasswordShowsTheServersRefusal()
        {
            // The password appears twice in the preferences and both copies are replaced, so the
            // login is refused and the device opens on the database settings screen.
            using (var device = new Device(Server.Prefs.Replace(">warehouse</string></map>", ">wrong</string></map>").Replace("<string name=\"Password\">warehouse", "<string name=\"Password\">wrong")))
            {
                Assert.IsType<Fragments.dbSettings>(device.Root.mCurrentFragment);
                string screen = device.Run("menu 100");
                // The server's own refusal text reaches the screen, and the packing job is shown
                // disabled.
                Assert.Contains("password authentication failed", screen);
                Assert.Contains("0: Πακετάρισμα, disabled", screen);
            }
        }

        [Fact]
        public void Synchronisation_FromPackingAsksForTheServerThenCopiesItsRows()
        {
            Server.Reset();
            using (var device = new Device(Server.Prefs.Replace("\"true\"", "\"false\"")))
            {
                Assert.Contains("Server: Διακομιστής, -, 127.0.0.1", device.Run("menu 9998"));
                Assert.Contains("textViewRowName: Κατηγορίες", device.Run("menu 100"));

                // The pull copies the server's lookup rows into the local database: two categories
                // and two shelves, including the seeded category.
                string pulled = device.Run("pull Refresher");
                Assert.Contains("tv_item_risk_icon: 2", pulled);
                Assert.Equal(2, device.Query(db => db.Table<Categories>().Count()));
                Assert.Equal(2, device.Query(db => db.Table<Shelves>().Count()));
                Assert.NotNull(device.Query(db => db.Find<Categories>(Rows.Category)));
            }
        }

        [Fact]
        public void Tables_ShowLocalCountsAndWhetherTheServerHasMore()
        {
            Server.Reset();
            using (var device = new Device(Server.Prefs.Replace("\"true\"", "\"false\"")))
            {
                string screen = device.Run("drawer 5");
                // A table whose local count is below the server's gets the warning icon. Sizes,
                // with equal counts, gets the checkmark.
                Assert.Contains("textViewRowCount: 1\n        imageView1: (image icos8_warning_16)", screen);
                Assert.Contains("textViewRowName: Μεγέθη\n        textViewRowCount: 1\n        imageView1: (image icos8_checkmark_16)", screen);
            }
        }

        [Fact]
        public void Tables_RefreshReloadsTheLocalQualities()
        {
            using (var device = new Device(null, Rows.Lookups))
            {
                var local = (SqlliteHelper)Helper.dbHelper;
                Assert.Equal(new[] { "000" }, local.Qualities.Select(q => q.CODE));
                // Qualities is a cached list: a row inserted straight into the database appears
                // only after RefreshTable reloads it.
                device.Query(db => db.Insert(new Qualities { OID = Guid.NewGuid(), CODE = "401", DESCRIPTION = "Μετάξι", Sort = 1 }));

                local.RefreshTable("Qualities");
                Assert.Equal(new[] { "000", "401" }, local.Qualities.Select(q => q.CODE));
            }
        }

        [Fact]
        public void ServerHelper_LooksUpAndSavesCarpetsAndLookups()
        {
            Server.Reset();
            using (var device = new Device(Server.Prefs))
            {
                var server = Helper.dbHelper;
                // Category code 101 resolves to the seeded category, and an unknown colour code
                // gives null.
                Assert.Equal(Rows.Category, server.FindObject(ScanItemSource.Category, "101").OID);
                Assert.Equal("Ράφι Α01", server.FindObjectDescription(ScanItemSource.Shelf, Rows.Shelf));
                Assert.Null(server.FindObject(ScanItemSource.Color, "999"));
                // The first category is an empty-Guid entry ahead of the real rows.
                Assert.Equal(Guid.Empty, server.Categories[0].OID);

                // Without the create flag a missing carpet is null. With it a new carpet comes
                // back, and saving it twice inserts and then updates the same row.
                Assert.Null(server.FindCarpet(Rows.Carpet(9)));
                var carpet = server.FindCarpet(Rows.Carpet(9), true);
                carpet.Shelf = Rows.Shelf;
                carpet.Packed = carpet.Washed = DateTime.Now;
                carpet.DocuIn = 77;
                Assert.True(server.InsertOrUpdateCarpet(carpet));
                carpet.Length = 120;
                Assert.True(server.InsertOrUpdateCarpet(carpet));

                Assert.Equal(120m, server.FindCarpet(Rows.Carpet(9)).Length);
                // Packed and Washed set to now put the carpet on today's lists and in the Washed
                // count, but not on the Shaked list.
                Assert.Equal(1, server.ShelfPieces(Rows.Shelf));
                Assert.Equal(Rows.Carpet(9), server.ItemsOnShelf(Rows.Shelf).Single().OID);
                Assert.Equal(Rows.Carpet(9), server.PackedToday().Single().OID);
                Assert.Equal(Rows.Carpet(9), server.DocumentCarpets(77).Single().OID);
                Assert.Equal(1, server.CheckedPieces("Washed"));
                Assert.Empty(server.CheckedToday("Shaked"));

                var id = server.GetIdFromResult(new Result(Rows.Carpet(9).ToString(), BarcodeFormat.Ean13));
                Assert.Equal(Rows.Partner, id.Collaborator);
                Assert.Equal(9, id.Code);
            }
        }

        [Fact]
        public void ServerHelper_DispatchesLabelsAndChecksTheParentRecord()
        {
            Server.Reset();
            Server.Carpet(Rows.Carpet(1));
            Server.Carpet(Rows.Carpet(2));
            using (var device = new Device(Server.Prefs))
            {
                var server = Helper.dbHelper;
                // ExportNow dispatches a seeded carpet and returns false for carpet 8, which was
                // never seeded.
                Assert.True(server.ExportNow(Rows.Carpet(1), Rows.Shelf));
                Assert.False(server.ExportNow(Rows.Carpet(8), Rows.Shelf));
                Assert.Equal(1, ServerCarpetValue("Loaded and CheckOut >= current_date", Rows.Carpet(1)));

                Assert.Equal(new[] { "A01" }, server.PackedDayRelatedShelves(DateTime.Today).Distinct());

                // Carpet 2 lacks parent data until a customer and an order item with the carpet's
                // OID exist on the server.
                Assert.True(server.ParentDataMissing(Rows.Carpet(2)));
                Guid customer = Guid.NewGuid();
                Server.Scalar("insert into Customers (OID, CODE, DESCRIPTION) values (@p0, 'C1', 'Παπαδόπουλος')", customer);
                Server.Scalar("insert into OrderItems (OID, Customer, Category, Length, Width) values (@p0, @p1, @p2, 2.5, 1.7)", Rows.Carpet(2), customer, Rows.Category);
                Assert.False(server.ParentDataMissing(Rows.Carpet(2)));

                // The single label carries fields prefixed 1: with the customer's name and the
                // carpet code.
                string label = server.Label(Rows.Carpet(2)).Single();
                Assert.Contains(";1:Παπαδόπουλος:", label);
                Assert.Contains(";1:" + Rows.Carpet(2) + ":", label);
            }
        }
    }
}
