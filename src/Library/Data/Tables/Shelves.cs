/*
 * Lookup row whose CODE the document adapter shows for a carpet's Shelf.
 */
namespace Warehouse.Library.Data.Tables
{
    public class Shelves : TableObject
    {
        public Shelves() : base()
        {

        }
    }
}
