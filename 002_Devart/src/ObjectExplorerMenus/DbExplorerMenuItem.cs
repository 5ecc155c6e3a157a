/*
 * Models one Object Explorer context menu entry, backed either by a shell command or by a title,
 * an image and a click handler. Child entries form submenus and separators.
 * UpdateMenuCommandStatus refreshes the Visible and Enabled flags down the tree, and GetMenuItems
 * turns the tree into WinForms ToolStrip items using those flags. GetNodePattern maps the node
 * type to the regex that the menu handler tests against a node's context.
 */
namespace ObjectExplorerMenus
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel.Design;
	using System.Drawing;
	using System.Windows.Forms;

	using Microsoft.SqlServer.Management.UI.VSIntegration;
	using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;
	
	using Devart.Shell;

	using Devart.SytaTor.SqlServer.AddIn;



	internal class DbExplorerMenuItem : ToolsMenuItemBase, IWinformsMenuHandler, IDbExplorerMenuItem
	{
		private Devart.Shell.ICommand cmd;

		private string title;
		private Image img;
		private NodeType nodeType;
		private List<DbExplorerMenuItem> items;

		private EventHandler clickHandler;

		/// <summary>
		/// Both flags start false and are set only by UpdateMenuCommandStatus, so items built
		/// before any status update are hidden and disabled.
		/// </summary>
		private bool Visible;
		private bool Enabled;

		/// <summary>
		/// The patterns are anchored at both ends, so the database pattern matches a database node
		/// but not a deeper node such as a table inside it.
		/// </summary>
		private string databaseUrn = "^Server\\[[^\\]]*\\]/Database\\[[^\\]]*\\]$";
		private string programmabilityUrn = "^Server\\[[^\\]]*\\]\\/Database\\[[^\\]]*\\]\\/Folder\\[\\@Name=\\'UserProgrammability\\'[^\\]]*\\]$";
		private string storedProceduresUrn = "^Server\\[[^\\]]*\\]\\/Database\\[[^\\]]*\\]\\/Folder\\[\\@Name=\\'StoredProcedures\\'[^\\]]*\\]$";
		private string storedProcedureUrn = "^Server\\[[^\\]]*\\]/Database\\[[^\\]]*\\]/StoredProcedure\\[[^\\]]*\\]$";
		private string indexUrn = "^Server\\[[^\\]]*\\]/Database\\[[^\\]]*\\]/Table\\[[^\\]]*\\]/Index\\[[^\\]]*\\]$";
		/// <summary>
		/// A single dot matches any context that has at least one character.
		/// </summary>
		private string allNodesUrn = ".";

		public DbExplorerMenuItem(string title, Image img, NodeType nType, EventHandler handler)
		{
			this.title = title;
			this.img = img;
			this.nodeType = nType;
			this.clickHandler = handler;

			items = new List<DbExplorerMenuItem>();
		}

		public DbExplorerMenuItem(ICommand cmd, NodeType nType) : this(cmd.Text, cmd.Image, nType, null)
		{
			this.cmd = cmd;
		}

		public override void UpdateMenuCommandStatus(MenuCommand command)
		{
			// The flags default to shown and enabled. Only a command that the command service
			// reports as NotHandled takes its own Enabled and Visible values.
			Enabled = true;
			Visible = true;

			if (cmd != null)
			{
				Devart.Shell.CommandStatus status = Devart.Shell.ServiceManager.Commands.UpdateCommand(cmd, null);
				if (status == Devart.Shell.CommandStatus.NotHandled)
				{
					Enabled = cmd.Enabled;
					Visible = cmd.Visible;
				}
			}

			foreach (DbExplorerMenuItem child in items)
				child.UpdateMenuCommandStatus(null);
		}

		public string GetNodePattern()
		{
			switch (nodeType)
			{
				case NodeType.Databases:
					return databaseUrn;
				case NodeType.Indexes:
					return indexUrn;
				case NodeType.All:
					return allNodesUrn;
				case NodeType.Programmability:
					return programmabilityUrn;
				case NodeType.StoredProcedures:
					return storedProceduresUrn;
				case NodeType.StoredProcedure:
					return storedProcedureUrn;

				default:
					// NodeType.Default, which every sub-item gets, ends up here, so only top-level
					// items may have their pattern requested.
					throw new ArgumentException("Unsupported node type.");
			}
		}

		public DbExplorerMenuItem AddSubItem(ICommand cmd)
		{
			DbExplorerMenuItem item = new DbExplorerMenuItem(cmd, NodeType.Default);
			items.Add(item);
			return item;
		}
		public DbExplorerMenuItem AddTextSubItem(string title, Image image, EventHandler handler)
		{
			DbExplorerMenuItem item = new DbExplorerMenuItem(title, image, NodeType.Default, handler);
			items.Add(item);
			return item;
		}
		public void AddSeparator()
		{
			DbExplorerMenuItem item = new DbExplorerMenuItem("-", null, NodeType.Default, null);
			items.Add(item);
		}


		protected override void Invoke()
		{
		}
		public override object Clone()
		{
			return new ToolStripMenuItem();
		}

		public ToolStripItem[] GetMenuItems()
		{
			ToolStripItem item = null;

			if (items.Count > 0)
			{
				ToolStripItem[] subitems = new ToolStripItem[items.Count];
				for (int i = 0; i < items.Count; i++)
					subitems[i] = items[i].GetMenuItems()[0];

				// A title of "-" makes a separator, and any children of such an item are left out.
				if (title == "-")
				{
					item = new ToolStripSeparator();
				}
				else
				{
					item = new ToolStripMenuItem(title, img, subitems);
				}
			}
			else
			{
				if (title == "-")
				{
					item = new ToolStripSeparator();
				}
				else
				{
					item = new ToolStripMenuItem(title, img);
				}
			}
			
			if (item != null)
			{
				item.Visible = Visible;
				item.Enabled = Enabled;
				// The click handler is attached to separators as well, but item_Click ignores any
				// sender that is not a ToolStripMenuItem.
				item.Click += new EventHandler(item_Click);
			}

			return new ToolStripItem[] { item };
		}

		void item_Click(object sender, EventArgs ev)
		{
			ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
			// Items built from a command run it through the command service. Items built from a
			// title call their handler with this item as the sender.
			if (menuItem != null && cmd != null)
			{
				Devart.Shell.ServiceManager.Commands.InvokeCommand(cmd, null);
			}
			else if (menuItem != null && clickHandler != null)
			{
				clickHandler(this, EventArgs.Empty);
			}
		}
	}
}
