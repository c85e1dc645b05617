// Replacement of SQL Server's client (System.Data.SqlClient): SqlDataReader over PostgreSQL's rows.
using System;
using Npgsql;

namespace System.Data.SqlClient
{
    /// <summary>Forward-only rows; columns are found by name in any case, as SQL Server does.</summary>
    public sealed class SqlDataReader : IDisposable
    {
        readonly NpgsqlDataReader inner;

        internal SqlDataReader(NpgsqlDataReader inner)
        {
            this.inner = inner;
        }

        public bool Read()
        {
            try
            {
                return inner.Read();
            }
            catch (Exception ex) when (SqlException.IsServerError(ex))
            {
                throw SqlException.From(ex);
            }
        }

        public int FieldCount => inner.FieldCount;

        public string GetName(int i) => inner.GetName(i);

        public int GetOrdinal(string name)
        {
            for (int i = 0; i < inner.FieldCount; i++)
                if (string.Equals(inner.GetName(i), name, StringComparison.OrdinalIgnoreCase)) return i;
            throw new IndexOutOfRangeException(name);
        }

        /// <summary>
        /// The column's value, DBNull.Value for NULL; a date comes as DateTime and a time as
        /// TimeSpan, as SQL Server's client gives them.
        /// </summary>
        public object this[int i]
        {
            get
            {
                object value = inner.GetValue(i);
                if (value is DateOnly d) return d.ToDateTime(TimeOnly.MinValue);
                if (value is TimeOnly t) return t.ToTimeSpan();
                return value;
            }
        }

        public object this[string name] => this[GetOrdinal(name)];

        public bool IsDBNull(int i) => inner.IsDBNull(i);

        public void Close() => inner.Close();

        public void Dispose() => inner.Dispose();
    }
}
