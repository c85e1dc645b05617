/*
 * Internal lookup row with only the shared TableObject columns.
 */
namespace Warehouse.Library.Data.Tables
{
    internal class Warehouses : TableObject
    {
        public Warehouses() : base()
        {

        }
    }
}
