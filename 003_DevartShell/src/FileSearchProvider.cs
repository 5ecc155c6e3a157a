/*
 * Hands out one search target at a time for a find-in-files run over the semicolon-separated paths
 * of the current folder set. GetNextTarget takes the next path. A file becomes either the search
 * target of an editor that already has it open or a new FileItem. A directory is expanded through
 * FilesEnumerator, once per file mask, with or without subfolders. The walk position lives in
 * folderList, currentIndex and filesIterator, and current holds the target in use; a change to the
 * folders, the mask or the subfolder option resets the walk and rebuilds the list.
 */
using System.Collections.Generic;
using System.IO;

namespace Devart.Shell
{
    public class FileSearchProvider : ITextSearchProviderEx
    {
        #region FilesEnumerator

        /// <summary>
        /// Chains Directory.EnumerateFiles runs, one per mask, so the files of every mask come out
        /// as one sequence.
        /// </summary>
        private class FilesEnumerator : IEnumerator<string>
        {
            public FilesEnumerator(string folder, string mask, bool includeSubfolders)
            {
                this.folder = folder;
                // A null or empty mask searches all files; "*.cs; *.txt" becomes "*.cs" and "
                // *.txt", and each is trimmed when its run starts.
                this.masks = string.IsNullOrEmpty(mask) ? new[] {"*"} : mask.Split(';');
                this.option = includeSubfolders ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
            }

            public string Current
            {
                get
                {
                    // Before the first MoveNext and after Reset there is no run, so Current is
                    // null instead of throwing.
                    if (iterator == null)
                        return null;
                    return iterator.Current;
                }
            }

            public void Dispose()
            {
                Reset();
            }

            object System.Collections.IEnumerator.Current
            {
                get
                {
                    if (iterator == null)
                        return null;
                    return iterator.Current;
                }
            }

            public bool MoveNext()
            {
                // The run for a mask is created only on the first MoveNext for it, so building the
                // enumerator touches no disk.
                if (iterator == null)
                    iterator = Directory.EnumerateFiles(folder, masks[currentMask].Trim(), option).GetEnumerator();
                bool result = iterator.MoveNext();
                // When one mask runs out and masks remain, the run is dropped and MoveNext calls
                // itself on the next mask, which also passes over masks that match no files.
                if (!result && ++currentMask < masks.Length)
                {
                    this.iterator = null;
                    return MoveNext();
                }
                return result;
            }

            public void Reset()
            {
                currentMask = 0;
                if (iterator != null)
                    iterator.Dispose();
                this.iterator = null;
            }

            private string folder;
            private string[] masks;
            private SearchOption option;
            private IEnumerator<string> iterator;
            private int currentMask;
        }

        #endregion

        /// <summary>
        /// The folder list is built at once from the parameters, and later parameter changes and
        /// closed documents reach the two subscribed handlers.
        /// </summary>
        public FileSearchProvider(IFindReplaceParameters parameters)
        {
            this.parameters = parameters;
            UpdateFolders();
            this.parameters.Changed += new System.EventHandler<FindReplaceParametersChangedEventArgs>(parameters_Changed);
            ServiceManager.Documents.DocumentClosed += new DocumentEventHandler(Documents_DocumentClosed);
        }

        /// <summary>
        /// Counts the existing files handed out since the last Reset, including those served
        /// through an open editor.
        /// </summary>
        public int ItemCount { get { return this.filesProcessed; } }
        public ITextSearchProvider NextTarget
        {
            get
            {
                // Each read moves the walk on by one target, so reading twice skips one; null
                // comes back once all paths are used.
                Current = GetNextTarget();
                return current;
            }
        }

        public ITextSearchProvider SearchTarget
        {
            get
            {
                // With no current target the walk restarts from the first path, and its first
                // target becomes current.
                if (current == null)
                    Reset();
                if (current == null)
                    return NextTarget;
                return current;
            }
        }

        public bool ChangeTarget(ITextSearchProvider target)
        {
            // The given provider's own target becomes current, but the walk position is kept, so
            // the next NextTarget goes on from where it was.
            Current = target.SearchTarget;
            return true;
        }

        public void Reset()
        {
            currentIndex = 0;
            filesProcessed = 0;
            this.filesIterator = null;
            Current = null;
        }

