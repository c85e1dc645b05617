/*
 * Lookup row that adds a ServiceType value to the shared TableObject columns.
 */
namespace Warehouse.Library.Data.Tables
{
    public class Services : TableObject
    {
        public ServiceType ServiceType
        { get; set; }
        
        public Services() : base()
        {
            
        }
    }
}
