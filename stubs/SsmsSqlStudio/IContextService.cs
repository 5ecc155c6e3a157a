// Stands in for SQL Server Management Studio's context service (Microsoft.SqlServer.Management.IContextService
// in the SDK.SqlStudio assembly): the current action context and the Object Explorer's navigation context.
using System;
using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;

namespace Microsoft.SqlServer.Management
{
    public interface IContextService
    {
        ActionContext ActionContext { get; }

        INavigationContextProvider ObjectExplorerContext { get; }
    }

    /// <summary>
    /// Tells when the current context, the selection in Object Explorer, has changed.
    /// </summary>
    public sealed class ActionContext
    {
        public event EventHandler CurrentContextChanged;

        internal void OnCurrentContextChanged()
        {
            EventHandler handler = CurrentContextChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }

    internal sealed class ContextService : IContextService
    {
        private readonly ActionContext actionContext = new ActionContext();
        private readonly ObjectExplorerContext objectExplorerContext = new ObjectExplorerContext();

        public ActionContext ActionContext
        {
            get { return actionContext; }
        }

        public INavigationContextProvider ObjectExplorerContext
        {
            get { return objectExplorerContext; }
        }

        internal ObjectExplorerContext ExplorerContext
        {
            get { return objectExplorerContext; }
        }
    }
}
