// Stands in for SQL Server Management Studio's ServiceCache and its script factory (namespace
// Microsoft.SqlServer.Management.UI.VSIntegration): the host sets the factory that opens new query windows.
using System.Data;
using Microsoft.SqlServer.Management.Smo.RegSvrEnum;
using Microsoft.SqlServer.Management.UI.VSIntegration.Editors;

namespace Microsoft.SqlServer.Management.UI.VSIntegration
{
    public static class ServiceCache
    {
        public static IScriptFactory ScriptFactory { get; set; }
    }

    public interface IScriptFactory
    {
        /// <summary>
        /// Opens a new, empty query window on the connection and makes it the active document.
        /// </summary>
        void CreateNewBlankScript(ScriptType scriptType, UIConnectionInfo connectionInfo, IDbConnection connection);
    }
}
