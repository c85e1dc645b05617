// Replacement of SQL Server's client (System.Data.SqlClient): SqlConnection, handing on to PostgreSQL through Npgsql.
using System;
using System.Data;
using System.Data.Common;
using Npgsql;

namespace System.Data.SqlClient
{
    /// <summary>
    /// Takes a SQL Server connection string (Data Source, Initial Catalog, User ID, Password)
    /// and opens the PostgreSQL database it names.
    /// </summary>
    public sealed class SqlConnection : IDisposable
    {
        internal NpgsqlConnection Inner;

        public SqlConnection(string connectionString)
        {
            Inner = new NpgsqlConnection(ToNpgsql(connectionString));
        }

        internal ConnectionState State => Inner.State;

        public void Open()
        {
            try
            {
                Inner.Open();
            }
            catch (Exception ex) when (SqlException.IsServerError(ex))
            {
                throw SqlException.From(ex);
            }
        }

        public void Dispose() => Inner.Dispose();

        /// <summary>Drops the pooled connections of this connection's string.</summary>
        public static void ClearPool(SqlConnection connection) => NpgsqlConnection.ClearPool(connection.Inner);

        /// <summary>The keywords SqlServerHelper sends, to Npgsql's; "host,port" as SQL Server writes it.</summary>
        static string ToNpgsql(string connectionString)
        {
            var sql = new DbConnectionStringBuilder { ConnectionString = connectionString ?? "" };
            var pg = new NpgsqlConnectionStringBuilder();
            foreach (string key in sql.Keys)
            {
                string value = Convert.ToString(sql[key]);
                switch (key.ToLowerInvariant())
                {
                    case "data source":
                        string host = value.Trim();
                        int comma = host.IndexOf(',');
                        if (comma >= 0)
                        {
                            pg.Port = int.Parse(host.Substring(comma + 1).Trim());
                            host = host.Substring(0, comma);
                        }
                        pg.Host = host.Trim();
                        break;
                    case "initial catalog":
                        pg.Database = value;
                        break;
                    case "user id":
                        pg.Username = value;
                        break;
                    case "password":
                        pg.Password = value;
                        break;
                }
            }
            return pg.ConnectionString;
        }
    }
}
