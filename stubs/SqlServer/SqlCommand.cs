// Replacement of SQL Server's client (System.Data.SqlClient): SqlCommand, running T-SQL on PostgreSQL.
using System;
using Npgsql;

namespace System.Data.SqlClient
{
    /// <summary>
    /// Runs its text, rewritten from T-SQL by TSql.Rewrite, with its parameters on the
    /// connection's PostgreSQL database.
    /// </summary>
    public sealed class SqlCommand
    {
        public SqlCommand(string cmdText, SqlConnection connection)
        {
            CommandText = cmdText;
            Connection = connection;
        }

        public string CommandText { get; set; }

        public SqlConnection Connection { get; set; }

        public SqlParameterCollection Parameters { get; } = new SqlParameterCollection();

        public SqlDataReader ExecuteReader() => Run(c => new SqlDataReader(c.ExecuteReader()));

        public int ExecuteNonQuery() => Run(c => c.ExecuteNonQuery());

        public object ExecuteScalar() => Run(c => c.ExecuteScalar());

        T Run<T>(Func<NpgsqlCommand, T> execute)
        {
            // Every Execute method here reports its failures with ExecuteReader's messages.
            // SqlClient names the method actually called, such as ExecuteNonQuery.
            if (Connection == null) throw new InvalidOperationException("ExecuteReader: Connection property has not been initialized.");
            if (Connection.State != ConnectionState.Open) throw new InvalidOperationException("ExecuteReader requires an open and available Connection.");
            var command = new NpgsqlCommand(TSql.Rewrite(CommandText), Connection.Inner);
            foreach (SqlParameter p in Parameters.Items) command.Parameters.Add(p.ToNpgsql());
            try
            {
                return execute(command);
            }
            catch (Exception ex) when (SqlException.IsServerError(ex))
            {
                throw SqlException.From(ex);
            }
        }
    }
}
