// Replacement of SQL Server's client (System.Data.SqlClient): the one place where T-SQL becomes PostgreSQL's SQL.
using System;
using System.Text.RegularExpressions;

namespace System.Data.SqlClient
{
    /// <summary>
    /// Rewrites the T-SQL that PostgreSQL does not take; string literals are left alone.
    /// [name] quoting becomes the plain name (PostgreSQL folds it, as SQL Server ignores case);
    /// datepart(unit, x) becomes date_part('unit', x). getdate() and the server's functions
    /// (dbo.ShipmentItems) live in schema.sql; @name parameters are Npgsql's own.
    /// </summary>
    internal static class TSql
    {
        static readonly Regex Pieces = new Regex(@"'(?:[^']|'')*'?|[^']+");
        static readonly Regex Bracketed = new Regex(@"\[([^\]]*)\]");
        static readonly Regex DatePart = new Regex(@"\bdatepart\s*\(\s*(\w+)\s*,", RegexOptions.IgnoreCase);

        public static string Rewrite(string sql) =>
            Pieces.Replace(sql ?? "", m => m.Value[0] == '\'' ? m.Value : RewriteCode(m.Value));

        static string RewriteCode(string code)
        {
            code = Bracketed.Replace(code, m => m.Groups[1].Value);
            return DatePart.Replace(code, m => "date_part('" + Unit(m.Groups[1].Value) + "',");
        }

        static string Unit(string unit)
        {
            switch (unit.ToLowerInvariant())
            {
                case "yyyy": case "yy": return "year";
                case "mm": case "m": return "month";
                case "dd": case "d": return "day";
                case "hh": return "hour";
                case "mi": case "n": return "minute";
                case "ss": case "s": return "second";
                default: return unit.ToLowerInvariant();
            }
        }
    }
}
