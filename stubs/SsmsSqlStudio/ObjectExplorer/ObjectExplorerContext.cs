// Stands in for SQL Server Management Studio's Object Explorer navigation context provider, which tells when
// nodes have been refreshed.
namespace Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer
{
    internal sealed class ObjectExplorerContext : INavigationContextProvider
    {
        private readonly NodesChangedEvent itemsRefreshed = new NodesChangedEvent();

        public NodesChangedEvent ItemsRefreshed
        {
            get { return itemsRefreshed; }
        }
    }
}
