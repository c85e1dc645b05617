/*
 * SQLite row for one scanned carpet, keyed by its Int64 OID. It holds Guids matched against lookup
 * rows, raw dimensions in the unit InputUnit names, and timestamps for each handling step. The
 * constructor sets most timestamps to a fixed placeholder. LengthToMeters and WidthToMeters turn
 * the raw dimensions into two-decimal meter strings, and Quantity multiplies those strings back
 * into an area. isValid requires a category and a positive area.
 */
using System;

using SQLite;

namespace Warehouse.Library.Data.Tables
{
    public class ScannedCarpets
    {
        public ScannedCarpets()
        {
            // These steps start at a fixed placeholder date. RepairOut and RepairIn are not set
            // here and keep DateTime.MinValue.
            Packed = new DateTime(1900, 1, 1);
            Placed = new DateTime(1900, 1, 1);
            CheckIn = new DateTime(1900, 1, 1);
            CheckOut = new DateTime(1900, 1, 1);
            Shaked = new DateTime(1900, 1, 1);
            Washed = new DateTime(1900, 1, 1);
            Spreaded = new DateTime(1900, 1, 1);
            Created = new DateTime(1900, 1, 1);
            Updated = new DateTime(1900, 1, 1);
        }

        /// <summary>
        /// Primary key, so a second row with the same OID cannot sit beside the first in the table.
        /// </summary>
        [PrimaryKey]
        [Indexed]
        public Int64 OID
        { get; set; }

        public Guid Category
        { get; set; }

        public Guid Quality
        { get; set; }

        public Guid Color
        { get; set; }

        public Guid Size
        { get; set; }

        public Decimal Length
        { get; set; }

        public Decimal Width
        { get; set; }

        public Guid Shelf
        { get; set; }

        public Boolean Finalized
        { get; set; }

        public String Remark1
        { get; set; }

        public String Remark2
        { get; set; }

        public short InputMethod
        { get; set; }

        /// <summary>
        /// Cast to DimensionIn by the meter conversions below. Any value other than Meters,
        /// Centimeters or Milimeters is read as meters.
        /// </summary>
        public short InputUnit
        { get; set; }

        public Guid TopBorderService
        { get; set; }

        public Guid BottomBorderService
        { get; set; }

        public Guid LeftBorderService
        { get; set; }

        public Guid RightBorderService
        { get; set; }

        public Guid MainService
        { get; set; }

        public Guid OtherServices
        { get; set; }

        public DateTime Packed
        { get; set; }

        public DateTime Placed
        { get; set; }

        public DateTime CheckIn
        { get; set; }

        public DateTime CheckOut
        { get; set; }

        public DateTime RepairOut
        { get; set; }

        public DateTime RepairIn
        { get; set; }

        public DateTime Shaked
        { get; set; }

        public DateTime Washed
        { get; set; }

        public DateTime Spreaded
        { get; set; }

        public Boolean Loaded
        { get; set; }

        public Int32 DocuIn
        { get; set; }

        public DateTime Created
        { get; set; }

        public DateTime Updated
        { get; set; }

        public String LengthToMeters
        {
            get
            {
                String result = "";
                
                // Example: Length 250 with Centimeters gives 2.50, and 1234 with Milimeters gives
                // 1.234, which is rounded to 1.23. The decimal separator comes from the current
                // culture.
                switch ( (DimensionIn) InputUnit)
                {
                    case DimensionIn.Meters:
                        result = Length.ToString("0.00");
                        break;
                    case DimensionIn.Centimeters:
                        result = (Length / 100).ToString("0.00");
                        break;
                    case DimensionIn.Milimeters:
                        result = (Length / 1000).ToString("0.00");
                        break;
                    default:
                        result = Length.ToString("0.00");
                        break;
                }
                
                return result;
            }
        }

        public String WidthToMeters
        {
            get
            {
                String result = "";
                
                switch ( (DimensionIn) InputUnit)
                {
                    case DimensionIn.Meters:
                        result = Width.ToString("0.00");
                        break;
                    case DimensionIn.Centimeters:
                        result = (Width / 100).ToString("0.00");
                        break;
                    case DimensionIn.Milimeters:
                        result = (Width / 1000).ToString("0.00");
                        break;
                    default:
                        result = Width.ToString("0.00");
                        break;
                }
                
                return result;
            }
        }

        public String Quantity
        {
            get
            {
                // Parses the rounded meter strings back using the current culture, so the area is
                // computed from two-decimal values. For example, 2.50 by 1.80 gives 4.50, while
                // 1.234 by 1.00 becomes 1.23 before multiplying.
                return (Convert.ToDecimal (LengthToMeters) * Convert.ToDecimal (WidthToMeters)).ToString("0.00");
               
            }
        }

        public Boolean isValid
        {
            get
            {
                // Both conditions must hold: an empty Category Guid, or a zero in either
                // dimension, makes the row invalid.
                return Category != Guid.Empty && ( Length * Width ) > 0;
            }
        }

        public GeneralHelper.CodeParts Parts
        {
            get
            {
                // Computed from OID on every read, with GeneralHelper.SplitCode doing the split.
                return GeneralHelper.SplitCode(OID);
            }
        }
    }
}
