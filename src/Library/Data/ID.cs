using System;

namespace Warehouse.Library.Data
{
    /// <summary>
    /// Identity of a scanned item.
    /// </summary>
    public struct ID
    {
        /// <summary>
        /// Together with Collaborator and Code, this forms the identity of a scanned item.
        /// </summary>
        public Guid Seazon;
        public Guid Collaborator;
        public long Code;
    }
}
