/*
 * Declares the contracts for trees shown in hierarchy windows. A node exposes its text, icons,
 * font, parent links and an optional nested hierarchy. The hierarchy returns children per parent
 * node, deletes nodes and runs refreshes through a StartRefresh/StopRefresh pair with an
 * IsRefreshing flag. Event argument classes carry a node and its hierarchy, where a node was
 * added, or an error raised during an asynchronous operation together with the action a handler
 * chooses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Devart.Shell
{
	/// <summary>
	/// A node of a hierarchy (tree) shown in a hierarchy window.
	/// </summary>
	public interface INode
	{
		object NodeObject { get; }
		object BrowseObject { get; }
		IHierarchy NestedHierarchy { get; }
		string Text { get; }
		string ToolTip { get; }
		int IconIndex { get; }
		int OverlayIndex { get; }
		Image Image { get; }
		bool CanDeleteNode { get; }
		bool CanEditText { get; }
		string EditText { get; set; }
		bool HasDataObject { get; }
		bool HasNestedHierarchy { get; }
		/// <summary>
		/// Both parent links are settable, so they are assigned from outside the node.
		/// </summary>
		IHierarchy ParentHierarchy { get; set; }
		INode ParentNode { get; set; }
		bool IsAlwaysLeaf { get; }
		bool HasReferences { get; }
		bool IsExpanded { get; set; }
		Font Font { get; }
		bool AllowFilterChildren { get; }
		bool AllowCountChildren { get; }
		bool ConfirmDeleteNode();
		void OnDelete(bool deleteNodeObject);
		bool OnDoubleClick();
	}

	public interface IHierarchyDropSource
	{
		IDataObject CreateDataObject();
	}

	public interface IHierarchy
	{
		IHierarchyWindow HierarchyWindow { get; set; }
		IImageCollection Images { get; }
		bool IsRefreshing { get; }
		void StartRefresh(INode node);
		void StartRefresh(INode node, bool force);
		void StopRefresh();
		/// <summary>
		/// Children can be read as a whole non-generic list, or one at a time through GetChild and
		/// GetChildCount.
		/// </summary>
		IList GetChildren(INode parentNode);
		INode GetChild(INode parentNode, int childIndex);
		int GetChildCount(INode parentNode);
		void DeleteNode(INode node);
		void UpdateNodeStatus(INode node);
	}

	public interface IProject : IHierarchy
	{
		bool IsLocked { get; }
	}

	public interface IHierarchyWindow
	{
		IList<INode> SelectedNodes { get; }
		bool IsNodeSelected(INode node);
		void DeleteNode(INode node);
		void EditNodeText(INode node);
	}

	public interface IFileSystemObject
	{
		string Path { get; set; }
		string Name { get; set; }
		bool Exists { get; }
		IFileSystemObject Parent { get; set; }
	}

	public interface IPropertyProvider
	{
		object GetProperty(string propertyName);
		void SetProperty(string propertyName, object value);
		bool IsPropertySupported(string propertyName);
	}

	public enum HierarchyErrorAction
	{
		CancelOperation,
		RepeatAction,
		Skip
	}

	public class NodeEventArgs : EventArgs
	{
		/// <summary>
		/// The hierarchy is typed as object rather than IHierarchy.
		/// </summary>
		public NodeEventArgs(object hierarchy, INode node)
		{
			Hierarchy = hierarchy;
			Node = node;
		}

		public object Hierarchy { get; private set; }
		public INode Node { get; private set; }
	}

	public class NodeAddedEventArgs : NodeEventArgs
	{
		/// <summary>
		/// The base constructor takes the hierarchy and the added node; parentNode and
		/// prevSiblingNode give its place among its siblings.
		/// </summary>
		public NodeAddedEventArgs(object hierarchy, INode parentNode, INode prevSiblingNode, INode node)
			: base(hierarchy, node)
		{
			ParentNode = parentNode;
			PrevSiblingNode = prevSiblingNode;
		}

		public INode ParentNode { get; private set; }
		public INode PrevSiblingNode { get; private set; }
	}

	public class HierarchyAsyncErrorEventArgs : AsyncExceptionEventArgs
	{
		public HierarchyAsyncErrorEventArgs(IAsyncOperation asyncOperation, Exception exception, bool canContinue, bool abortedByUser, INode node)
			: base(asyncOperation, exception)
		{
			CanContinue = canContinue;
			AbortedByUser = abortedByUser;
			Node = node;
			// A handler that leaves ErrorAction untouched gets CancelOperation; it is the only
			// settable property, so it is how a handler answers the error.
			ErrorAction = HierarchyErrorAction.CancelOperation;
		}

		public bool CanContinue { get; private set; }
		public bool AbortedByUser { get; private set; }
		public INode Node { get; private set; }
		public HierarchyErrorAction ErrorAction { get; set; }
	}

	public interface IImageCollection : IDisposable
	{
		object Images { get; }
		Image this[int index] { get; }
		int Count { get; }
		Size ImageSize { get; set; }
		Color TransparentColor { get; set; }
		object Stream { get; set; }
		void Add(Image image);
		void Add(Image image, string key);
		void AddStrip(Image image);
		/// <summary>
		/// Looks up the keys given through Add(image, key).
		/// </summary>
		int IndexOfKey(string key);
		void Clear();
	}
}
