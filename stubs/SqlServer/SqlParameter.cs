// Replacement of SQL Server's client (System.Data.SqlClient): SqlParameter and SqlParameterCollection.
using System;
using System.Collections.Generic;
using Npgsql;

namespace System.Data.SqlClient
{
    /// <summary>A named value; the name may come with or without '@'.</summary>
    public sealed class SqlParameter
    {
        public SqlParameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }

        public string ParameterName { get; set; }

        public object Value { get; set; }

        /// <summary>
        /// SQL Server's datetime has no time zone: every DateTime goes as PostgreSQL's timestamp
        /// (without time zone), whatever its Kind.
        /// </summary>
        internal NpgsqlParameter ToNpgsql()
        {
            object value = Value ?? DBNull.Value;
            if (value is DateTime d) value = DateTime.SpecifyKind(d, DateTimeKind.Unspecified);
            return new NpgsqlParameter(ParameterName.TrimStart('@'), value);
        }
    }

    public sealed class SqlParameterCollection
    {
        internal readonly List<SqlParameter> Items = new List<SqlParameter>();

        public SqlParameter Add(SqlParameter parameter)
        {
            Items.Add(parameter);
            return parameter;
        }

        public SqlParameter AddWithValue(string parameterName, object value) => Add(new SqlParameter(parameterName, value));
    }
}
