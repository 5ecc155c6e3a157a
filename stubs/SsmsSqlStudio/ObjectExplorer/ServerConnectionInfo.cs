// Stands in for the connection that SQL Server Management Studio keeps for each server in Object Explorer
// (read through a node's Connection property).
using System.Data.SqlClient;

namespace Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer
{
    public sealed class ServerConnectionInfo
    {
        public ServerConnectionInfo(string serverName, string userName, string password)
        {
            ServerName = serverName;
            UserName = userName;
            Password = password;
        }

        public string ServerName { get; private set; }

        public string UserName { get; private set; }

        public string Password { get; private set; }

        /// <summary>
        /// Windows authentication is used when no login name is given.
        /// </summary>
        public bool UseIntegratedSecurity
        {
            get { return string.IsNullOrEmpty(UserName); }
        }

        public string ConnectionString
        {
            get
            {
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
                builder.DataSource = ServerName;
                if (UseIntegratedSecurity)
                {
                    builder.IntegratedSecurity = true;
                }
                else
                {
                    builder.UserID = UserName;
                    builder.Password = Password ?? string.Empty;
                }
                return builder.ConnectionString;
            }
        }
    }
}
