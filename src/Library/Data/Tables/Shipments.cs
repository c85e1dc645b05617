/*
 * Plain shipment record with a day, route text and item count, listed by ShipmentsAdapter.
 */
using System;

namespace Warehouse.Library.Data.Tables
{
    public class Shipments
    {
        public Guid OID
        { get; set; }

        public DateTime Day
        { get; set; }

        public String Route
        { get; set; }

        public Int32 Items
        { get; set; }
    }
}
