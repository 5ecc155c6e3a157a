namespace NavigableExplorers
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    using Devart.SytaTor.SqlComplete.AddIn;
    using Devart.SytaTor.SqlServer.AddIn;
    using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;
    using NavigationPaths;
    using ObjectExplorerCore;
    using TreeViewHierarchies;

    /// <summary>
    /// Object Explorer as a navigable explorer: its tree, with the connected servers as root nodes.
    /// A server's hierarchy ends an update when expanded nodes have their children, which is what
    /// advised sinks are told.
    /// </summary>
    internal class NavigableObjectExplorer : ObjectExplorerBase
    {
        private readonly IObjectExplorerHelper helper;
        private readonly Dictionary<uint, INavigableObjectExplorerEvents> sinks = new Dictionary<uint, INavigableObjectExplorerEvents>();
        private readonly List<IExplorerHierarchy> hierarchies = new List<IExplorerHierarchy>();
        private uint lastCookie;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NavigableObjectExplorer(IObjectExplorerHelper helper)
        {
            this.helper = helper;
        }

        private TreeView Tree
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (TreeView)NativeExplorer(); }
        }

        public override string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return "Object Explorer"; }
        }

        public override bool Enabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Tree.Enabled; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Tree.Enabled = value; }
        }

        protected override INavigationHierarchy RootHierarchy
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return new TreeViewHierarchy(Tree); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ActivateWindow()
        {
            Tree.Focus();
        }

        /// <summary>
        /// The first sink hooks the hierarchies of the servers connected at that time; the last
        /// one to leave unhooks them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Advise(INavigableObjectExplorerEvents sink, out uint cookie)
        {
            cookie = ++lastCookie;
            sinks.Add(cookie, sink);
            if (sinks.Count == 1)
            {
                foreach (IExplorerHierarchy hierarchy in ReflectionUtils.Get<Dictionary<string, IExplorerHierarchy>>(Tree, "hierarchies").Values)
                {
                    hierarchy.EndAsynchronousUpdate += Hierarchy_EndAsynchronousUpdate;
                    hierarchies.Add(hierarchy);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Unadvise(uint cookie)
        {
            if (sinks.Remove(cookie) && sinks.Count == 0)
            {
                foreach (IExplorerHierarchy hierarchy in hierarchies)
                {
                    hierarchy.EndAsynchronousUpdate -= Hierarchy_EndAsynchronousUpdate;
                }
                hierarchies.Clear();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override object GetNativeObjectExplorer()
        {
            return helper.GetObjectExplorerTree();
        }

        /// <summary>
        /// Object Explorer shows an object of a schema as "schema.name" under the folder of its
        /// type; the path under "Schema" is the schema name, the object type and the object name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override IExplorerNavigationPath BuildSchemaObjectPath(IExplorerNavigationPath path)
        {
            IExplorerNavigationPath schemaName = path.NextPath;
            IExplorerNavigationPath objectName = schemaName.NextPath.NextPath;
            return new NavigationPath { PathValue = schemaName.PathValue + "." + objectName.PathValue };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Hierarchy_EndAsynchronousUpdate(object sender, EventArgs e)
        {
            foreach (INavigableObjectExplorerEvents sink in new List<INavigableObjectExplorerEvents>(sinks.Values))
            {
                sink.UpdateFinished();
            }
        }
    }
}
