/*
 * Lookup row whose DESCRIPTION the document adapter shows for a carpet's Size.
 */
namespace Warehouse.Library.Data.Tables
{
    public class Sizes : TableObject
    {
        public Sizes() : base()
        {

        }
    }
}
