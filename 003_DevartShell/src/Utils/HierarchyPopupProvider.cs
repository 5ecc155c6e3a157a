/*
 * Supplies the Rename, Delete, Refresh and ShowProperties entries of a hierarchy's context menu.
 * The base class calls Initialize once, lazily, and Initialize registers each command with two
 * handlers. The Update handler sets Enabled and Visible from the selected item, and the Invoke
 * handler acts through the node's hierarchy or its hierarchy window. The instance passed to each
 * handler is either a single INode or a list of selected items, and each handler first reduces it
 * to a node or a node list. Virtual members let subclasses change confirmation, refresh checks and
 * deletion.
 */
namespace Devart.Shell.Utils
{
	using System.Collections.Generic;

	using Interfaces;

	/// <summary>
	/// The HierarchyPopupProvider class.
	/// </summary>
	public class HierarchyPopupProvider : PopupProvider
	{
		protected const int CommonMenuPosition = 2500;
		/// <summary>
		/// When false, a selection of more than one item hides and disables Refresh; when true, the
		/// first selected node alone decides its state.
		/// </summary>
		protected bool isMultipleRefreshEnabled;

		/// <summary>
		/// The HierarchyPopupProvider constructor.
		/// </summary>
		/// <param name="hierarchyType">Hierarchy type.</param>
		public HierarchyPopupProvider(System.Type hierarchyType) : base(hierarchyType, string.Empty, string.Empty)
		{
		}

		#region Protected methods
		/// <summary>
		/// Метод для подтверждения удаления выбранных для удаления объектов.
		/// </summary>
		/// <param name="nodes">Узлы из иерархии.</param>
		/// <returns>false, если не нужно удалять узлы.</returns>
		protected virtual bool ConfirmDeleteNodes(IList<INode> nodes)
		{
			// Returns true only when the dialog result is 0, the position of the Yes caption in
			// the button array; any other result cancels the deletion.
			return ServiceManager.Messages.ShowCustomMessage(null, UtilsSR.ConfirmDeleteObjects,
				null, new string[] { GlossaryRes.YesButton, GlossaryRes.NoButton }, 1, 1,
				System.Windows.Forms.MessageBoxIcon.Question) == 0;
		}

		/// <summary>
		/// Reads a boolean flag from the hierarchy; a hierarchy that is not an IPropertyProvider,
		/// or does not support the name, yields false, so the matching command stays disabled.
		/// </summary>
		private static bool GetHierarchyProperty(IHierarchy hierarchy, string propertyName)
		{
			IPropertyProvider provider = hierarchy as IPropertyProvider;
			return provider != null && provider.IsPropertySupported(propertyName) && (bool)provider.GetProperty(propertyName);
		}

		/// <summary>
		/// Метод инициализации провайдера.
		/// </summary>
		/// <param name="commandGroup">Имя группы команд.</param>
		/// <param name="commandPrefix">Префика имен команд.</param>
		protected override void Initialize(string commandGroup, string commandPrefix)
		{
			// The base version is not called, so CommandGroup and CommandPrefix keep the empty
			// strings from the constructor; every command here comes from the Standard group at
			// the menu's top level.
			RegisterCommandInfo("Rename", "Standard", 2510, CommandBarControlType.Button);
			RegisterCommandHandlers("Rename", "Standard", this.Rename_Invoke, this.Rename_Update);

			RegisterCommandInfo("Delete", "Standard", 2520, CommandBarControlType.Button);
			RegisterCommandHandlers("Delete", "Standard", this.Delete_Invoke, this.Delete_Update);

			RegisterCommandInfo("Refresh", "Standard", 3010, CommandBarControlType.Button);
			RegisterCommandHandlers("Refresh", "Standard", this.Refresh_Invoke, this.Refresh_Update);

			RegisterCommandInfo("ShowProperties", "Standard", 3020, CommandBarControlType.Button);
			RegisterCommandHandlers("ShowProperties", "Standard", this.Properties_Invoke, this.Properties_Update);
		}

