/*
 * Collects context menu items for Object Explorer and attaches them to node menus as the selection
 * changes. Items are registered before Start. Start uses reflection to hook the studio's action
 * context. On each context change, the code finds the menu handler of the selected node and adds
 * every registered item whose node pattern matches that node's context. A list of handlers already
 * seen stops any handler from getting the items twice.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Text.RegularExpressions;

using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;
using Microsoft.SqlServer.Management.UI.VSIntegration;

using Devart.SytaTor.SqlServer.AddIn;

using ObjectExplorerMenus;

namespace ObjectExplorerMenuHandlers
{
	/// <summary>
	/// Represents class, that extends ObjectExplorer menu.
	/// </summary>
	internal class MenuHandler : Devart.SytaTor.SqlServer.AddIn.IObjectExplorerMenuHandler
	{
		/// <summary>
		/// This is set at the end of Start, and once it is true no more top-level items can be
		/// added.
		/// </summary>
		private bool _started;
		private IObjectExplorerService _objectExplorerService;

		#region Ctor.

		/// <summary>
		/// Constructor.
		/// </summary>
		public MenuHandler()
		{
		}

		#endregion

		#region IObjectExplorerMenuHandler implementation

		/// <summary>
		/// Adds an item to ObjectExplorer menu.
		/// </summary>
		/// <param name="cmd">The item to add.</param>
		/// <param name="nodeType">The node type to show item for.</param>
		/// <returns>Returns the added item.</returns>
		public Devart.SytaTor.SqlServer.AddIn.IDbExplorerMenuItem AddMenuItem(object cmd, Devart.SytaTor.SqlServer.AddIn.NodeType nodeType)
		{
			// Items are read only when a menu handler is first met, so an item added after Start
			// would never reach the handlers already recorded.
			if (_started)
			{
				throw new ArgumentException("Cannot add item while add-in is started.");
			}

			DbExplorerMenuItem item = new DbExplorerMenuItem((Devart.Shell.ICommand)cmd, nodeType);
			_items.Add(item);

			return item;
		}

		public Devart.SytaTor.SqlServer.AddIn.IDbExplorerMenuItem AddSubMenuItem(Devart.SytaTor.SqlServer.AddIn.IDbExplorerMenuItem parent, object cmd)
		{
			// The parent is cast straight to DbExplorerMenuItem, so a parent of any other
			// implementation throws InvalidCastException.
			DbExplorerMenuItem item = (DbExplorerMenuItem)parent;
			return item.AddSubItem((Devart.Shell.ICommand)cmd);
		}

		public Devart.SytaTor.SqlServer.AddIn.IDbExplorerMenuItem AddMenuItem(string title, Image img, Devart.SytaTor.SqlServer.AddIn.NodeType nodeType, EventHandler handler)
		{
			if (_started)
			{
				throw new ArgumentException("Cannot add item while add-in is started.");
			}

			DbExplorerMenuItem item = new DbExplorerMenuItem(title, img, nodeType, handler);
			_items.Add(item);

			return item;
		}
		public Devart.SytaTor.SqlServer.AddIn.IDbExplorerMenuItem AddSubMenuItem(Devart.SytaTor.SqlServer.AddIn.IDbExplorerMenuItem parent, string title, Image image, EventHandler handler)
		{
			
			DbExplorerMenuItem item = (DbExplorerMenuItem)parent;
			return item.AddTextSubItem(title, image, handler);
		}
		public void AddSeparator(Devart.SytaTor.SqlServer.AddIn.IDbExplorerMenuItem parent)
		{
			DbExplorerMenuItem item = (DbExplorerMenuItem)parent;
			item.AddSeparator();
		}
		/// <summary>
		/// Starts plugin.
		/// </summary>
		public void Start()
		{
			IntPtr ptr;
			Guid serviceGuid = typeof(IObjectExplorerService).GUID;
			Guid interfaces = typeof(IObjectExplorerService).GUID;
			(Devart.SytaTor.Vs.ServicesSupplier.Dte as Microsoft.VisualStudio.OLE.Interop.IServiceProvider)
			.QueryService(ref serviceGuid, ref interfaces, out ptr);

			_objectExplorerService =
				Marshal.GetObjectForIUnknown(ptr) as IObjectExplorerService;

			// The IContextService type is looked up by name in the SqlStudio SDK assembly. It is
			// then fetched from the Object Explorer service through its System IServiceProvider.
			Assembly sqlStudioAssembly = Devart.SytaTor.SqlComplete.AddIn.ReflectionUtils.GetAssembly("Microsoft.SqlServer.Management.SDK.SqlStudio", false);
			Type serviceType = sqlStudioAssembly.GetType("Microsoft.SqlServer.Management.IContextService", true, false);
			
			object contextService = ((IServiceProvider)_objectExplorerService).GetService(serviceType);
			object actionContext = Devart.SytaTor.SqlComplete.AddIn.ReflectionUtils.Get<object>(contextService, "ActionContext");

			// CurrentContextChanged is attached by name, so the handler runs each time the
			// studio's current action context changes.
			Devart.SytaTor.SqlComplete.AddIn.ReflectionUtils.AddEventHandler(actionContext, "CurrentContextChanged", new EventHandler(ActionContext_CurrentContextChanged));

			_started = true;
		}

		void ActionContext_CurrentContextChanged(object sender, System.EventArgs e)
		{
			INodeInformation[] nodes;
			int nodesCount;

			_objectExplorerService.GetSelectedNodes(out nodesCount, out nodes);
			// With no selection there is no node to take a menu handler from, so nothing is
			// attached.
			if (nodesCount <= 0) return;
			INodeInformation node = nodes[0];
			IMenuHandler menuHandler = ((IServiceProvider)node).GetService(typeof(IMenuHandler)) as IMenuHandler;
			// Each menu handler gets its items only once, and later context changes that bring
			// back the same handler leave it untouched.
			if (!_menuHandlers.Contains(menuHandler))
			{
				MethodInfo method = menuHandler.GetType().GetMethod("AddChild");
				for (int i = 0; i < _items.Count; i++)
				{
					// For example, a NodeType.Databases item has an anchored
					// Server[...]/Database[...] pattern. It matches the context
					// Server[@Name='A']/Database[@Name='B'] but not the context of a table below
					// that database.
					Regex regex = new Regex(_items[i].GetNodePattern());
					if (regex.IsMatch(((INodeContext)node).Context))
						method.Invoke(menuHandler, new object[] { String.Empty, _items[i] });
				}
				_menuHandlers.Add(menuHandler);
			}
		}

		#endregion

		/// <summary>
		/// This list holds the top-level items in registration order, which is also the order in
		/// which matching items are added to a node menu.
		/// </summary>
		private List<DbExplorerMenuItem> _items = new List<DbExplorerMenuItem>();
		private List<IMenuHandler> _menuHandlers = new List<IMenuHandler>();
	}
}
