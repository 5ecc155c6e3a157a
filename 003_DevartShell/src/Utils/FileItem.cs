/*
 * Represents a file on disk as a node in a file tree and also as a target for find and replace. As
 * a node it reports its name and path, renames or deletes the file, shows overlay 57 when the file
 * is missing and offers a drag data object. As a search target it runs FindTextInFileEngine over
 * the file's contents on disk: Find and FindNext share one engine kept until Dispose, while
 * FindAll and ReplaceAll use their own. ReplaceAll writes a temp file and swaps it in for the file
 * unless NoSave is set, and going to a result opens the file in an editor and hands the call on.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;

namespace Devart.Shell.Utils
{
    public class FileItem : Node, IFileSystemObject, ITextSearchProvider, ISearchable, IDisposable
    {
        public FileItem(string filePath, int iconIndex)
            : base(null)
        {
            NodeObject = this;
            this.iconIndex = iconIndex;
            this.path = filePath;
            // A missing file keeps the default modification time.
            if (Exists)
                ModificationTime = File.GetLastWriteTime(filePath);
            this.objectType = "FileItem";
        }

        public override bool Equals(object obj)
        {
            if (this == obj)
                return true;
            if(obj == null || GetType() != obj.GetType())
                return false;
            FileItem item = (FileItem)obj;
            // Paths must match exactly, with case, and the stored modification times must match; a
            // subclass never equals a plain FileItem because the types must be the same.
            return string.Equals(this.Path, item.Path) && DateTime.Compare(this.modificationTime, item.modificationTime) == 0;
        }

        public override int GetHashCode()
        {
            // The hash comes from the same fields that Equals compares.
            return (this.Path == null ? 0 : this.Path.GetHashCode()) ^ this.modificationTime.GetHashCode();
        }

        [Browsable(false)]
        public DateTime ModificationTime{ get => modificationTime;
          set => modificationTime = value; }
        /// <summary>
        /// The search engine is not copied, so the copy starts with no search in progress.
        /// </summary>
        public virtual void CopyTo(FileItem newFileItem)
        {
            newFileItem.modificationTime = this.modificationTime;
            newFileItem.path = this.path;
            newFileItem.name = this.name;
            newFileItem.overlayIndex = this.overlayIndex;
            newFileItem.ParentHierarchy = this.ParentHierarchy;
            newFileItem.ParentNode = this.ParentNode;
        }

        public override string ToString()
        {
            return this.Name;
        }

        protected virtual void Rename(string text)
        {
            // The new name stays in the same directory, and a name that gives the same path does
            // nothing.
            string newPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(this.path), text);
            if (this.path == newPath)
                return;
            // The file is moved only when it exists; for a missing file only the path and name
            // change. Move errors come back as MessageException.
            if (CanEditText)
            {
                try
                {
                    File.Move(this.path, newPath);
                }
                catch (Exception ex)
                {
                    throw new MessageException(ex.Message, ex);
                }
            }
            this.path = newPath;
            this.name = System.IO.Path.GetFileName(this.path);
            ParentHierarchy.UpdateNodeStatus(this);
        }

        [Browsable(false)]
        public override object BrowseObject
        {
            get
            {
                return BrowseComponentBuilder.GetBrowseComponent(this.objectType, this, this.Name);
            }
        }

        [Browsable(false)]
        public override bool CanDeleteNode
        {
            get { return true; }
        }

        [Browsable(false)]
        public override bool CanEditText
        {
            get
            {
                return Exists;
            }
        }

        [Browsable(false)]
        public override bool HasDataObject
        {
            // A missing file reports overlay 57, so it offers no data object.
            get { return OverlayIndex != 57;  }
        }

        [Browsable(false)]
        public override string EditText
        {
            get
            {
                return this.name;
            }
            set
            {
                // Trailing spaces are cut, and an empty or unchanged name is ignored.
                string text = value.TrimEnd();
                if (text == string.Empty || name == text)
                    return;
                Rename(text);
            }
        }

        [Browsable(false)]
        public override int OverlayIndex
        {
            get
            {
                if (!Exists)
                    return 57;
                return overlayIndex;
            }
        }

        public override IDataObject CreateDataObject()
        {
            // The item goes under the custom format, and its path as Unicode text for drop targets
            // that take plain text.
            IDataObject dataObj = new DataObject(this.dataFormat, this);
            dataObj.SetData(DataFormats.UnicodeText, this.Path);
            return dataObj;
        }

        public override void OnDelete(bool deleteNodeObject)
        {
            // The node leaves its parent FolderItem whether or not the file is deleted; a failed
            // delete throws before that, so the node stays.
            if (deleteNodeObject)
            {
                try
                {
                    // The ReadOnly attribute is cleared first, since File.Delete fails on
                    // read-only files.
                    if (Exists && (File.GetAttributes(path) & FileAttributes.ReadOnly) != 0)
                        File.SetAttributes(path, FileAttributes.Normal);
                    File.Delete(this.path);
                }
                catch (Exception ex)
                {
                    throw new MessageException(ex.Message, ex);
                }
            }
            ((FolderItem)ParentNode).Remove(this);
        }

        public virtual string Path
        {
            get { return this.path; }
            set { this.path = value; }
        }

        [Browsable(false)]
        public string Name
        {
            get
            {
                // Derived from the path on first read and then cached, so a later Path change does
                // not update it.
                if (string.IsNullOrEmpty(this.name))
                    this.name = System.IO.Path.GetFileName(this.Path);
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }
        [Browsable(false)]
        IFileSystemObject IFileSystemObject.Parent
        {
            get { return (IFileSystemObject)ParentNode; }
            set { ParentNode = (INode)value; }
        }

        [Browsable(false)]
        public virtual bool Exists
        {
            get
            {
                return File.Exists(Path);
            }
        }

        public void Dispose()
        {
            // Closes the file reader of the search begun by Find.
            if (engine != null)
                engine.Dispose();
            engine = null;
        }

        [Browsable(false)]
        public int ItemCount { get { return 1; } }

        [Browsable(false)]
        public ITextSearchProvider NextTarget { get { return null; } }

        [Browsable(false)]
        public ITextSearchProvider SearchTarget { get { return this; } }

        [Browsable(false)]
        public FindReplaceOperations SupportedOperations { get { return FindReplaceOperations.Find | FindReplaceOperations.ReplaceCurrent | FindReplaceOperations.ReplaceAll; } }

        [Browsable(false)]
        public string Moniker { get { return path; } }

        [Browsable(false)]
        public string DocumentView { get { return "Text"; } }

        [Browsable(false)]
        public Guid EditorFactoryId
        {
            get
            {
                // Files that FileUtils.IsSytaTorXmlFile accepts get a fixed editor factory id;
                // others get Guid.Empty.
                if (FileUtils.IsSytaTorXmlFile(path))
                    return new Guid("87A1D022-9A78-4341-A418-5832CAFB12AD");
                return Guid.Empty;
            }
        }

        [Browsable(false)]
        public string CurrentText
        {
            get
            {
                var editor = Editor;
                // Empty text when the file is not open in a text editor.
                return editor != null ? editor.CurrentText : string.Empty;
            }
        }

        [Browsable(false)]
        public ITargetSelection TargetSelection
        {
            get
            {
                var editor = Editor;
                return editor != null ? editor.TargetSelection : null;
            }
        }

        public bool Find(IFindReplaceParameters parameters)
        {
            // Each Find starts over from the top of the file with a new engine; FindNext goes on
            // with that engine and returns false before any Find.
            this.engine = new FindTextInFileEngine(this, parameters);
            return FindNext();
        }

        public bool FindAll(IFindReplaceParameters parameters, ISearchResultSet results)
        {
            using (var finder = new FindTextInFileEngine(this, parameters))
                return finder.FindAll(results);
        }

        public bool FindNext()
        {
            bool result = false;
            if (this.engine != null)
            {
                TextSpan match = this.engine.Find();
                result = !match.IsEmpty;
            }
            return result;
        }

        public void GoToResult(ISearchResult searchResult)
        {
            // The file is opened in an editor first; when no editor target can be found, nothing
            // happens.
            var editor = OpenEditor();
			if (editor != null)
			    editor.GoToResult(searchResult);
        }

        public void HighlightMatch(TextSpan matchSpan)
        {
            var editor = OpenEditor();
			if (editor != null)
			    editor.HighlightMatch(matchSpan);
        }

        public int MarkAll(IFindReplaceParameters parameters, bool clearPrevious)
        {
            return 0;
        }

        public bool ReplaceCurrent(IFindReplaceParameters parameters)
        {
            return false;
        }

        public int ReplaceAll(IFindReplaceParameters parameters, ISearchResultSet results)
        {
            int result = 0;
            // The rewritten lines go to a unique .tmp file in the temp directory.
            var modifiedFile = FileUtils.GetUniqueFileNameInTempDirectory(".tmp");

            using (var replacer = new FindTextInFileEngine(this, parameters))
                result = replacer.ReplaceAll(results, modifiedFile);
            // After cancellation the count is returned and the original file is left as it is.
            if (parameters.CancelRequested)
                return result;
            // The file is swapped only when something was replaced and NoSave is off, and a failed
            // swap reports 0 replacements; with NoSave the results point at the temp file.
            if (result > 0 && ((parameters.Options & FindReplaceOptions.NoSave) == 0) && !ReplaceFile(modifiedFile))
                result = 0;
            return result;
        }

        public void TrackResults(System.Collections.Generic.IList<ISearchResult> results)
        {
        }

        #region Private

        private const int BufferSize = 1000;

        private DateTime modificationTime;
        private string path;
        private string name;
        /// <summary>
        /// Clipboard format name under which CreateDataObject stores the item.
        /// </summary>
        protected string dataFormat = "CF_FILESYSTEM_OBJECT";
        protected string objectType;
        private FindTextInFileEngine engine;

        private ISearchable Editor
        {
            get
            {
                var doc = FindDocument();
                if (doc == null)
                    return null;
                // Only an editor whose control is both a text search provider and an ITextEditor
                // counts, and its search target is returned.
                var searchable = doc.Window.ActiveView.Control as ITextSearchProvider;
                if (searchable == null || !(searchable is ITextEditor))
                    return null;
                return searchable.SearchTarget as ISearchable;
            }
        }

        private IDocument FindDocument()
        {
            var doc = ServiceManager.Documents.FindDocument(path);
            if (doc == null)
                return null;
            // A restorable document is activated and looked up again, and the document found then
            // is returned.
            if (doc is IRestorableDocument)
            {
                doc.Window.Activate();
                doc = ServiceManager.Documents.FindDocument(path);
            }
            return doc;
        }

        private ISearchable OpenEditor()
        {
            var window = ServiceManager.UIShell.OpenEditor(this.path, this.DocumentView, this.EditorFactoryId);
            var editor = this.Editor;
            // The editor window is shown without taking focus, and only when the editor target was
            // found.
            if (window != null && editor != null)
                window.ShowNoActivate();
            return editor;
        }

        private bool ReplaceFile(string modifiedFile)
        {
            bool sourceExists = false;
            // The temp file is moved next to the target under its own name before File.Replace
            // swaps it in, with no backup copy.
            var destinationFilename = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(this.path), System.IO.Path.GetFileName(modifiedFile));
            try
            {
                File.Move(modifiedFile, destinationFilename);
                // Set before File.Replace so the moved file is deleted if the swap fails; after a
                // good swap it is gone, and the delete has nothing to do. Only IOException turns
                // into false, but other errors still pass through this cleanup.
                sourceExists = File.Exists(destinationFilename);
                File.Replace(destinationFilename, this.path, null);
                return true;
            }
            catch(IOException)
            {
                return false;
            }
            finally
            {
                if (sourceExists)
                    File.Delete(destinationFilename);
            }
        }

        #endregion
    }
}