		protected virtual void OnRefreshUpdate(ICommand command, ref CommandStatus status, object instance)
		{
			// Status stays NotHandled when the instance is neither a node nor a list whose first
			// item is one, such as an empty list.
			status = CommandStatus.NotHandled;

			var list = instance as System.Collections.IList;
			INode node = null;
			if (list != null && list.Count > 0)
			{
				// A multi-item selection is handled, with the command hidden, unless multiple
				// refresh is enabled.
				if (this.isMultipleRefreshEnabled || list.Count == 1)
				{
					node = list[0] as INode;
				}
				else
				{
					status = CommandStatus.Succeeded;
					command.Visible = command.Enabled = false;
					return;
				}
			}

			if (node == null)
				node = instance as INode;

			if (node != null)
			{
				status = CommandStatus.Succeeded;
				command.Enabled = CanRefresh(command, node, true);
				command.Visible = command.Enabled;
			}
		}

		/// <summary>
		/// Refresh is allowed only when the parent hierarchy is not already refreshing and sets
		/// AllowRefresh; with checkNested true, a nested hierarchy that is refreshing also blocks
		/// it.
		/// </summary>
		protected virtual bool CanRefresh(ICommand command, INode node, bool checkNested)
		{
			return !node.ParentHierarchy.IsRefreshing &&
				!(checkNested && node.HasNestedHierarchy && node.NestedHierarchy.IsRefreshing) &&
				GetHierarchyProperty(node.ParentHierarchy, "AllowRefresh");
		}

		protected virtual void OnRefreshInvoke(ICommand command, ref CommandStatus status, object instance)
		{
			status = CommandStatus.NotHandled;
			INode node = null;
			var list = instance as System.Collections.IList;
			if (list != null)
			{
				node = list[0] as INode;
			}
			if (node == null)
				node = instance as INode;

			if (node != null)
			{
				status = CommandStatus.Succeeded;
				node.ParentHierarchy.StartRefresh(node);
			}
		}

		protected virtual void OnPropertiesInvoke(ICommand command, ref CommandStatus status, object instance)
		{
			ServiceManager.PropertyBrowser.Window.Activate();
		}

