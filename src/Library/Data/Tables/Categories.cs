/*
 * Lookup row that adds a CategoryType value to the TableObject columns.
 */
namespace Warehouse.Library.Data.Tables
{
    public class Categories : TableObject
    {
        public CategoryType CategoryType
        { get; set; }


        public Categories() : base()
        {

        }
    }
}
