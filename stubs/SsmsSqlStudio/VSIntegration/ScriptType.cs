// Stands in for SQL Server Management Studio's script type (namespace
// Microsoft.SqlServer.Management.UI.VSIntegration.Editors).
namespace Microsoft.SqlServer.Management.UI.VSIntegration.Editors
{
    public enum ScriptType
    {
        Sql
    }
}
