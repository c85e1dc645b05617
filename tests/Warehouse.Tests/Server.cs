using System;
using System.Data.SqlClient;

namespace Warehouse.Tests
{
    /// <summary>
    /// The SQL Server replacement that the README's test command starts, and the settings that point
    /// the app at it.
    /// </summary>
    static class Server
    {
        public const string Prefs =
            "<boolean name=\"WorkOnLine\" value=\"true\" /><string name=\"Server\">127.0.0.1</string>" +
            "<string name=\"Database\">warehouse</string><string name=\"User\">warehouse</string>" +
            "<string name=\"Password\">warehouse</string>";

        const string Connection = "Data Source=127.0.0.1;Initial Catalog=warehouse;User ID=warehouse;Password=warehouse";

        public static object Scalar(string sql, params object[] values)
        {
            using (var con = new SqlConnection(Connection))
            {
                con.Open();
                var cmd = new SqlCommand(sql, con);
                for (int i = 0; i < values.Length; i++)
                    cmd.Parameters.AddWithValue("p" + i, values[i]);
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>
        /// Empties the server but for the default rows, then puts the test rows in: the lookups of
        /// <see cref="Rows"/> and the given statements.
        /// </summary>
        public static void Reset()
        {
            foreach (var table in new[] { "ShipmentCarpets", "Shipments", "Routes", "Dispatches", "OrderItems", "Customers", "ScannedCarpets" })
                Scalar("delete from " + table);
            foreach (var table in new[] { "Collaborators", "Seazons", "Categories", "Qualities", "Colors", "Sizes", "Shelves", "Services" })
                Scalar("delete from " + table + " where OID <> @p0", Guid.Empty);

            Scalar("insert into Collaborators (OID, CODE, DESCRIPTION, Sort) values (@p0, '001', 'Πελάτης Α', 1)", Rows.Partner);
            Scalar("insert into Seazons (OID, CODE, DESCRIPTION, Sort, Collaborator) values (@p0, '2024', 'Σεζόν 2024', 1, @p1)", Rows.Season, Rows.Partner);
            Scalar("insert into Categories (OID, CODE, DESCRIPTION, Sort, CategoryType) values (@p0, '101', 'Μάλλινο', 1, 0)", Rows.Category);
            Scalar("insert into Colors (OID, CODE, DESCRIPTION, Sort) values (@p0, '201', 'Κόκκινο', 1)", Rows.Color);
            Scalar("insert into Shelves (OID, CODE, DESCRIPTION, Sort) values (@p0, 'A01', 'Ράφι Α01', 1)", Rows.Shelf);
            Scalar("insert into Services (OID, CODE, DESCRIPTION, Sort, ServiceType) values (@p0, '301', 'Ρέλι', 1, 3)", Rows.Border);
        }

        /// <summary>A carpet on the server, packed and placed today on the test shelf.</summary>
        public static void Carpet(long oid)
        {
            Scalar("insert into ScannedCarpets (OID, Category, Shelf, Length, Width, InputUnit, Packed, Placed) values (@p0, @p1, @p2, 250, 170, 2, @p3, @p3)",
                oid, Rows.Category, Rows.Shelf, DateTime.Now);
        }

        /// <summary>A route shipped on the given day with the given carpets; returns the shipment.</summary>
        public static Guid Shipment(string route, DateTime day, params long[] carpets)
        {
            Guid routeId = Guid.NewGuid(), shipment = Guid.NewGuid();
            Scalar("insert into Routes (OID, CODE, DESCRIPTION) values (@p0, @p1, @p1)", routeId, route);
            Scalar("insert into Shipments (OID, Day, Route) values (@p0, @p1, @p2)", shipment, day, routeId);
            foreach (long carpet in carpets)
                Scalar("insert into ShipmentCarpets (Shipment, Carpet) values (@p0, @p1)", shipment, carpet);
            return shipment;
        }
    }
}
