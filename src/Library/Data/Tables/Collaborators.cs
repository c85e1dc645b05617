/*
 * Lookup row using only the TableObject key, code, description and sort.
 */
namespace Warehouse.Library.Data.Tables
{
    public class Collaborators : TableObject
    {
        public Collaborators() : base()
        {

        }
    }
}
