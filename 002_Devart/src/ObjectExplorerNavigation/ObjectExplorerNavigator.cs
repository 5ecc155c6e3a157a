using System;
using System.ComponentModel;
using System.Threading;
using System.Text.RegularExpressions;

using Devart.SytaTor.SqlServer.AddIn;
using Devart.Shell;
using Devart.Shell.Utils;
using EnvDTE;
using EnvDTE80;

namespace ObjectExplorerNavigation
{
	/// <summary>
	/// Implements navigation to objects in the Object Explorer
	/// </summary>
	internal class ObjectExplorerNavigator : AsyncUIOperation, INavigable, INavigableObjectExplorerEvents
	{
		/// <summary>
		/// The explorer window to navigate in.
		/// </summary>
		private INavigableObjectExplorer explorer;

		/// <summary>
		/// the path that needs to be found in the Explorer
		/// </summary>
		private IExplorerNavigationPath rootPath;

		/// <summary>
		/// the root node of the explorer corresponding to the connection and database that must be found
		/// </summary>
		private INavigationNode rootNode;

		/// <summary>
		/// object explorer node that corresponds to rootPath
		/// </summary>
		private INavigationNode navigatedNode;

		/// <summary>
		/// called when the navigation ends
		/// </summary>
		private EventHandler<NavigationResultEventArgs> callback;

		/// <summary>
		/// Cookie returned by Advise in Navigate and passed back to Unadvise when the operation
		/// finishes.
		/// </summary>
		private uint UpdateFinishedAdviseCookie;

		/// <summary>
		/// Signalled by UpdateFinished; ExpandNode waits on it so the worker does not search
		/// children before the explorer has loaded them.
		/// </summary>
		private AutoResetEvent nodeExpandEvent = new AutoResetEvent(false);

		public ObjectExplorerNavigator(INavigableObjectExplorer dbExplorer)
		{
			explorer = dbExplorer;
			// Subscribed once per instance, so every finished run, cancelled or not, re-enables
			// the explorer and reports through the callback.
			Done += this.OperationDone;
		}

		private void OperationDone(object sender, AsyncOperationEventArgs eventArgs)
		{
			// Navigate disabled the explorer for the duration of the search; it must be re-enabled
			// even when nothing was found.
			explorer.Enabled = true;

			if (navigatedNode != null)
			{
				navigatedNode.Select();
				explorer.ActivateWindow();
			}

			// The base class does not report whether navigation succeeded,
			// so the result is derived from the node that was found
			if (callback != null)
			{
				callback(this, new NavigationResultEventArgs(new NavigationResult(navigatedNode != null
					? NavigationStatus.NavigationSuccessful
					: NavigationStatus.NavigationFailed)));
			}

			// Stops UpdateFinished notifications; clearing the callback means a later Done cannot
			// report to a caller twice.
			explorer.Unadvise(UpdateFinishedAdviseCookie);
			callback = null;
		}

		/// <summary>
		/// Recursively copies the caller's path tree into the explorer's own path type, keeping
		/// value, type and regex flag. A null path yields null.
		/// </summary>
		private IExplorerNavigationPath ConvertNavigationPaths(NavigationPath source)
		{
			IExplorerNavigationPath path = null;
			if (source != null)
			{
				path = new NavigationPaths.NavigationPath
				{
					PathValue = source.PathValue,
					PathType = source.PathType,
					IsRegexp = source.IsRegexp
				};
				foreach (var nextSource in source.NextPathes)
				{
					path.AddNextPath(ConvertNavigationPaths(nextSource));
				}
			}
			return path;
		}

		public bool IsPathSupported(NavigationPath path)
		{
			// Only paths whose value reads exactly "NavigationRoot.ServerDbObject" are handled;
			// comparison is case-sensitive.
			return "NavigationRoot.ServerDbObject" == path.PathValue.ToString();
		}

