// Stands in for SQL Server Management Studio's ToolsMenuItemBase: an item that an add-in puts into the context
// menu of an Object Explorer node through the node's menu handler.
using System;
using System.ComponentModel.Design;

namespace Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer
{
    public abstract class ToolsMenuItemBase
    {
        private static readonly Guid MenuGroup = new Guid("0B7A4E2C-91D3-4F65-8E1A-3C6F9D20A7B5");
        private static int lastCommandId;

        private MenuCommand menuCommand;

        /// <summary>
        /// Sets the item's visible and enabled state on the command before the menu is shown.
        /// </summary>
        public abstract void UpdateMenuCommandStatus(MenuCommand command);

        /// <summary>
        /// Runs the item when it is chosen.
        /// </summary>
        protected abstract void Invoke();

        public abstract object Clone();

        internal MenuCommand MenuCommand
        {
            get
            {
                if (menuCommand == null)
                {
                    menuCommand = new MenuCommand((sender, e) => Invoke(), new CommandID(MenuGroup, ++lastCommandId));
                }
                return menuCommand;
            }
        }
    }
}
