// Stands in for the menu handler of an Object Explorer node in SQL Server Management Studio: it holds the items
// added with AddChild and puts them into the node's context menu.
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer
{
    internal sealed class ItemMenuHandler : IMenuHandler
    {
        private readonly List<KeyValuePair<string, ToolsMenuItemBase>> children = new List<KeyValuePair<string, ToolsMenuItemBase>>();

        public void AddChild(string name, object child)
        {
            children.Add(new KeyValuePair<string, ToolsMenuItemBase>(name, (ToolsMenuItemBase)child));
        }

        internal int Count
        {
            get { return children.Count; }
        }

        /// <summary>
        /// Each item updates its status first; an item that builds its own menu items gives them,
        /// any other item is shown under its name and runs through its menu command.
        /// </summary>
        internal void AddMenuItems(ToolStripItemCollection menuItems)
        {
            foreach (KeyValuePair<string, ToolsMenuItemBase> child in children)
            {
                MenuCommand command = child.Value.MenuCommand;
                child.Value.UpdateMenuCommandStatus(command);
                IWinformsMenuHandler winformsItem = child.Value as IWinformsMenuHandler;
                if (winformsItem != null)
                {
                    menuItems.AddRange(winformsItem.GetMenuItems());
                }
                else
                {
                    ToolStripMenuItem menuItem = new ToolStripMenuItem(child.Key);
                    menuItem.Visible = command.Visible;
                    menuItem.Enabled = command.Enabled;
                    menuItem.Click += (sender, e) => command.Invoke();
                    menuItems.Add(menuItem);
                }
            }
        }
    }
}
