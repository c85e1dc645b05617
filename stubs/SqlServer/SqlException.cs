// Replacement of SQL Server's client (System.Data.SqlClient): SqlException, the server's errors.
using System;
using System.IO;
using System.Net.Sockets;
using Npgsql;

namespace System.Data.SqlClient
{
    /// <summary>
    /// An error the server reported (its own message text, e.g. a refused login) or a server
    /// that could not be reached.
    /// </summary>
    public sealed class SqlException : Exception
    {
        SqlException(string message, Exception inner) : base(message, inner) { }

        internal static bool IsServerError(Exception ex) =>
            ex is NpgsqlException || ex is SocketException || ex is TimeoutException || ex is IOException;

        internal static SqlException From(Exception ex)
        {
            if (ex is PostgresException pg)
                return new SqlException(pg.MessageText, ex);
            string message = ex.Message;
            if (ex.InnerException != null && !message.Contains(ex.InnerException.Message))
                message += ": " + ex.InnerException.Message;
            return new SqlException(message, ex);
        }
    }
}