        #region Private

        private ITextSearchProvider Current
        {
            set
            {
                // Setting the same value does nothing, so a kept item is not disposed; only a
                // FileItem being replaced is disposed, and editor targets are left alone.
                if (current == value)
                    return;
                var fileItem = current as Devart.Shell.Utils.FileItem;
                if (fileItem != null)
                    fileItem.Dispose();
                current = value;
            }
        }

        private ITextSearchProvider GetNextTarget()
        {
            string fileName = null;
            // A directory run in progress is drained before the next path of the list is taken.
            if (this.filesIterator != null && this.filesIterator.MoveNext())
                fileName = this.filesIterator.Current;
            else if (this.folderList != null && this.currentIndex < this.folderList.Count)
                fileName = this.folderList[this.currentIndex++];
            if (fileName == null)
                return null;

            // Paths naming neither a file nor a directory, and directories with no matching files,
            // are passed over by calling this method again. For "a;b.txt" with a a directory, the
            // files of a come first, then b.txt.
            if (File.Exists(fileName))
            {
                filesProcessed++;
                var openedFile = GetOpenedFileProvider(fileName);
                // A file already open in an editor is searched through the editor's target, and it
                // is still counted as processed.
                if (openedFile != null)
                    return openedFile;
                return new Devart.Shell.Utils.FileItem(fileName, 0);
            }
            else if (Directory.Exists(fileName))
            {
                filesIterator = new FilesEnumerator(fileName, this.parameters.FileMask, this.includeSubFolders);
                return GetNextTarget();
            }
            else
                return GetNextTarget();
        }

        private ITextSearchProvider GetOpenedFileProvider(string fileName)
        {
            // Off the UI thread no editor is asked, so the file is searched from disk as a new
            // FileItem.
            if (ServiceManager.SyncInvoke.InvokeRequired)
                return null;
            var document = ServiceManager.Documents.FindDocument(fileName);
            if (document != null && document.Window != null && document.Window.ActiveView != null && document.Window.ActiveView.Control != null)
            {
                var searchprovider = document.Window.ActiveView.Control as ITextSearchProvider;
                if (searchprovider != null)
                    return searchprovider.SearchTarget;
            }
            return null;
        }

        private void UpdateFolders()
        {
            // Cached so parameters_Changed can tell whether the walk must start over.
            this.allowedTypes = this.parameters.FileMask;
            this.folders = this.parameters.CurrentFolderSet != null ? this.parameters.CurrentFolderSet.Folders : null;
            this.includeSubFolders = (this.parameters.Options & FindReplaceOptions.SubFolders) != 0;
            if (!string.IsNullOrEmpty(folders))
                folderList = new List<string>(this.folders.Split(';'));
        }

        private void parameters_Changed(object sender, System.EventArgs e)
        {
            var newFolders = this.parameters.CurrentFolderSet != null ? this.parameters.CurrentFolderSet.Folders : null;
            // Only a real change to the folders or the mask (both compared without case) or to the
            // subfolder flag resets the walk; other parameter changes keep its position.
            if (string.Compare(this.folders, newFolders, true, ServiceManager.OriginalCulture) != 0 || string.Compare(this.allowedTypes, this.parameters.FileMask, true, ServiceManager.OriginalCulture) != 0 || this.includeSubFolders != ((this.parameters.Options & FindReplaceOptions.SubFolders) != 0))
            {
                Reset();
                UpdateFolders();
            }
        }

        private void Documents_DocumentClosed(IDocument document)
        {
            var searchProvider = document.Window.ActiveView != null ? document.Window.ActiveView.Control as ITextSearchProvider : null;
            // When the editor of the current target closes, the walk moves to the next target; the
            // field is set directly, so the Current setter's disposal does not run.
            if (searchProvider != null && searchProvider.SearchTarget == current)
                current = GetNextTarget();
        }

        private IFindReplaceParameters parameters;
        private string folders;
        private string allowedTypes;
        private bool includeSubFolders;
        private List<string> folderList;
        /// <summary>
        /// Index of the next path in folderList to take.
        /// </summary>
        private int currentIndex;
        private int filesProcessed;
        private IEnumerator<string> filesIterator;
        private ITextSearchProvider current;
        #endregion
    }
}