		/// <summary>
		/// Returns false when node lies below any node in nodes, found by walking up its ParentNode
		/// chain. Example: with A and its child B selected, checking B finds A as an ancestor and
		/// disables the command.
		/// </summary>
		protected virtual bool VerifyNodesCompatibility(IList<INode> nodes, INode node, string commandName)
		{
			for (int i = 0; i < nodes.Count; i++)
			{
				if (IsOneOfChildren(nodes[i], node))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Определяет, поддерживает ли иерархия команду удаления нескольких узлов.
		/// </summary>
		protected virtual bool CanMultiDelete()
		{
			return true;
		}

		protected virtual void DoDelete(ICommand command, ref CommandStatus status, object instance)
		{
			status = CommandStatus.NotHandled;
			INode node = null;
			IList<INode> list = instance as IList<INode>;
			// A one-item list is treated like a single node and deleted through the hierarchy
			// window without confirmation; status becomes Succeeded only when that window exists.
			if (list != null && list.Count == 1)
			{
				node = list[0];
			}
			else
			{
				node = instance as INode;
			}
			if (node != null)
			{
				if (node != null)
					if (node.ParentHierarchy.HierarchyWindow != null)
					{
						node.ParentHierarchy.HierarchyWindow.DeleteNode(node);
						status = CommandStatus.Succeeded;
					}
			}
			else
			{
				// Larger lists need confirmation and are deleted together through the first node's
				// hierarchy; Delete_Update enables the command only when CheckObjectsStatus finds
				// every node in that one hierarchy. Status is Succeeded even when the user
				// declines.
				if (list != null)
					if (ConfirmDeleteNodes(list))
					{
						IHierarchy hier = list[0].ParentHierarchy;
						((HierarchyBase)hier).DeleteNodes(list);
					}
				status = CommandStatus.Succeeded;
			}
		}

		/// <summary>
		/// Returns false for an empty list, because result starts false and the loop never runs.
		/// Otherwise every item must be an INode, deletable for Delete, and share the first item's
		/// hierarchy, which must set AllowDelete.
		/// </summary>
		private bool CheckObjectsStatus(System.Collections.IList objects, string commandName)
		{
			bool result = false;
			IHierarchy hier = null;
			IList<INode> selectedList = null;
			foreach (object obj in objects)
			{
				INode node = obj as INode;
				result = node != null;
				if (!result)
					break;

				if (commandName == "Delete")
					result = node.CanDeleteNode;
				if (!result)
					break;

				if (hier == null)
				{
					hier = node.ParentHierarchy;
					if (!GetHierarchyProperty(hier, "AllowDelete"))
					{
						result = false;
						break;
					}
					if (hier.HierarchyWindow != null)
						selectedList = hier.HierarchyWindow.SelectedNodes;
				}
				else
				{
					if (node.ParentHierarchy != hier)
					{
						result = false;
						break;
					}
				}
				// Each item is also checked against the window's current selection, so no item may
				// be a descendant of a selected node.
				if (selectedList != null && !VerifyNodesCompatibility(selectedList, node, commandName))
				{
					result = false;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Climbs from node through ParentNode until it meets parentNode or runs out of parents; a
		/// node equal to parentNode does not count as its own child.
		/// </summary>
		private bool IsOneOfChildren(INode parentNode, INode node)
		{
			if (parentNode == null || node == null || node == parentNode)
				return false;
			if (node.ParentNode == parentNode)
				return true;
			else
				return IsOneOfChildren(parentNode, node.ParentNode);
		}
		#endregion

		#region Event Handlers
		private void Rename_Update(ICommand command, ref CommandStatus status, object instance)
		{
			status = CommandStatus.NotHandled;

			var list = instance as System.Collections.IList;
			INode node = null;
			if (list != null)
			{
				if (list.Count == 1)
				{
					node = list[0] as INode;
				}
				else
				{
					status = CommandStatus.Succeeded;
					command.Visible = command.Enabled = false;
					return;
				}
			}
			if (node == null)
				node = instance as INode;

			if (node != null)
			{
				status = CommandStatus.Succeeded;
				command.Enabled = GetHierarchyProperty(node.ParentHierarchy, "AllowRename") && node.CanEditText;
				command.Visible = command.Enabled;
			}
		}

		private void Rename_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			status = CommandStatus.NotHandled;
			INode node = null;
			var list = instance as System.Collections.IList;
			if (list != null)
			{
				node = list[0] as INode;
			}
			if (node == null)
				node = instance as INode;

			if (node != null)
			{
				status = CommandStatus.Succeeded;
				if (node.ParentHierarchy.HierarchyWindow != null)
					node.ParentHierarchy.HierarchyWindow.EditNodeText(node);
			}
		}

		private void Delete_Update(ICommand command, ref CommandStatus status, object instance)
		{
			INode node = instance as INode;
			bool result = false;
			if (node != null)
			{
				result = node.CanDeleteNode &&
					GetHierarchyProperty(node.ParentHierarchy, "AllowDelete");
			}
			else
			{
				var list = instance as System.Collections.IList;
				if (list != null)
				{
					result = CheckObjectsStatus(list, "Delete");
					// CanMultiDelete is consulted only when more than one item passed the checks.
					if (result && list.Count > 1)
						result = this.CanMultiDelete();
				}
			}
			command.Enabled = result;
			command.Visible = result;
		}

		private void Delete_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			DoDelete(command, ref status, instance);
		}

		private void Refresh_Update(ICommand command, ref CommandStatus status, object instance)
		{
			OnRefreshUpdate(command, ref status, instance);
		}

		private void Refresh_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			OnRefreshInvoke(command, ref status, instance);
		}

		private void Properties_Update(ICommand command, ref CommandStatus status, object instance)
		{
			INode node = instance as INode;
			System.Collections.IList list = instance as System.Collections.IList;
			// The one-item list is unwrapped only when the property browser service exists;
			// otherwise a list leaves node null and the command is hidden.
			if (ServiceManager.PropertyBrowser != null && node == null && list != null && list.Count == 1)
				node = list[0] as INode;
			if (node != null)
			{
				status = CommandStatus.Succeeded;
				command.Enabled = node.BrowseObject != null && GetHierarchyProperty(node.ParentHierarchy, "AllowProperties");
				command.Visible = command.Enabled;
				command.Text = UtilsSR.PropertiesCaption;
			}
			else
			{
				status = CommandStatus.Succeeded;
				command.Visible = command.Enabled = false;
			}
		}

		private void Properties_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			OnPropertiesInvoke(command, ref status, instance);
		}

		#endregion
	}
}
