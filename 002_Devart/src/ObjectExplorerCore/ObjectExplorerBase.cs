/*
 * Provides the abstract base for a navigable Object Explorer. Subclasses supply the native
 * explorer, the root node hierarchy and the schema path builder. The base class finds the root
 * node by the server name in a connection string. It also rewrites a navigation path tree so that
 * its levels follow the explorer's folder layout before navigation walks it. The native explorer
 * object is fetched lazily and then cached.
 */
namespace ObjectExplorerCore
{
    using System;
    using System.Data.Common;
    using System.Collections.Generic;
    using System.Windows.Forms;

    using Devart.SytaTor.SqlServer.AddIn;

    using EnvDTE;
    using EnvDTE80;
    using System.Runtime.CompilerServices;
    using Devart.SytaTor.Vs;
    using NavigationPaths;

    /// <summary>
    /// Represents a navigable object explorer.
    /// </summary>
    internal abstract class ObjectExplorerBase : INavigableObjectExplorer
    {
        /// <summary>
        /// Filled on the first NativeExplorer call and reused after that.
        /// </summary>
        private object nativeObjectExplorer;
        private bool systemObjectMode = false;

        #region INavigableObjectExplorer interface

        /// <summary>
        /// Activates window.
        /// </summary>
        public abstract void ActivateWindow();

        /// <summary>
        /// Advises updates.
        /// </summary>
        /// <param name="sink"><see cref="INavigableObjectExplorerEvents"/> implementation.</param>
        /// <param name="cookie">Cookie.</param>
        public abstract void Advise(INavigableObjectExplorerEvents sink, out uint cookie);

        /// <summary>
        /// Enabled/Disables explorer service.
        /// </summary>
        public abstract bool Enabled { get; set; }

        /// <summary>
        /// Gets explorer service name.
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// Unudvises updates.
        /// </summary>
        /// <param name="cookie">Cookie.</param>
        public abstract void Unadvise(uint cookie);

        #endregion

        #region Abstract Members

        /// <summary>
        /// Gets root hierarchy.
        /// </summary>
        protected abstract INavigationHierarchy RootHierarchy { get; }

        /// <summary>
        /// Gets native object explorer;
        /// </summary>
        protected abstract object GetNativeObjectExplorer();

        /// <summary>
        /// Called only for Schema levels. It receives the Schema level and returns the node that
        /// takes over the children of the level three below it.
        /// </summary>
        protected abstract IExplorerNavigationPath BuildSchemaObjectPath(IExplorerNavigationPath path);

        #endregion

        /// <summary>
        /// Gets native object exploder object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected object NativeExplorer()
        {
            // If GetNativeObjectExplorer returns null, the cache stays empty and the next call
            // asks again.
            if (this.nativeObjectExplorer == null)
            {
                this.nativeObjectExplorer = this.GetNativeObjectExplorer();
            }

            return this.nativeObjectExplorer;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected DTE2 DteService()
        {
            // Reads the shared DTE instance from ServicesSupplier on every call; nothing is cached
            // here.
            return ServicesSupplier.Dte;
        }

        /// <summary>
        /// Gets/sets system object mode.
        /// </summary>
        public bool SystemObjectMode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.systemObjectMode; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.systemObjectMode = value; }
        }

        #region Virtual Members