		/// <summary>
		/// Starts navigation on the specified path
		/// </summary>
		/// <param name="path">the path to follow</param>
		/// <param name="navigationCompletedAsyncCallback">callback function to call to report the end of navigation</param>
		/// <returns>the state of the navigation request</returns>
		public NavigationResult Navigate(NavigationPath path, EventHandler<NavigationResultEventArgs> navigationCompletedAsyncCallback)
		{
			// A single navigator runs one search at a time; overlapping requests are refused
			// rather than queued.
			if (!IsDone)
				return new NavigationResult(NavigationStatus.NavigationBusy);

			// Do not allow searching in nonstandard nodes
			explorer.SystemObjectMode = false;

			this.callback = navigationCompletedAsyncCallback;
			navigatedNode = null;
			this.rootPath = ConvertNavigationPaths(path.NextPath);

			// Without a matching connection root the search never starts, so the explorer is left
			// enabled and no callback is raised.
			rootNode = explorer.GetRootNode(rootPath);
			if (rootNode == null)
			{
				return new NavigationResult(NavigationStatus.NavigationFailed, string.Format("There is no connection in {0} that corresponds to the current document connection.", explorer.Name));
			}

			explorer.ActivateWindow();
			explorer.Enabled = false;
			// Advise must precede Start so expansion notifications raised during the search reach
			// UpdateFinished.
			explorer.Advise(this, out this.UpdateFinishedAdviseCookie);

			this.Start(false);

			return new NavigationResult(NavigationStatus.NavigationPending);
		}

		protected override void DoWork()
		{
			// A path with no further steps targets the connection root itself.
			if (rootPath.GetPathesCount() > 0)
				FindExactNode(rootNode, rootPath);
			else
				navigatedNode = rootNode;
		}

