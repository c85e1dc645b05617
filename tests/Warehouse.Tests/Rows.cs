/*
 * Supplies fixed lookup rows that tests pass to Device, so that scanned carpet numbers resolve to
 * a partner, a season, a category, a color, a shelf and three services. Each id is a constant
 * Guid, so tests can compare stored values, such as a carpet's Shelf, against these fields. Carpet
 * builds numbers whose leading digits match the season and partner codes below.
 */
using System;
using Warehouse.Library;
using Warehouse.Library.Data.Tables;

namespace Warehouse.Tests
{
    /// <summary>Lookup rows the tests put into a database: one partner with its season, and a row of each table.</summary>
    static class Rows
    {
        public static readonly Guid Partner = new Guid("11111111-0000-0000-0000-000000000001");
        public static readonly Guid Season = new Guid("22222222-0000-0000-0000-000000000001");
        public static readonly Guid Category = new Guid("33333333-0000-0000-0000-000000000001");
        public static readonly Guid Color = new Guid("55555555-0000-0000-0000-000000000001");
        public static readonly Guid Shelf = new Guid("99999999-0000-0000-0000-000000000001");
        public static readonly Guid Border = new Guid("77777777-0000-0000-0000-000000000001");
        public static readonly Guid Basic = new Guid("77777777-0000-0000-0000-000000000002");
        public static readonly Guid Extra = new Guid("77777777-0000-0000-0000-000000000003");

        /// <summary>Carpets of the partner's season: 2024 001 nnnnn.</summary>
        public static long Carpet(int number) => 202400100000 + number;

        /// <summary>
        /// Builds a new array on every read, so each Device gets fresh row objects. The season
        /// links to Partner through Collaborator, and the three services differ by ServiceType and
        /// Sort.
        /// </summary>
        public static object[] Lookups => new object[]
        {
            new Collaborators { OID = Partner, CODE = "001", DESCRIPTION = "Πελάτης Α", Sort = 1 },
            new Seazons { OID = Season, CODE = "2024", DESCRIPTION = "Σεζόν 2024", Collaborator = Partner, Sort = 1 },
            new Categories { OID = Category, CODE = "101", DESCRIPTION = "Μάλλινο", Sort = 1, CategoryType = CategoryType.Carpet },
            new Colors { OID = Color, CODE = "201", DESCRIPTION = "Κόκκινο", Sort = 1 },
            new Shelves { OID = Shelf, CODE = "A01", DESCRIPTION = "Ράφι Α01", Sort = 1 },
            new Services { OID = Border, CODE = "301", DESCRIPTION = "Ρέλι", Sort = 1, ServiceType = ServiceType.Border },
            new Services { OID = Basic, CODE = "302", DESCRIPTION = "Πλύσιμο", Sort = 2, ServiceType = ServiceType.Basic },
            new Services { OID = Extra, CODE = "303", DESCRIPTION = "Αντισκωρικό", Sort = 3, ServiceType = ServiceType.Extra },
        };
    }
}
