/*
 * Lookup row that adds a Collaborator Guid to the shared TableObject columns.
 */
using System;

namespace Warehouse.Library.Data.Tables
{
    public class Seazons : TableObject
    {
        public Guid Collaborator
        { get; set; }

        public Seazons() : base()
        {
            
        }
    }
}