		/// <summary>
		/// go exactly on the specified path
		/// </summary>
		/// <param name="root"></param>
		/// <param name="path"></param>
		/// <returns>True if the target node was found, false otherwise</returns>
		private bool FindExactNode(INavigationNode root, IExplorerNavigationPath path, bool compareAltName = false)
		{
			bool result = false;
			// Each branch is an alternative route; the first one that reaches a leaf wins and the
			// loop stops.
			for (int i = 0; i < path.GetPathesCount(); i++) // iterate over all routes
			{
				IExplorerNavigationPath nextPath = path.GetNextPath(i);
				bool isCloseNode = nextPath.PathType == "PathObjectType";

				if (CancelRequested)
				{
					return false;
				}

				if (isCloseNode)
				{
					// The explorer may rewrite the branch at index i, so the path is re-read
					// afterwards.
					if (explorer.ConvertTypeNodeToObjectExplorerStructure(path, nextPath))
					{
						isCloseNode = false;
					}
					nextPath = path.GetNextPath(i);
				}

				if (CancelRequested)
				{
					return false;
				}
				// Once an alternative-name branch has been entered, all deeper steps keep
				// comparing by Name instead of DisplayText.
				INavigationNode child = FindChild(root, nextPath, compareAltName ? true : isCloseNode);
				if (child != null) // Found the required node
				{
					bool childCompareAltName = compareAltName;
					if (isCloseNode)
					{
						RestoreFolderName(child, nextPath);
						// Folders listed in CompareAltNameInPath switch matching to the node Name
						// for the rest of this branch.
						childCompareAltName = CompareAltNameInPath(nextPath);
					}
					// Entering the system databases folder turns system object mode on; regular
					// databases turn it back off.
					if (child.Name == "Databases")
					{
						explorer.SystemObjectMode = false;
					}
					else if (child.Name == "SystemDatabases")
					{
						explorer.SystemObjectMode = true;
					}
					if (nextPath.NextPath == null) // reached the target node
					{
						navigatedNode = child;
						result = true;
						break;
					}
					else if (FindExactNode(child, nextPath, childCompareAltName)) // Not the required node, nodes go further
					{
						result = true;
						break;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Finds a descendant node on the specified path
		/// </summary>
		/// <param name="root"></param>
		/// <param name="path"></param>
		/// <returns></returns>
		private INavigationNode FindChild(INavigationNode root, IExplorerNavigationPath path, bool compareAltName)
		{
			INavigationNode result = null;
			// Expansion happens on the worker thread; the child scan itself is marshalled to the
			// UI thread through Target.
			ExpandNode(root);
			result = (INavigationNode)this.Target.Invoke(new FindNodeCallback(FindChild), new object[] {root, (Predicate<INavigationNode>)delegate(INavigationNode candidate)
				{
					return CompareNodePath(candidate, path, compareAltName);
				}});
			return result;
		}

		private INavigationNode FindChild(INavigationNode root, Predicate<INavigationNode> predicate)
		{
			INavigationHierarchy hierarchy = root.NestedHierarchy;
			for (int i = 0; i < hierarchy.NodesCount; i++)
			{
				INavigationNode candidate = hierarchy.GetNode(i);
				if (predicate(candidate))
					return candidate;
			}
			return null;
		}


		private void RestoreFolderName(INavigationNode nodeChild, IExplorerNavigationPath nodePath)
		{
			ExpandNode(nodeChild);
			this.Target.Invoke(new FindNodeCallback(FindChild), new object[] { nodeChild, (Predicate<INavigationNode>)delegate(INavigationNode node)
			{
				if (explorer.NeedExpandSearchToFolder(nodePath, node))
				{
					// Adds an extra object-type step for a folder node unless the next step is
					// already an object type that matches it, so the search can pass through that
					// folder.
					if (nodePath.NextPath == null || nodePath.NextPath.PathType != "PathObjectType" || !CompareNodePath(node, nodePath.NextPath, false))
					{
						NavigationPaths.NavigationPath path = new NavigationPaths.NavigationPath();
						path.PathValue = node.Name;
						path.PathType = "PathObjectType";
						path.NextPath = nodePath.NextPath;
						nodePath.AddNextPath(path);
					}
				}
				// Always false, so every child is visited; the predicate is used only for its side
				// effect of extending the path.
				return false;
			} });
		}

		private void ExpandNode(INavigationNode node)
		{
			if (!node.Expanded)
			{
				ISynchronizeInvoke invoker = this.Target;
				bool expanded = (bool)invoker.Invoke(new ExpandNodeCallback(delegate(INavigationNode expandingNode)
				{
					return expandingNode.Expand();
				}), new object[] { node });
				if (expanded)
				{
					int timeout = explorer.NodeExpandTimeout;
					// Waits for UpdateFinished or the timeout; on timeout the search continues
					// with whatever children are loaded.
					nodeExpandEvent.WaitOne(timeout);
				}
			}
		}

		/// <summary>
		/// determines whether this node corresponds to the specified search path
		/// </summary>
		/// <param name="node"></param>
		/// <param name="path"></param>
		/// <returns></returns>
		private static bool CompareNodePath(INavigationNode node, IExplorerNavigationPath path, bool compareAltName)
		{
			// DisplayText is what the user sees; Name is used for folders whose visible text
			// differs from the path value.
			string name = compareAltName ? node.Name : node.DisplayText;
			if (!path.IsRegexp)
				return string.Compare(name, path.PathValue.ToString(), StringComparison.InvariantCultureIgnoreCase) == 0;
			else{
				// Regex paths match anywhere in the name unless the pattern is anchored.
				return Regex.Match(name, path.PathValue.ToString(), RegexOptions.IgnoreCase).Success;
			}
		}

		public void UpdateFinished()
		{
			try
			{
				// Called by the explorer after an update; releases one waiting ExpandNode.
				nodeExpandEvent.Set();
			}
			catch (Exception exception)
			{
				ServiceManager.HandleException(this, exception);
			}
		}

		private delegate INavigationNode FindNodeCallback(INavigationNode root, Predicate<INavigationNode> predicate);

		private delegate bool ExpandNodeCallback(INavigationNode node);

		/// <summary>
		/// Folders whose children are matched by Name rather than DisplayText.
		/// </summary>
		private static bool CompareAltNameInPath(IExplorerNavigationPath path)
		{
			string pathValue = path.PathValue.ToString();
			return pathValue == "Columns"
				   || pathValue == "Parameters"
				   || pathValue == "StoredProcedureParameters"
				   || pathValue == "StoredFunctionParameters"
				   || pathValue == "UserDefinedDataTypes"
				   || pathValue == "Databases"
				   || pathValue == "Indexes"
				;
		}
	}
}
