/*
 * Tests the rules under the local jobs by calling library helpers directly on a device seeded with
 * lookup rows: the stage columns and today's lists, splitting and building carpet codes,
 * classifying raw scanner data, converting dimensions to metres, skipping locked fields and the
 * intake order. Helper.dbHelper is the database helper the device set up, so calls on it read and
 * write the same local database the screens use.
 */
using System;
using System.Linq;
using Warehouse.Library;
using Warehouse.Library.Bluetooth;
using Warehouse.Library.Data;
using Warehouse.Library.Data.Tables;
using Xunit;

namespace Warehouse.Tests
{
    /// <summary>The rules the local scanning jobs rest on.</summary>
    public class LocalRulesTests
    {
        /// <summary>
        /// Names of ScannedCarpets date columns, passed both to reflection and to CheckedToday and
        /// CheckedPieces. A name that is not a property makes GetProperty return null and the
        /// SetValue call throw.
        /// </summary>
        static readonly string[] Stages = { "CheckIn", "Shaked", "Washed", "Spreaded", "RepairOut", "RepairIn", "CheckOut" };

        [Fact]
        public void TodaysStageLists_HoldTheCarpetsStampedInThatColumn()
        {
            using (var device = new Device(null, Rows.Lookups))
            {
                for (int i = 0; i < Stages.Length; i++)
                {
                    // Carpet i + 1 is stamped only in column i, so each stage list must hold
                    // exactly that one carpet. The true argument is what yields a carpet for a
                    // code not yet stored.
                    var carpet = Helper.dbHelper.FindCarpet(Rows.Carpet(i + 1), true);
                    typeof(ScannedCarpets).GetProperty(Stages[i]).SetValue(carpet, DateTime.Now);
                    Assert.True(Helper.dbHelper.InsertOrUpdateCarpet(carpet));
                }

                for (int i = 0; i < Stages.Length; i++)
                {
                    Assert.Equal(new[] { Rows.Carpet(i + 1) }, Helper.dbHelper.CheckedToday(Stages[i]).Select(c => c.OID));
                    Assert.Equal(1, Helper.dbHelper.CheckedPieces(Stages[i]));
                }
                // A name that is not a stage column gives an empty list.
                Assert.Empty(Helper.dbHelper.CheckedToday("Import"));
            }
        }

        [Fact]
        public void Codes_SplitIntoSeasonPartnerAndNumber_AndBuildBack()
        {
            using (var device = new Device(null, Rows.Lookups))
            {
                var parts = GeneralHelper.SplitCode(Rows.Carpet(42));
                Assert.True(parts.IsValid);
                Assert.Equal(Rows.Season, parts.Seazon);
                Assert.Equal(Rows.Partner, parts.Collaborator);
                Assert.Equal(42, parts.Code);

                // Both an ill-formed code and one with an unknown partner are invalid. The unknown
                // one still reports a collaborator, the all-nines Guid.
                Assert.False(GeneralHelper.SplitCode(20240010001).IsValid);
                var unknown = GeneralHelper.SplitCode(202499900001);
                Assert.False(unknown.IsValid);
                Assert.Equal(new Guid("99999999-9999-9999-9999-999999999999"), unknown.Collaborator);

                Assert.Equal(Rows.Carpet(7), GeneralHelper.BuildCode(Rows.Season, Rows.Partner, 7));
            }
        }

        [Fact]
        public void ScannerData_IsClassifiedByPrefixAndLength()
        {
            using (var device = new Device(null, Rows.Lookups))
            {
                // Loading carpet 1 first gives the screen a current season and partner for short
                // codes to use.
                device.Run("scan " + Rows.Carpet(1));
                var root = device.Root;

                // The leading F is stripped along with the line end, and the rest is classed as
                // EAN-13.
                var prefixed = new ReadThread.StreamReadEventArgs(root, "F5201234567890\r\n");
                Assert.Equal(BarcodeFormat.Ean13, prefixed.Format);
                Assert.Equal("5201234567890", prefixed.CleanData);

                // On the code field a short number is the item number of the current season and partner.
                device.Run("tap basics_code");
                var shortCode = new ReadThread.StreamReadEventArgs(root, "123\r\n");
                Assert.Equal(BarcodeFormat.Code39, shortCode.Format);
                Assert.Equal(Rows.Carpet(123).ToString(), shortCode.FullID);

                // Thirteen digits are classed as EAN-13, and this scan resolves to carpet 1's full
                // code.
                var longCode = new ReadThread.StreamReadEventArgs(root, "2024001000019\r\n");
                Assert.Equal(BarcodeFormat.Ean13, longCode.Format);
                Assert.Equal(Rows.Carpet(1).ToString(), longCode.FullID);

                // Eleven digits match neither a short code nor EAN-13, so the format is Unknown.
                Assert.Equal(BarcodeFormat.Unknown, new ReadThread.StreamReadEventArgs(root, "12345678901\r\n").Format);

                // Nine characters with letters are no short code: the code field asks for a number.
                Assert.Contains("[speak] Ο κωδικός είδους πρέπει να είναι αριθμός !", device.Run("scan AB1234567"));
            }
        }

