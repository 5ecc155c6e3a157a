/*
 * Represents a folder, either on disk or virtual, as a tree node whose collection holds its child
 * file-system objects. The hierarchy view reads its node properties. Setting EditText calls
 * Rename, which validates the name, moves the real directory, rewrites descendant paths through
 * ChangePath and reinserts the folder in its parent at the position GetPosition picks.
 * AddNewFolder and Rename both need ParentHierarchy set, and Rename also needs ParentNode to be a
 * FolderItem.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Devart.Shell.Interfaces;

namespace Devart.Shell.Utils {
	public class FolderItem: CollectionBase, INode, IHierarchyDropSource, IFileSystemObject {
		private IHierarchy parentHierarchy;
		private INode parentNode;
		private bool isExpanded;
		private int overlayIndex;
		protected int iconIndex;
		private bool hasNodes;
		protected string name;
		private string folder;
		private DateTime modificationTime;
		private bool canDeleteNode;
		private bool canEditText;
		private bool isVirtual;
		protected string objectType;
		protected string dataFormat = "CF_FILESYSTEM_OBJECT";

		/// <summary>
		/// overlayIndex starts at 57 and becomes -1 only for virtual or existing folders, so a
		/// missing real folder keeps 57. CanEditText and HasDataObject both treat 57 as false.
		/// </summary>
		public FolderItem(string folder, bool isVirtual) {
			this.iconIndex = 39;
			this.overlayIndex = 57;
			this.isVirtual = isVirtual;
			// Trailing backslashes are stripped so GetFileName returns the last segment, for
			// example "C:\Data\" becomes "C:\Data" with name "Data". If GetFileName throws
			// ArgumentException, name stays null.
			this.folder = folder.TrimEnd('\\');
			if (isVirtual || Directory.Exists(folder)) {
				if (!isVirtual)
					this.modificationTime = Directory.GetLastWriteTime(folder);
				this.canDeleteNode = true;
				this.canEditText = true;
				this.overlayIndex = -1;
			}
			objectType = "FolderItem";
			try {
				this.name = System.IO.Path.GetFileName(this.folder);
			}
			catch (ArgumentException) {
			}
		}

		[Browsable(false)]
		public DateTime ModificationTime {
			get { return modificationTime; }
			set { modificationTime = value; }
		}

		[Browsable(false)]
		public new int Count {
			get { return base.Count; }
		}

		[Browsable(false)]
		public new int Capacity {
			get { return base.Capacity; }
		}

		[Browsable(false)]
		public bool HasNodes {
			get { return hasNodes; }
			set { hasNodes = value; }
		}

		[Browsable(false)]
		public object this[int index] {
			get {
				lock (this.List.SyncRoot) {
					return this.InnerList[index];
				}
			}
		}

		[Browsable(false)]
		public bool AllowFilterChildren {
			get { return false; }
		}

		[Browsable(false)]
		public bool AllowCountChildren {
			get { return false; }
		}

		/// <summary>
		/// Returns the index that keeps folders before files and orders items of the same type by
		/// name. Inserting folder "B" into [folder A, folder C, file x] skips A because "B" is not
		/// less than "A", then returns 1 at C. An equal name never matches, so an item already in
		/// the list does not stop at itself. If nothing matches, the result is Count.
		/// </summary>
		public int GetPosition(IFileSystemObject item) {
			bool isFolderItem = item is FolderItem;
			for (int i = 0; i < Count; i++) {
				if (isFolderItem && this[i] is FileItem)
					return i;
				if (this[i].GetType() == item.GetType() && String.Compare(item.Name, ((IFileSystemObject)this[i]).Name) < 0)
					return i;
			}
			return Count;
		}

		public int Add(IFileSystemObject item) {
			int RetVal;
			lock (this.List.SyncRoot) {
				RetVal = this.InnerList.Add(item);
			}
			return RetVal;
		}

		public void AddRange(ICollection list) {
			lock (this.List.SyncRoot) {
				this.InnerList.AddRange(list);
			}
		}

		/// <summary>
		/// Two items are equal when they have the same runtime type, case-sensitive path and
		/// modification time. Virtual folders never read the disk time, so they compare by path
		/// alone.
		/// </summary>
		public override bool Equals(object obj) {
			return (this == obj) || (obj != null) && (this.GetType() == obj.GetType()) && (this.Path == ((FolderItem)obj).Path) && (DateTime.Compare(modificationTime, ((FolderItem)obj).modificationTime) == 0);
		}

		/// <summary>
		/// Equal items share Path and modificationTime, so they get the same hash.
		/// </summary>
		public override int GetHashCode() {
			// The hash comes from the same fields that Equals compares.
			return (this.Path == null ? 0 : this.Path.GetHashCode()) ^ modificationTime.GetHashCode();
		}

		public new void Remove(object item) {
			InnerList.Remove(item);
		}

		/// <summary>
		/// A null item is ignored. In a virtual folder, any item whose name matches a child folder,
		/// ignoring case, is rejected, and the root gets its own message because its Path is empty.
		/// </summary>
		public void Insert(int index, IFileSystemObject item) {
			if (item != null) {
				if (isVirtual && (ContainsFolderByName(item.Name))) {
					string message;
					if (Path == "")
						message = string.Format(UtilsSR.FolderAlreadyExistsInRoot, item.Name);
					else
						message = string.Format(UtilsSR.FolderAlreadyExists, item.Name, Path);
					throw new MessageException(message);
				}
				InnerList.Insert(index, item);
			}
		}

		/// <summary>
		/// Copies only path, name, parents and overlay. Children, icon, flags and isVirtual stay as
		/// they are on the target.
		/// </summary>
		public void CopyTo(FolderItem newFolder) {
			newFolder.folder = folder;
			newFolder.name = name;
			newFolder.parentHierarchy = parentHierarchy;
			newFolder.parentNode = parentNode;
			newFolder.overlayIndex = overlayIndex;
		}

		public virtual void CreateChildren(IList list) {
		}

		/// <summary>
		/// Recursively rebuilds descendant paths from folderItem's current Path. With Path "A\B",
		/// child "C" becomes "A\B\C", and then C's own children are rebuilt. In a virtual folder
		/// only child folders are rewritten, and file paths are left unchanged.
		/// </summary>
		public void ChangePath(FolderItem folderItem) {
			string pathPrefix = folderItem.Path;
			if (pathPrefix != "")
				pathPrefix = pathPrefix + System.IO.Path.DirectorySeparatorChar;
			foreach (IFileSystemObject item in folderItem) {
				if (!isVirtual || item is FolderItem) {
					item.Path = pathPrefix + item.Name;
					if (item is FolderItem)
						ChangePath(item as FolderItem);
				}
			}
		}

		public void AddNewFolder() {
			// A folder that no longer exists gets the 57 overlay, which makes it non-editable, and
			// no child is created.
			if (!Exists) {
				overlayIndex = 57;
				return;
			}
			// Probes NewFolder1, NewFolder2 and so on until a name is free, checking the disk for
			// real folders and the child list for virtual ones. At the root the path is just
			// "NewFolder1", with no leading separator.
			int i = 1;
			string path = "";
			while (true) {
				path = Path;
				if (path != "")
					path += System.IO.Path.DirectorySeparatorChar;
				path = path + "NewFolder" + i;
				bool exists = isVirtual ? ContainsItemByPath(path) : Directory.Exists(path);
				if (!exists)
					break;
				i++;
			}
			// A real folder is created on disk before its node exists. A virtual one only has its
			// path length checked.
			try {
				if (!isVirtual)
					Directory.CreateDirectory(path);
				else if (path.Length > 259)
					throw new MessageException(UtilsSR.FolderNameTooLong);

				FolderItem fi = CreateNewFolder(path);
				fi.IsExpanded = true;
				fi.ParentNode = this;
				// The new node is added through the hierarchy, then put into text editing so the
				// user can name it at once. Any failure here goes to
				// ServiceManager.HandleException and is not rethrown.
				INode newNode = ((HierarchyBase)parentHierarchy).AddObject(fi);
				if (parentHierarchy.HierarchyWindow != null)
					parentHierarchy.HierarchyWindow.EditNodeText(newNode);
				ParentHierarchy.UpdateNodeStatus(this);
			}
			catch (Exception ex) {
				ServiceManager.HandleException(this, ex);
			}
		}

		protected virtual FolderItem CreateNewFolder(string path) {
			return new FolderItem(path, isVirtual);
		}

		/// <summary>
		/// Only virtual names go through FileUtils validation. For real folders, invalid names
		/// surface as errors from Directory.Move.
		/// </summary>
		protected virtual void Rename(string text) {
			if (isVirtual)
				FileUtils.IsDirectoryNameValid(text, true, UtilsSR.InvalidFolderName);
			// The new path keeps everything up to the last separator and replaces the final
			// segment. A path with no separator becomes just the new text, for example "Data"
			// renamed to "Db" gives "Db".
			int separatorIndex = folder.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
			string newPath = "";
			if (separatorIndex > -1)
				newPath = folder.Substring(0, separatorIndex) + System.IO.Path.DirectorySeparatorChar;
			newPath += text;
			if (newPath.Length > 259)
				throw new MessageException(UtilsSR.FolderNameTooLong);

			// ParentNode must be a FolderItem here, because the duplicate check and the reordering
			// below use its list.
			FolderItem parentFolder = (FolderItem)ParentNode;
			// Disk errors are rethrown as MessageException so the caller sees the system message.
			// Virtual folders instead reject a new path that already exists among their siblings,
			// ignoring case.
			if (!isVirtual) {
				try {
					Directory.Move(Path, newPath);
				}
				catch (Exception ex) {
					throw new MessageException(ex.Message, ex);
				}
			}
			else if (parentFolder.ContainsItemByPath(newPath)) {
				string message;
				if (parentFolder.Path == "")
					message = string.Format(UtilsSR.FolderAlreadyExistsInRoot, text);
				else
					message = string.Format(UtilsSR.FolderAlreadyExists, text, parentFolder.Path);
				throw new MessageException(message);
			}

			// The folder is removed before the rename so that GetPosition and Insert see the
			// sibling list without it. It then gets its new name and path, its descendants are
			// re-pathed, and it is reinserted in sorted order. OnNodeMoved runs only when the
			// index changed, and passes the preceding sibling, or null at index 0.
			int oldPos = parentFolder.GetPosition(this);
			parentFolder.Remove(this);
			name = text;
			folder = newPath;
			ChangePath(this);
			int newPos = parentFolder.GetPosition(this);
			parentFolder.Insert(newPos, this);
			int afterPos = parentFolder.GetPosition(this);
			if (oldPos != afterPos) {
				INode prevNode = null;
				if (newPos != 0)
					prevNode = (INode)parentFolder[newPos - 1];
				((HierarchyBase)parentHierarchy).OnNodeMoved(parentNode, prevNode, this);
			}
			parentHierarchy.UpdateNodeStatus(this);
		}

		/// <summary>
		/// Compares paths without regard to case.
		/// </summary>
		bool ContainsItemByPath(string path) {
			foreach (IFileSystemObject item in this) {
				if (String.Compare(item.Path, path, true) == 0)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Matches only child folders, and compares names without regard to case.
		/// </summary>
		bool ContainsFolderByName(string name) {
			foreach (IFileSystemObject item in this) {
				if ((item is FolderItem) && String.Compare(item.Name, name, true) == 0)
					return true;
			}
			return false;
		}
		#region INode Members

		[Browsable(false)]
		public object BrowseObject {
			get {
				return BrowseComponentBuilder.GetBrowseComponent(objectType, this, Name);
			}
		}

		[Browsable(false)]
		public IHierarchy NestedHierarchy {
			get { return null; }
		}

		[Browsable(false)]
		public INode ParentNode {
			get { return parentNode; }
			set { parentNode = value; }
		}

		[Browsable(false)]
		public object NodeObject {
			get { return this; }
		}

		[Browsable(false)]
		public string Text {
			get {
				return name;
			}
		}

		[Browsable(false)]
		public string ToolTip {
			get { return Text; }
		}

		[Browsable(false)]
		public int IconIndex {
			get { return iconIndex; }
		}

		[Browsable(false)]
		public Image Image {
			get { return null; }
		}

		[Browsable(false)]
		public int OverlayIndex {
			get { return overlayIndex; }
			set { overlayIndex = value; }
		}

		[Browsable(false)]
		public virtual bool CanDeleteNode {
			get { return canDeleteNode; }
			set { canDeleteNode = value; }
		}

		[Browsable(false)]
		public virtual bool CanEditText {
			// Editing needs a folder that has no 57 overlay, still exists and has canEditText set.
			get { return overlayIndex != 57 && Exists && canEditText; }
			set { canEditText = value; }
		}

		[Browsable(false)]
		public string EditText {
			get { return name; }
			set {
				// Trailing whitespace is trimmed. An empty result or an unchanged name returns
				// without calling Rename, so an edit that changes nothing leaves disk and tree
				// alone.
				string newFolderName = value.TrimEnd();
				if (newFolderName == String.Empty || name == newFolderName)
					return;
				Rename(newFolderName);
			}
		}

		[Browsable(false)]
		public virtual bool HasDataObject {
			get { return !(overlayIndex == 57); }
		}

		[Browsable(false)]
		public bool HasNestedHierarchy {
			get { return false; }
		}

		[Browsable(false)]
		public IHierarchy ParentHierarchy {
			get { return parentHierarchy; }
			set { parentHierarchy = value; }
		}

		[Browsable(false)]
		public bool IsAlwaysLeaf {
			get { return false; }
		}

		[Browsable(false)]
		public bool HasReferences {
			get { return false; }
		}

		[Browsable(false)]
		public bool IsExpanded {
			get { return isExpanded; }
			set { isExpanded = value; }
		}
		[Browsable(false)]
		public Font Font {
			get { return VisualStyleConstants.FontUI; }
		}

		public virtual bool ConfirmDeleteNode() {
			return ServiceManager.Messages.AskQuestion(null, String.Format(UtilsSR.AskFolderDelete, Name));
		}

		#endregion

		#region IHierarchyDropSource Members

		/// <summary>
		/// The drag data carries this object under dataFormat and the folder path as Unicode text.
		/// </summary>
		public virtual IDataObject CreateDataObject() {
			IDataObject data = new DataObject(dataFormat, this);
			data.SetData(DataFormats.UnicodeText, Path);
			return data;
		}

		/// <summary>
		/// Only a real folder with deleteNodeObject true is removed from disk, but the node always
		/// leaves its parent's list. If the disk delete throws, the node stays in the list.
		/// </summary>
		public void OnDelete(bool deleteNodeObject) {
			if (!isVirtual) {
				if (deleteNodeObject)
					DeleteDirectory(Path);
			}
			((FolderItem)ParentNode).Remove(this);
		}

		/// <summary>
		/// Deletes depth-first, because Directory.Delete needs an empty folder. Read-only files are
		/// set to Normal first so File.Delete can remove them. The first failure stops the walk and
		/// is rethrown as MessageException.
		/// </summary>
		void DeleteDirectory(string directory) {
			try {
				string[] items = Directory.GetFileSystemEntries(directory);
				foreach (string item in items) {
					if (Directory.Exists(item))
						DeleteDirectory(item);
					else {
						if ((File.GetAttributes(item) & FileAttributes.ReadOnly) > 0)
							File.SetAttributes(item, FileAttributes.Normal);
						File.Delete(item);
					}
				}
				Directory.Delete(directory);
			}
			catch (Exception e) {
				throw new MessageException(e.Message, e);
			}
		}

		public bool OnDoubleClick() {
			return false;
		}

		#endregion

		#region IFileSystemObject Members

		public virtual string Path {
			get {
				return folder;
			}
			set {
				folder = value;
			}
		}

		[Browsable(false)]
		public string Name {
			get {
				return name;
			}
			set {
				name = value;
			}
		}

		[Browsable(false)]
		public bool Exists {
			// A virtual folder always counts as existing, and a real one is checked on disk on
			// every read.
			get { return isVirtual || Directory.Exists(Path); }
		}

		[Browsable(false)]
		IFileSystemObject IFileSystemObject.Parent {
			get {
				// The parent is the same object as ParentNode, cast between the two interfaces.
				return (IFileSystemObject)ParentNode;
			}
			set {
				ParentNode = (INode)value;
			}
		}
		#endregion

	}

}
