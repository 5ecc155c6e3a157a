// Stands in for the menu handler of an Object Explorer node in SQL Server Management Studio: it holds the items
// added with AddChild and puts them into the node's context menu.
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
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
                    foreach (ToolStripItem item in winformsItem.GetMenuItems())
                    {
                        menuItems.Add(HostItem(item));
                    }
                }
                else
                {
                    ToolStripMenuItem menuItem = new ToolStripMenuItem(child.Key);
                    menuItem.Visible = command.Visible;
                    menuItem.Enabled = command.Enabled;
                    menuItem.Click += (sender, e) => RunAddIn(command.Invoke);
                    menuItems.Add(menuItem);
                }
            }
        }

        /// <summary>
        /// The host's copy of an add-in's item: choosing one of its leaves runs the add-in's own item.
        /// </summary>
        private static ToolStripItem HostItem(ToolStripItem item)
        {
            ToolStripMenuItem addInItem = item as ToolStripMenuItem;
            if (addInItem == null)
            {
                return item;
            }
            ToolStripMenuItem hostItem = new ToolStripMenuItem(addInItem.Text, addInItem.Image);
            hostItem.Available = addInItem.Available;
            hostItem.Enabled = addInItem.Enabled;
            if (addInItem.DropDownItems.Count > 0)
            {
                foreach (ToolStripItem child in addInItem.DropDownItems.Cast<ToolStripItem>().ToList())
                {
                    hostItem.DropDownItems.Add(HostItem(child));
                }
            }
            else
            {
                hostItem.Click += (sender, e) => RunAddIn(addInItem.PerformClick);
            }
            return hostItem;
        }

        /// <summary>
        /// Under Mono an item chosen with the keyboard runs outside what Application.ThreadException
        /// covers, so an add-in's failure is handed to it here, whichever way the item was chosen.
        /// </summary>
        private static void RunAddIn(Action handler)
        {
            try
            {
                handler();
            }
            catch (Exception e)
            {
                Application.OnThreadException(e);
            }
        }
    }
}
