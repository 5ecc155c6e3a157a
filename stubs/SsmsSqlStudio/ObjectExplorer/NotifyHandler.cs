// Stands in for SQL Server Management Studio's Object Explorer NotifyHandler, whose ItemChangedHandler finds the
// enumerated item of a URN under a given item.
namespace Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer
{
    public sealed class NotifyHandler
    {
        private static readonly NotifyHandler itemChangedHandler = new NotifyHandler();

        private NotifyHandler()
        {
        }

        public static NotifyHandler ItemChangedHandler
        {
            get { return itemChangedHandler; }
        }

        /// <summary>
        /// Searches the item and its enumerated descendants, depth first; null when none has the URN.
        /// </summary>
        public INavigableItem FindItem(INavigableItem root, string urn)
        {
            NavigableItem item = root as NavigableItem;
            if (item == null) return null;
            if (item.Context.Context == urn) return item;
            foreach (NavigableItem child in item.Children)
            {
                INavigableItem found = FindItem(child, urn);
                if (found != null) return found;
            }
            return null;
        }
    }
}