        /// <summary>
        /// The base class returns -1; subclasses may override this value.
        /// </summary>
        public virtual int NodeExpandTimeout
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return -1; }
        }

        /// <summary>
        /// Gets root node by path value.
        /// </summary>
        /// <param name="path">Path.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual INavigationNode GetRootNode(IExplorerNavigationPath path)
        {
            // PathValue must be a string holding a connection string, or the cast throws.
            string nodeName = GetRootNodeName((string)path.PathValue);
            INavigationHierarchy hierarchy = this.RootHierarchy;
            int nodesCount = hierarchy.NodesCount;
            INavigationNode nearNode =  null;

            // An exact case-insensitive match returns at once. Otherwise the last node whose name
            // starts with nodeName is kept. For example, with nodeName "srv" and nodes "srv.a" and
            // "srv.b", the result is "srv.b". If nothing matches, the method returns null.
            if (nodesCount > 0)
            {
                for (int i = 0; i < nodesCount; i++)
                {
                    INavigationNode node = hierarchy.GetNode(i);

                    if (string.Equals(nodeName, node.Name, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return node;
                    }

                    if (node.Name.StartsWith(nodeName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        nearNode = node;
                    }
                }
            }

            return nearNode;
        }

        /// <summary>
        /// Expand search to folder indicator.
        /// </summary>
        /// <param name="path">Path.</param>
        /// <param name="curNode">Current node.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool NeedExpandSearchToFolder(IExplorerNavigationPath path, INavigationNode curNode)
        {
            // By default, only folder nodes widen the search.
            return curNode.IsFolder;
        }

        /// <summary>
        /// Rewrites the children of prevPath so the levels under currentPath match the explorer's
        /// folders. It returns true only when the current level is dropped entirely. Every branch
        /// reads currentPath.NextPath.NextPath, so currentPath must have a child.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool ConvertTypeNodeToObjectExplorerStructure(IExplorerNavigationPath prevPath, IExplorerNavigationPath currentPath)
        {
            if ((currentPath.PathValue).ToString() == "Schema"
                && currentPath.NextPath.NextPath != null)
            {
                // Schema case: the value two levels below becomes a new PathObjectType level and
                // replaces the first child of prevPath. Below it hangs the schema path, which
                // adopts the children of the level three below. currentPath then points at the new
                // level, so the folder mapping further down works on the type value.
                NavigationPath path = new NavigationPath();

                path.PathValue = currentPath.NextPath.NextPath.PathValue;
                path.PathType = "PathObjectType";
                prevPath.NextPath = path;
                var newSchemaPath = this.BuildSchemaObjectPath(currentPath);
                this.CopyPathes(newSchemaPath, currentPath.NextPath.NextPath.NextPath);
                path.NextPath = newSchemaPath;

                currentPath = path;
            }
            else if ((currentPath.PathValue).ToString() == "Server"
                && currentPath.NextPath.NextPath != null)
            {
                // Inserts a Catalogs folder two levels below currentPath; that folder takes over
                // the children of the level it replaces.
                var catalogs = ExpandNodeAndRetpathFromCurrentNode(currentPath, "Catalogs");

                if (catalogs.NextPath.NextPath != null && catalogs.NextPath.NextPath.NextPath != null
                    && catalogs.NextPath.NextPath.NextPath.NextPath != null)
                {
                    // The level four below Catalogs, which is six below currentPath, holds the
                    // object type. It is replaced by a LinkedServerTables level when the value is
                    // "Table", and by LinkedServerViews for any other value, and the replacement
                    // keeps the old level's children.
                    string type = (catalogs.NextPath.NextPath.NextPath.NextPath.PathValue).ToString();

                    var linkedServerTypePath = new NavigationPath();
                    linkedServerTypePath.PathValue = type == "Table" ? "LinkedServerTables" : "LinkedServerViews";
                    linkedServerTypePath.PathType = "PathObjectType";
                    this.CopyPathes(linkedServerTypePath, currentPath.NextPath.NextPath.NextPath.NextPath.NextPath.NextPath);
                    currentPath.NextPath.NextPath.NextPath.NextPath.NextPath.NextPath = linkedServerTypePath;
                }
            }
            else if ((currentPath.PathValue).ToString() == "StoredProcedures"
                && currentPath.NextPath.NextPath != null)
            {
                // Inserts a StoredProcedureParameters folder two levels below the procedures
                // level.
                this.ExpandNodeAndRetpathFromCurrentNode(currentPath, "StoredProcedureParameters");
            }

            List<string[]> pathes = this.ConvertTypeToHierarchyFolder((currentPath.PathValue).ToString());

            // A null mapping removes this level: prevPath links straight to the level below it.
            if (pathes == null)
            {
                prevPath.NextPath = currentPath.NextPath;

                return true;
            }

            // Each array is a chain of folder names. For example, mapping "T" to ["A","B"] gives
            // prevPath → A → B → the old child of T. The first chain replaces the first child of
            // prevPath, and later chains are added as extra branches that all share the same tail.
            // A single entry equal to the current value, the default, leaves the path unchanged.
            for (int i = 0; i < pathes.Count; i++)
            {
                string[] item = pathes[i];

                if (item.Length != 1 || item[0] != (currentPath.PathValue).ToString())
                {
                    var newPath = new NavigationPath { PathValue = item[0] };
                    IExplorerNavigationPath p = newPath;

                    for (int j = 1; j < item.Length; j++)
                    {
                        p.NextPath = new NavigationPath { PathValue = item[j] };
                        p = p.NextPath;
                        // Only the links after the first name get PathObjectType; the first
                        // element's PathType stays unset.
                        p.PathType = "PathObjectType";                        
                    }

                    p.NextPath = currentPath.NextPath;

                    if (i > 0)
                    {
                        prevPath.AddNextPath(newPath);
                    }
                    else
                    {
                        prevPath.NextPath = newPath;
                    }
                }
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CopyPathes(IExplorerNavigationPath toPath, IExplorerNavigationPath fromPath)
        {
            // Adds the same child references to toPath rather than copies, and the existing
            // children of toPath are kept.
            int fromPathCount = fromPath.GetPathesCount();
                 
            for (int i = 0; i < fromPathCount; i++)
            {
                toPath.AddNextPath(fromPath.GetNextPath(i));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]                
        protected virtual string GetRootNodeName(string path)
        {            
            // Takes the Data Source value and keeps the text before the first dot, so "Data
            // Source=srv.corp;..." gives "srv". Split always returns at least one element. If the
            // Data Source key is missing, the builder's indexer throws.
            DbConnectionStringBuilder connectionBuilder = new DbConnectionStringBuilder();
            connectionBuilder.ConnectionString = path;
            string root = (string)connectionBuilder["Data Source"];
            string[] navelements = root.Split(new char[] { '.' });

            if (navelements.Length > 0)
            {
                root = navelements[0];
            }

            return root;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private IExplorerNavigationPath ExpandNodeAndRetpathFromCurrentNode(IExplorerNavigationPath path, string folderName)
        {
            // Inserts a level named folderName two levels below path, taking over the children that
            // were there.
            NavigationPath navPath = new NavigationPath { PathValue = folderName, PathType = "PathObjectType" };
            // The new folder replaces the first child of path.NextPath; the old node there is
            // dropped, but its children remain under the folder.
            this.CopyPathes(navPath, path.NextPath.NextPath);
            path.NextPath.NextPath = navPath;

            // Returned so the Server case can inspect the levels below the inserted folder.
            return navPath;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual List<string[]> ConvertTypeToHierarchyFolder(string typename)
        {
            // The default is a one-element chain of the type name itself, which the caller skips.
            // The path therefore stays as it is and the result is false.
            return new List<string[]>() { new string[] { typename } };
        }

        #endregion
    }
}
