/*
 * Lookup row with only the shared TableObject columns and no extra fields.
 */
namespace Warehouse.Library.Data.Tables
{
    public class Qualities : TableObject
    {
        public Qualities() : base()
        {

        }
    }
}
