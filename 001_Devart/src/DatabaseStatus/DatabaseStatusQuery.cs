/*
 * Reads a database's state code from sys.databases over a new SqlConnection and returns it cast to
 * SessionState. SqlException is turned into InvalidOperationException, and the connection is
 * closed on every path once the try block is entered.
 */
namespace DatabaseStatus
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Runtime.CompilerServices;
    using SessionRestore;

    internal class DatabaseStatusQuery
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SessionState GetDatabaseState(string connectionString, string databaseName)
        {
            var connection = new SqlConnection(connectionString);
            // Checked after the connection object is built but before it is opened, so an empty
            // name never reaches the server.
            if (string.IsNullOrEmpty(databaseName))
            {
                throw new ArgumentException("Database name is not specified");
            }

            try
            {
                connection.Open();
                if (connection.State != ConnectionState.Open)
                {
                    throw new InvalidOperationException("Cannot open connection.");
                }

                SqlCommand command = connection.CreateCommand();
                command.CommandText = "SELECT state FROM sys.databases WHERE name = @database";
                // The name is sent as a parameter. If no row matches, ExecuteScalar returns null
                // and Convert.ToInt32 turns it into 0.
                command.Parameters.Add(new SqlParameter("@database", databaseName));
                var state = Convert.ToInt32(command.ExecuteScalar());
                // Cast directly, so SessionState must use the same numeric values as
                // sys.databases.state.
                return (SessionState)state;
            }
            catch (SqlException)
            {
                // Only SqlException is translated here; other exceptions from Open or
                // ExecuteScalar pass through unchanged.
                throw new InvalidOperationException("Cannot obtain database status.");
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                }
            }
        }
    }
}
