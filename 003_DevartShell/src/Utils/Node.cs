/*
 * Default tree node that wraps an arbitrary object for a hierarchy view. Its text, tooltip, edit
 * text, drag data and sort key all come from the wrapped object's ToString. Most capabilities are
 * switched off by virtual members that return fixed values, so subclasses override only what they
 * support. Parent and child links are plain settable fields, and OnDelete unlinks the node from
 * its parent's Nodes list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace Devart.Shell.Utils
{
	public class Node : INode, IHierarchyDropSource, IComparable
	{
		private IHierarchy hierarchy;
		private object nodeObject;
		private IList nodes;
		private INode parentNode;
		private bool canDeleteNode;
		private bool isExpanded = false;

		/// <summary>
		/// -1 means no icon or no overlay. invalidIconIndex is used only while IsValid is false.
		/// </summary>
		protected int iconIndex = -1;
		protected int invalidIconIndex = -1;
		protected int overlayIndex = -1;
		private bool isAlwaysLeaf = true;
		/// <summary>
		/// Never changed here; subclasses report validity by overriding IsValid.
		/// </summary>
		private bool isValid = true;
		protected string confirmDropText = String.Empty;

		public Node(object nodeObject)
		{
			// Goes through the virtual setter, so a subclass override runs before the subclass
			// constructor body.
			this.NodeObject = nodeObject;
		}

		#region INode Members

		[Browsable(false)]
		public virtual object NodeObject
		{
			get { return nodeObject; }
			set { nodeObject = value; }
		}

		[Browsable(false)]
		public virtual IList Nodes
		{
			get { return nodes; }
			set { nodes = value; }
		}

		[Browsable(false)]
		public INode ParentNode
		{
			get { return parentNode; }
			set { parentNode = value; }
		}

		protected virtual bool IsValid
		{
			get
			{
				return isValid;
			}
		}

		#endregion

		#region IBrowsableNode Members
		[Browsable(false)]
		public virtual object BrowseObject
		{
			get { return null; }
		}
		#endregion

		#region IHierarchyNode Members
		[Browsable(false)]
		public virtual IHierarchy NestedHierarchy
		{
			get { return null; }
		}
		#endregion

		#region INodeWithText Members
		[Browsable(false)]
		public virtual string Text
		{
			// Throws NullReferenceException when no object is wrapped.
			get { return nodeObject.ToString(); }
		}

		[Browsable(false)]
		public virtual string ToolTip
		{
			get { return this.Text; }
		}
		#endregion

		#region INodeWithImage Members
		[Browsable(false)]
		public virtual int IconIndex
		{
			get
			{
				// An invalid node with an invalid icon set shows that icon and no overlay. If no
				// invalid icon is set, the normal icon and overlay stay.
				if (!this.IsValid && invalidIconIndex >= 0)
					return invalidIconIndex;
				return iconIndex;
			}
		}

		[Browsable(false)]
		public virtual int OverlayIndex
		{
			get
			{
				if (!this.IsValid && invalidIconIndex >= 0)
					return -1;
				return overlayIndex;
			}
		}

		[Browsable(false)]
		public virtual Image Image
		{
			get { return null; }
		}
		#endregion

		#region IDeletableNode Members
		[Browsable(false)]
		public virtual bool CanDeleteNode
		{
			get { return canDeleteNode; }
            set { canDeleteNode = value; }
		}
		#endregion

		#region IEditableNode Members
		[Browsable(false)]
		public virtual bool CanEditText
		{
			get { return false; }
		}

		[Browsable(false)]
		public virtual string EditText
		{
			get { return this.Text; }
			// Setting always throws, consistent with CanEditText returning false.
			set { throw new Exception("The method or operation is not implemented."); }
		}
		#endregion

		#region IHierarchyDataSourceNode Members
		[Browsable(false)]
		public virtual bool HasDataObject
		{
			get { return true; }
		}
		#endregion

		#region IHierarchyParentNode Members
		[Browsable(false)]
		public virtual bool HasNestedHierarchy
		{
			get { return false; }
		}
		#endregion

		#region IHierarchyChildNode Members
		[Browsable(false)]
		public virtual IHierarchy ParentHierarchy
		{
			get
			{
				return this.hierarchy;
			}
			set
			{
				this.hierarchy = value;
			}
		}
		#endregion

		#region INodeExtended Members
		[Browsable(false)]
		public bool IsAlwaysLeaf
		{
			get { return isAlwaysLeaf; }
			set { isAlwaysLeaf = value; }
		}

		[Browsable(false)]
		public virtual bool HasReferences
		{
			get { return false; }
		}
		#endregion

		#region IClientProperties Members
		[Browsable(false)]
		public bool IsExpanded
		{
			get { return isExpanded; }
			set { isExpanded = value; }
		}

		[Browsable(false)]
		public System.Drawing.Font Font
		{
			get { return VisualStyleConstants.FontUI; }
		}

		#endregion

		#region INodeWithChildren Members

		[Browsable(false)]
		public virtual bool AllowFilterChildren
		{
			get { return false; }
		}

		[Browsable(false)]
		public virtual bool AllowCountChildren
		{
			get { return false; }
		}
		#endregion

		#region INode Members

		public virtual bool ConfirmDeleteNode()
		{
			return true;
		}

		public virtual IDataObject CreateDataObject()
		{
			// Drag and clipboard data is the node text in the Text format.
			return new DataObject(DataFormats.Text, this.Text);
		}

		public virtual void OnDelete(bool deleteNodeObject)
		{
			// The parent is cast to Node, so another INode implementation as parent throws
			// InvalidCastException. Only the list entry is removed; this node's ParentNode stays
			// set.
			if (this.ParentNode != null && ((Node)ParentNode).Nodes != null)
				((Node)ParentNode).Nodes.Remove(this);
		}

		public virtual bool OnDoubleClick()
		{
			return false;
		}
		#endregion

		#region IComparable Members

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		public int CompareTo(object obj)
		{
			// A non-node, or a node wrapping null, gives -1, so this node sorts before it.
			// Otherwise ordering uses culture-sensitive, case-sensitive comparison of the wrapped
			// objects' text.
			if (!(obj is INode) || ((INode)obj).NodeObject == null)
				return -1;
			return String.Compare(NodeObject.ToString(), ((INode)obj).NodeObject.ToString());
		}

		#endregion
	}
}
