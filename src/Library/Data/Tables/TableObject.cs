/*
 * Shared base for lookup rows: a Guid primary key OID plus CODE, DESCRIPTION and Sort, which every
 * lookup table here inherits.
 */
using System;

using SQLite;

namespace Warehouse.Library.Data.Tables
{
    public abstract class TableObject
    {
        [PrimaryKey]
        public Guid OID
        { get; set; }
        
        public String CODE
        { get; set; }

        public String DESCRIPTION
        { get; set; }

        public short Sort
        { get; set; }

        protected TableObject()
        {
            
        }
    }    
}