        [Fact]
        public void Dimensions_AreShownInMetersWhateverTheInputUnit()
        {
            var cm = new ScannedCarpets { Length = 250, Width = 170, InputUnit = (short)DimensionIn.Centimeters };
            var mm = new ScannedCarpets { Length = 2500, Width = 1700, InputUnit = (short)DimensionIn.Milimeters };
            var m = new ScannedCarpets { Length = 2.5m, Width = 1.7m, InputUnit = (short)DimensionIn.Meters };

            foreach (var carpet in new[] { cm, mm, m })
            {
                // Each unit gives 2.50 m and 2.50 × 1.70 = 4.25 m². The expected strings are
                // formatted with the same culture, so the decimal separator matches.
                Assert.Equal((2.5m).ToString("0.00"), carpet.LengthToMeters);
                Assert.Equal((4.25m).ToString("0.00"), carpet.Quantity);
            }
            // Without InputUnit set, the same dimensions are not valid.
            Assert.False(new ScannedCarpets { Length = 250, Width = 170 }.isValid);
        }

        [Fact]
        public void NextField_SkipsFieldsTheSettingsLock()
        {
            using (var device = new Device("<boolean name=\"EnableColor\" value=\"false\" />", Rows.Lookups))
            {
                // Loads the carpet and category 101, so the field after category is the current
                // one.
                device.Run("scan " + Rows.Carpet(1), "scan 101");

                // Quality is off by default and colour is off here: size comes after category.
                Assert.Equal(ScanItemSource.Size, device.Root.NewPacking.CurrentFeature.Source);

                // After a shelf is scanned, the current field is the collaborator.
                device.Run("tap frm_shelf", "scan A01");
                Assert.Equal(ScanItemSource.Collaborator, device.Root.NewPacking.CurrentFeature.Source);
            }
        }

        [Fact]
        public void Intake_TakesTheCategoryThenTheDeliveryNote()
        {
            // Delivery-note numbers and a category on the timestamp are both switched on, so
            // intake asks for both after the carpet.
            string prefs = "<boolean name=\"DocuNumbers\" value=\"true\" /><boolean name=\"CategoryOnTimestamp\" value=\"true\" />";
            using (var device = new Device(prefs, Rows.Lookups))
            {
                device.Run("drawer 2", "scan " + Rows.Carpet(1));
                // AB is refused as not a number. Then category 101 and delivery note 55 are taken
                // in that order.
                Assert.Contains("[speak] Πρέπει να είναι αριθμός !", device.Run("scan AB"));
                device.Run("scan 101", "scan 55");

                var saved = device.Query(db => db.Find<ScannedCarpets>(Rows.Carpet(1)));
                Assert.Equal(Rows.Category, saved.Category);
                Assert.Equal(55, saved.DocuIn);
                Assert.Equal(DateTime.Today, saved.CheckIn.Date);
            }
        }

        [Fact]
        public void Intake_FindsACategoryScannedWithCode39Stars()
        {
            using (var device = new Device("<boolean name=\"CategoryOnTimestamp\" value=\"true\" />", Rows.Lookups))
            {
                // The sunmi input keeps the Code39 start and stop asterisks, and the category must
                // still be found.
                device.Run("drawer 2", "scan " + Rows.Carpet(1), "sunmi *101*");

                Assert.Equal(Rows.Category, device.Query(db => db.Find<ScannedCarpets>(Rows.Carpet(1))).Category);
            }
        }
    }
}
