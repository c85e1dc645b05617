using System;

using SQLite;

namespace Warehouse.Library.Data.Tables
{
    /// <summary>
    /// Audit header row; each Modifications row points back to one of these through its Audit
    /// value.
    /// </summary>
    internal class Audits
    {
        [PrimaryKey]
        [Indexed]
        public Int64 OID
        { get; set; }

        public Int32 Action
        { get; set; }

        public DateTime ActionDate
        { get; set; }

        public String User
        { get; set; }

        /// <summary>
        /// Table
        /// </summary>
        public String Table
        { get; set; }

        /// <summary>
        /// Related fild to the table
        /// </summary>
        public String G
        { get; set; }

        /// <summary>
        /// Related id to the table
        /// </summary>
        public Int64 I
        { get; set; }

        /// <summary>
        /// Machine that has been used
        /// </summary>
        public String Machine
        { get; set; }
    }

    /// <summary>
    /// One changed property inside an audit, keeping old and new values as text.
    /// </summary>
    internal class Modifications
    {
        [PrimaryKey]
        [Indexed]
        public Int64 OID
        { get; set; }

        /// <summary>
        /// Holds the OID of the Audits row this change belongs to.
        /// </summary>
        public Int64 Audit
        {get;set;}

        public Int32 Action
        { get; set; }

        public String PropertyName
        { get; set; }

        public String OldValue
        { get; set; }

        public String NewValue
        { get; set; }
    }
}
