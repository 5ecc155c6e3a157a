// Stands in for SQL Server Management Studio's UIConnectionInfoUtil (namespace
// Microsoft.SqlServer.Management.UI.ConnectionDlg): server type IDs and UI connection info from connection strings.
using System;
using System.Data.SqlClient;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo.RegSvrEnum;

namespace Microsoft.SqlServer.Management.UI.ConnectionDlg
{
    public static class UIConnectionInfoUtil
    {
        private const int WindowsAuthentication = 0;
        private const int SqlServerAuthentication = 1;

        /// <summary>
        /// Gives the ID of a server type: one GUID per type, differing in the first field.
        /// </summary>
        public static Guid GetServerType(ServerType serverType)
        {
            return new Guid(0x3F2A6C00 + (int)serverType, 0x4B41, 0x4E27, 0xA5, 0x0D, 0x61, 0xC9, 0x2E, 0x74, 0xB3, 0x18);
        }

        public static UIConnectionInfo GetUIConnectionInfoFromConnectionString(string connectionString, Guid serverType)
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(connectionString);
            UIConnectionInfo info = new UIConnectionInfo();
            info.ServerType = serverType;
            info.ServerName = builder.DataSource;
            if (builder.IntegratedSecurity)
            {
                info.AuthenticationType = WindowsAuthentication;
            }
            else
            {
                info.AuthenticationType = SqlServerAuthentication;
                info.UserName = builder.UserID;
                info.Password = builder.Password;
            }
            return info;
        }
    }
}
