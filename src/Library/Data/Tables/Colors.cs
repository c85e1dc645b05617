/*
 * Lookup row whose DESCRIPTION the document adapter shows for a carpet's Color.
 */
namespace Warehouse.Library.Data.Tables
{
    public class Colors : TableObject
    {
        public Colors() : base()
        {

        }
    }
}
