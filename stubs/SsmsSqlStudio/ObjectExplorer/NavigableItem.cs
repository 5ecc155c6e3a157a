// Stands in for the items behind SQL Server Management Studio's Object Explorer nodes: each item has its
// navigation context (node information: name, URN, parent, connection, properties) and its node menu handler.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer
{
    /// <summary>
    /// Only a server, its Databases folder and databases exist in this stub, unlike SQL Server
    /// Management Studio's Object Explorer, which also has nodes for tables, security and other
    /// objects.
    /// </summary>
    internal enum ExplorerItemKind
    {
        Server,
        DatabasesFolder,
        Database
    }

    internal sealed class NavigableItem : INavigableItem
    {
        private readonly NavigationContext context;
        private readonly List<NavigableItem> children = new List<NavigableItem>();
        private ItemMenuHandler menuHandler;

        /// <summary>
        /// A folder's context names the object that owns the folder and shares its URN; the folder
        /// itself is told by its UniqueName property.
        /// </summary>
        public NavigableItem(ExplorerItemKind kind, string name, NavigableItem parent, ServerConnectionInfo connection)
        {
            Kind = kind;
            Name = name;
            Parent = parent;
            NavigationContext parentContext = parent != null ? parent.context : null;
            switch (kind)
            {
                case ExplorerItemKind.Server:
                    context = new NavigationContext(this, name, "Server[@Name='" + EscapeUrnValue(name) + "']", null, connection, name);
                    break;
                case ExplorerItemKind.DatabasesFolder:
                    context = new NavigationContext(this, parentContext.Name, parentContext.Context, parentContext, connection, name);
                    break;
                default:
                    context = new NavigationContext(this, name, parentContext.Context + "/Database[@Name='" + EscapeUrnValue(name) + "']", parentContext, connection, name);
                    break;
            }
        }

        /// <summary>
        /// A weak reference to the tree node that shows the item.
        /// </summary>
        public object Tag { get; internal set; }

        public INavigationContext Context
        {
            get { return context; }
        }

        internal ExplorerItemKind Kind { get; private set; }

        internal string Name { get; private set; }

        internal NavigableItem Parent { get; private set; }

        internal bool IsFolder
        {
            get { return Kind == ExplorerItemKind.DatabasesFolder; }
        }

        internal bool Expandable
        {
            // A database node never expands in this stub, whereas in SQL Server Management Studio
            // a database node expands into folders such as Tables and Views.
            get { return Kind != ExplorerItemKind.Database; }
        }

        /// <summary>
        /// The children enumerated so far.
        /// </summary>
        internal List<NavigableItem> Children
        {
            get { return children; }
        }

        internal ItemMenuHandler MenuHandler
        {
            get
            {
                if (menuHandler == null)
                {
                    menuHandler = new ItemMenuHandler();
                }
                return menuHandler;
            }
        }

        private static string EscapeUrnValue(string value)
        {
            return value.Replace("'", "''");
        }
    }

    internal sealed class NavigationContext : INavigationContext
    {
        private readonly ContextSource source;
        private readonly NodeProperties properties;

        public NavigationContext(NavigableItem item, string name, string urn, INodeInformation parent, ServerConnectionInfo connection, string uniqueName)
        {
            source = new ContextSource(item);
            Name = name;
            Context = urn;
            Parent = parent;
            Connection = connection;
            properties = new NodeProperties();
            properties.Set("UniqueName", uniqueName);
        }

        public string Name { get; private set; }

        public string Context { get; private set; }

        public INodeInformation Parent { get; private set; }

        public ServerConnectionInfo Connection { get; private set; }

        internal NodeProperties Properties
        {
            get { return properties; }
        }

        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(IMenuHandler))
            {
                return ((NavigableItem)source.NavigableItem).MenuHandler;
            }
            return null;
        }

        /// <summary>
        /// The item a context was made for.
        /// </summary>
        private sealed class ContextSource
        {
            public ContextSource(NavigableItem item)
            {
                NavigableItem = item;
            }

            public INavigableItem NavigableItem { get; private set; }
        }
    }

    internal sealed class NodeProperties : IEnumerable
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public string Get(string name)
        {
            string value;
            values.TryGetValue(name, out value);
            return value;
        }

        internal void Set(string name, string value)
        {
            values[name] = value;
        }

        public IEnumerator GetEnumerator()
        {
            return values.GetEnumerator();
        }
    }
}
