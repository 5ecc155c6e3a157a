/*
 * Keeps a lazily built tree of nodes over domain objects: subclass hooks supply each node's child
 * objects, and a refresh merges a new object list into the existing nodes instead of rebuilding
 * them. Child creation and refresh run inline or as background operations that take a monitor on
 * SyncRoot, and Synchronize/RestoreSyncState force inline mode around callers that need a settled
 * tree. Every node created for an object is indexed in nodeSites by its object id, so a change or
 * deletion reaches each node showing that object. Node events raised during a refresh are queued
 * in operationCache and replayed by OnRefreshed, and most node events are posted through
 * syncInvoke when raised off the UI thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Devart.Shell.Interfaces;
using System.Threading;
using System.Windows.Forms;

namespace Devart.Shell.Utils {
  /// <summary>
  /// Subclasses decide where child lists live by overriding GetNodes/SetNodes, and what the objects
  /// are through the abstract hooks below.
  /// </summary>
  public abstract class HierarchyBase : CommandTargetHelper, IHierarchy, IPropertyProvider {
    private INode rootNode;
    private IHierarchyWindow hierarchyWindow;
    private IImageCollection images;

    /// <summary>
    /// Chooses ordinal or ordinal-ignore-case comparison when ExpandPath matches node text against
    /// path steps.
    /// </summary>
    protected virtual bool CaseSensitiveNodeText {
      get { return true; }
    }

    /// <summary>
    /// True between OnRefreshStarted and OnRefreshed (or a failed background operation);
    /// DeleteNodes passes it on so its delete events are queued rather than raised at once.
    /// </summary>
    protected bool isRefreshing;
    /// <summary>
    /// True only while OnRefreshed replays queued events; GetProperty reports AllowRefresh as false
    /// during that time.
    /// </summary>
    private bool inRefreshed;
    /// <summary>
    /// Set by OnAsyncError and cleared when the error handler lets work continue; the next
    /// outermost Synchronize turns a remaining failure into OperationCanceledException and resets
    /// it.
    /// </summary>
    private bool lastRefreshFailed;
    protected ISynchronizeInvokeEx syncInvoke;

    /// <summary>
    /// When true, StartRefresh and StartCreateChildren run their work as background operations and
    /// return at once; Synchronize turns it off until the matching RestoreSyncState.
    /// </summary>
    private bool isAsynchronous;
    /// <summary>
    /// Nesting depth of Synchronize calls; only the transition from 1 back to 0 restores
    /// asynchronous mode.
    /// </summary>
    private int synchronizeCount;
    protected CreateChildrenOperation createChildrenOperation;
    protected RefreshOperation refreshOperation;
    /// <summary>
    /// Kept as fields so the same delegate instances are attached to both the refresh and the
    /// create-children operation.
    /// </summary>
    private EventHandler<AsyncOperationEventArgs> completedHandler;
    private EventHandler<AsyncExceptionEventArgs> failedHandler;

    /// <summary>
    /// Queued node events (InternalOperation entries) waiting for OnRefreshed; created on demand
    /// and set back to null after each replay.
    /// </summary>
    private ArrayList operationCache;

    /// <summary>
    /// Lock taken by background creation and refresh (with a 500 ms polling TryEnter) and by
    /// ClearHierarchy, so the tree is not cleared while being built.
    /// </summary>
    protected virtual object SyncRoot {
      get { return syncRoot; }
    }

    /// <summary>
    /// Passed to ExpandPath; when true a single path step that matches no node may be skipped.
    /// </summary>
    protected virtual bool CanIgnoreStep {
      get { return false; }
    }

    /// <summary>
    /// Returns the child domain objects (not nodes) for an object, null for the root; a null result
    /// means the node has no children. asyncOperation is null when the call runs inline.
    /// </summary>
    protected abstract IList CreateChildren(object instance, bool force, IAsyncOperation asyncOperation);
    protected abstract INode CreateNode(INode parentNode, object instance);
    protected abstract bool IsSameObject(object newObject, object oldObject);
    protected abstract void ChangeNodeObject(INode node, object newObject);
    /// <summary>
    /// Maps GetObjectId of an object to either the one INode showing it or, for nodes with
    /// HasReferences, a NodeSite listing every node that shows it.
    /// </summary>
    protected Hashtable nodeSites = new Hashtable();

    /// <summary>
    /// Parents whose children were just built; children are pushed before their parent, so
    /// AfterChildrenInvalidated pops the top of a build first.
    /// </summary>
    private Stack invalidatedNodes = new Stack();

    private object syncRoot = new object();

    /// <summary>
    /// Passed to INode.OnDelete on every delete; defaults to true in the constructor.
    /// </summary>
    private bool canDeleteNodeObject;
    protected bool CanDeleteNodeObject {
      get { return canDeleteNodeObject; }
      set { canDeleteNodeObject = value; }
    }

    /// <summary>
    /// Set by StopRefresh and cleared by OnRefreshStarted, so an error reported after a user stop
    /// carries that fact in HierarchyAsyncErrorEventArgs.
    /// </summary>
    protected bool abortedByUser;

    /// <summary>
    /// The completion and failure handlers are built once here and attached later when each
    /// background operation is first created.
    /// </summary>
    protected HierarchyBase(IImageCollection images, bool isAsynchronous) {
      canDeleteNodeObject = true;

      this.images = images;
      this.isAsynchronous = isAsynchronous;
      syncInvoke = ServiceManager.SyncInvoke;
      completedHandler = new EventHandler<AsyncOperationEventArgs>(asyncOperation_Completed);
      failedHandler = new EventHandler<AsyncExceptionEventArgs>(asyncOperation_Failed);
    }

    /// <summary>
    /// Name given to the RefreshOperation when it is created; null by default.
    /// </summary>
    protected virtual string RefreshOperationName {
      get {
        return null;
      }
    }

  #region IHierarchy Members
    /// <summary>
    /// Base implementation adds nothing and returns null.
    /// </summary>
    public virtual INode AddObject(object instance) { return null; }

    /// <summary>
    /// Runs inline (via Synchronize) so the node lookup and any refresh it starts finish before
    /// returning. The object is found through nodeSites by its id, whether the entry holds one node
    /// or a NodeSite of several.
    /// </summary>
    public virtual void ModifyObject(object instance) {
      Synchronize();
      try {
        object objectId = GetObjectId(instance);
        object site = nodeSites[objectId];
        INode node = site as INode;
        if (node != null) {
          ChangeNodeObject(node, instance);

          bool withoutRefresh = false;
          if (node.IsAlwaysLeaf) {
            SetObjectState(instance, NodeObjectState.Current);

            // A leaf's object is marked Current, and the node is refreshed only when it is
            // selected in the hierarchy window; with no window it is never refreshed.
            withoutRefresh = (HierarchyWindow == null) || !HierarchyWindow.IsNodeSelected(node);
          }
          if (!withoutRefresh) {
            StartRefresh(node, false);
          }
          OnNodeChanged(false, node);
        } else {
          // For shared objects every referencing node is updated; leaves here are marked Current
          // but never refreshed, whatever the selection.
          NodeSite actualNodes = site as NodeSite;
          if (actualNodes != null) {
            for (int i = 0; i < actualNodes.NodeCount; i++) {
              node = actualNodes[i];
              ChangeNodeObject(node, instance);
              if (node.IsAlwaysLeaf) {
                SetObjectState(instance, NodeObjectState.Current);
              } else {
                StartRefresh(node, false);
              }
              OnNodeChanged(false, node);
            }
          }
        }
      } finally {
        // Runs even when a hook throws, keeping the Synchronize counter balanced.
        RestoreSyncState();
      }
    }

    /// <summary>
    /// A single RefreshOperation is created on first use and reused afterwards. Inline mode
    /// brackets DoRefresh with OnRefreshStarted/OnRefreshed and reports any exception through
    /// OnError before rethrowing.
    /// </summary>
    public void StartRefresh(INode node, bool force) {
      if (isAsynchronous) {
        if (refreshOperation == null) {
          refreshOperation = new RefreshOperation(new RefreshDelegate(DoRefresh), RefreshOperationName);
          refreshOperation.Completed += completedHandler;
          refreshOperation.Canceled += completedHandler;
          refreshOperation.Failed += failedHandler;
        } else {
          if (ServiceManager.AsyncOperations.IsRunning(refreshOperation.Name)) {
            // A running refresh of a different node makes the call fail rather than queue.
            if (refreshOperation.WorkingNode != node) {
              throw new InvalidOperationException("Hierarchy is busy");
            } else {
              return; // После Synchronize может осталась выполняться предыдущая операция
            }
          }
        }
        // Flags are reset and RefreshStarted is raised before the reused operation gets its node
        // and force flag and is started.
        OnRefreshStarted(node);
        refreshOperation.WorkingNode = node;
        refreshOperation.Force = force;
        refreshOperation.Start(false);
      } else {
        OnRefreshStarted(node);
        try {
          DoRefresh(node, force);
        } catch (Exception e) {
          OnError(e);
          throw;
        } finally {
          OnRefreshed();
        }
      }
    }

    /// <summary>
    /// Returns the cached subtree when every non-leaf node below parentNode already has children;
    /// otherwise starts a recursive build, which returns null in asynchronous mode and delivers the
    /// result through events.
    /// </summary>
    public IList GetChildrenRecursive(INode parentNode) {
      IList list = CheckNodesFilledRecursive(parentNode);
      if (list == null)
        list = StartCreateChildren(parentNode, true);
      return list;
    }

    public IImageCollection Images {
      get { return images; }
    }

    public IHierarchyWindow HierarchyWindow {
      get { return hierarchyWindow; }
      set { hierarchyWindow = value; }
    }

    public bool IsRefreshing {
      get { return isRefreshing; }
    }

    /// <summary>
    /// A null parent means the root. Always-leaf nodes get null; unbuilt children trigger creation,
    /// which yields null in asynchronous mode until the background operation finishes.
    /// </summary>
    public IList GetChildren(INode parentNode) {
      IList list = null;
      if (parentNode == null || !parentNode.IsAlwaysLeaf) {
        list = GetNodes(parentNode);
        if (list == null)
          list = StartCreateChildren(parentNode, false);
      }
      return list;
    }

    public INode GetChild(INode parentNode, int childIndex) {
      IList list = GetChildren(parentNode);
      if (list != null && (childIndex >= 0 && childIndex < list.Count))
        return (INode)list[childIndex];

      return null;
    }

    /// <summary>
    /// -1 means the count is not known yet (always-leaf node or children still pending), unlike 0
    /// for a node with no children.
    /// </summary>
    public int GetChildCount(INode parentNode) {
      IList list = GetChildren(parentNode);
      if (list != null)
        return list.Count;

      return -1;
    }

    /// <summary>
    /// Starts matching at the root's cached children.
    /// </summary>
    public INode ExpandPath(string path, bool expand, bool exactPath, bool forceExpand) {
      return ExpandPath(GetNodes(null), path, expand, CanIgnoreStep, exactPath, forceExpand);
    }
    
    /// <summary>
    /// With the default false, RefreshNode drops the children of a collapsed node instead of
    /// reloading them.
    /// </summary>
    protected virtual bool AllowRefreshNotExpandedNode(INode node) {
      return false;
    }

    /// <summary>
    /// Steps are separated by the '\x1' character and matched only against already cached child
    /// lists; nothing is created here. Without expand or forceExpand a collapsed matching node ends
    /// the walk with null. Example with canIgnoreStep: path "A\x1X\x1B" where X matches nothing
    /// under A skips X and looks for B among A's children; a second unmatched step in a row ends
    /// the walk. exactPath returns null unless the last step matched directly.
    /// </summary>
    protected virtual INode ExpandPath(IList nodes, string path, bool expand, bool canIgnoreStep, bool exactPath, bool forceExpand) {
      if (string.IsNullOrEmpty(path))
        return null;

      // Waits for background work first so the cached lists walked below are not being changed
      // meanwhile; the early returns still pass through the finally block.
      Synchronize();

      INode resultNode = null;
      try {

        if (nodes != null) {
          string[] steps = path.Split(new char[] { '\x1' });

          int i;
          int j = 0;
          bool found;
          bool stepCanBeIgnored = false;

          do {
            found = false;

            if (nodes == null)
              break;

            for (i = 0; i < nodes.Count; i++) {
              INode tempNode = nodes[i] as INode;

              if (String.Compare(tempNode.Text, steps[j], CaseSensitiveNodeText ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase) == 0) {
                if (!forceExpand && !expand && !tempNode.IsExpanded) {
                  return null;
                }

                resultNode = tempNode;

                // The final step is expanded only when asked; intermediate matches are always
                // expanded to reach their children.
                if (j + 1 == steps.Length) {
                  if (expand && !tempNode.IsExpanded) {
                    tempNode.IsExpanded = true;
                    UpdateNodeStatus(tempNode);
                  }
                  return tempNode;
                }
                found = true;

                tempNode.IsExpanded = true;
                UpdateNodeStatus(tempNode);
                nodes = GetNodes(tempNode);
                j++;

                break;
              }
            }

            if (!found) {
              if (!stepCanBeIgnored) {
                if (canIgnoreStep) {
                  stepCanBeIgnored = true;

                  found = true;

                  // A skipped step reuses the last matched node's children, so the next step is
                  // looked for at the same level.
                  if (resultNode != null) {
                    if (!forceExpand && !expand && !resultNode.IsExpanded) {
                      return null;
                    }

                    if (!resultNode.IsExpanded) {
                      resultNode.IsExpanded = true;
                      UpdateNodeStatus(resultNode);
                    }

                    nodes = GetNodes(resultNode);
                  }
                  j++;
                }
              }
            } else {
              stepCanBeIgnored = false;
            }
          } while (found && j < steps.Length);
        }
      } finally {
        RestoreSyncState();
      }

      // A partial match returns the deepest node reached unless an exact path was required.
      if (!exactPath) {
        return resultNode;
      } else {
        return null;
      }
    }

    /// <summary>
    /// Hook for substituting the node to refresh before a forced refresh; the base returns the same
    /// node.
    /// </summary>
    protected virtual INode BeforeStartRefresh(INode node) { return node; }

    /// <summary>
    /// Makes the hierarchy synchronous until the matching RestoreSyncState. Calls nest through a
    /// counter; only the outermost call waits for running background operations, pumps pending
    /// messages so their completion handlers run, and rethrows a failed refresh as
    /// OperationCanceledException, leaving the hierarchy asynchronous.
    /// </summary>
    public void Synchronize() {
      // On a hierarchy that is not asynchronous and not nested this does nothing, so the counter
      // stays 0 and the matching RestoreSyncState is a no-op. Example: asynchronous hierarchy, two
      // nested calls raise the count to 2; two restores bring it to 0 and asynchronous mode back.
      if (isAsynchronous || synchronizeCount > 0) {
        if (synchronizeCount == 0) {
          bool isAsync = false;

          if (createChildrenOperation != null && ServiceManager.AsyncOperations.IsRunning(createChildrenOperation.Name)) {
            isAsync = true;
            createChildrenOperation.WaitUntilDone();
          }

          if (refreshOperation != null && ServiceManager.AsyncOperations.IsRunning(refreshOperation.Name)) {
            isAsync = true;
            refreshOperation.WaitUntilDone();
          }

          if (isAsync)
            Application.DoEvents();

          if (lastRefreshFailed) {
            lastRefreshFailed = false;
            throw new OperationCanceledException();
          }

          isAsynchronous = false;
        }
        synchronizeCount++;
      }
    }

    /// <summary>
    /// Extra calls with the counter already at 0 are ignored.
    /// </summary>
    public void RestoreSyncState() {
      if (synchronizeCount > 0) {
        synchronizeCount--;
        if (synchronizeCount == 0) {
          isAsynchronous = true;
        }
      }
    }

    /// <summary>
    /// Public refresh entry point: always a forced refresh of the node returned by
    /// BeforeStartRefresh.
    /// </summary>
    public virtual void StartRefresh(INode node) {
      node = BeforeStartRefresh(node);

      StartRefresh(node, true);
    }

    /// <summary>
    /// Only requests cancellation; the background work stops at its next
    /// AsyncOperationCancelRequested check.
    /// </summary>
    public virtual void StopRefresh() {
      if (refreshOperation != null)
        refreshOperation.Cancel();

      if (createChildrenOperation != null)
        createChildrenOperation.Cancel();

      abortedByUser = true;
    }

    /// <summary>
    /// Under the lock, unregisters every node, empties the root list, then stores null so the next
    /// GetChildren(null) rebuilds the root.
    /// </summary>
    public void ClearHierarchy() {
      IList nodes = GetNodes(null);
      if (nodes != null) {
        lock (SyncRoot) {
          ClearNodeSites(null, true);
          nodes.Clear();
          SetNodes(null, null, true);
          OnNodeChildrenRemoved(null);
        }
      }
    }

    /// <summary>
    /// A null node maps to a root node created once with no object. For any other node the base
    /// stores nothing, so child storage depends on overrides.
    /// </summary>
    protected virtual void SetNodes(INode node, IList list, bool clearEmpty = true) {
      if (node == null) {
        if (rootNode == null)
          rootNode = InternalCreateNode(null, null);

        SetNodes(rootNode, list, true);
      }
    }

    /// <summary>
    /// Mirrors SetNodes: null maps to the root node, and the base returns null for everything else.
    /// </summary>
    protected virtual IList GetNodes(INode node) {
      if (node == null && rootNode != null) {
        return GetNodes(rootNode);
      } else {
        return null;
      }
    }

    /// <summary>
    /// Default id is the runtime type, so all objects of one type share a single nodeSites entry
    /// unless overridden.
    /// </summary>
    protected virtual object GetObjectId(object instance) {
      return instance.GetType();
    }
    
    /// <summary>
    /// Unknown makes RefreshNode compare old and new objects with IsSameObject and Equals.
    /// </summary>
    protected virtual NodeObjectState GetObjectState(object instance) {
      return NodeObjectState.Unknown;
    }

    protected virtual void SetObjectState(object instance, NodeObjectState state) {}
    protected virtual void BringToConformity(object newNodeObject, object oldNodeObject) { }

    /// <summary>
    /// Sets the hierarchy and, when CreateNode left it empty, the parent. Nodes with HasReferences
    /// are collected in a NodeSite; other nodes overwrite the entry, so the last one created for an
    /// id wins. The root (null instance) is not registered.
    /// </summary>
    protected INode InternalCreateNode(INode parentNode, object instance) {
      INode node = CreateNode(parentNode, instance);
      node.ParentHierarchy = this;
      
      if(node.ParentNode==null)
        node.ParentNode = parentNode;

      if (instance != null) {
        object nodeObjectId = GetObjectId(instance);
        if (node.HasReferences) {
          NodeSite site = nodeSites[nodeObjectId] as NodeSite;
          if (site == null) {
            site = new NodeSite(instance, node);
            nodeSites[nodeObjectId] = site;
          } else {
            site.AddNode(node);
          }
        } else {
          nodeSites[nodeObjectId] = node;
        }
      }

      return node;
    }

    /// <summary>
    /// Brackets the batch with OnRefreshStarted/OnRefreshed, so isRefreshing is true and each
    /// delete event is queued, then raised together at the end. The cache must exist first because
    /// the queued OnNodeDeleted adds to it without creating it.
    /// </summary>
    protected internal virtual void DeleteNodes(IList<INode> nodes) {
      OnRefreshStarted(null);
      try {
        if (operationCache == null) {
          operationCache = new ArrayList();
        }
        
        for (int i = 0; i < nodes.Count; i++) {
          INode node = nodes[i];
          node.OnDelete(canDeleteNodeObject);
          ProcessNodeOperation(isRefreshing, NodeOperation.Delete, node, null);
        }
      } finally {
        OnRefreshed();
      }
    }

    /// <summary>
    /// Deletes at once and raises its events immediately rather than queuing them.
    /// </summary>
    public virtual void DeleteNode(INode node) {
      node.OnDelete(canDeleteNodeObject);
      ProcessNodeOperation(false, NodeOperation.Delete, node, null);
    }

    /// <summary>
    /// When no node shows the object yet, a parentless node is created (and registered) so the
    /// normal delete path can run; otherwise the registered node, or the first node of its
    /// NodeSite, is used.
    /// </summary>
    public bool DeleteObject(object instance, bool confirm) {
      object objectId = GetObjectId(instance);
      object site = nodeSites[objectId];
      INode node = null;
      if (site == null) {
        node = InternalCreateNode(null, instance);
      }

      if (node == null) {
        node = site as INode;
        if (node == null) {
          node = (site as NodeSite)[0];
        }
      }

      // Without confirmation the node is deleted directly; a refused confirmation returns false
      // and changes nothing.
      if (!confirm || node.ConfirmDeleteNode()) {
        DeleteNode(node);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Reapplies the node's own object, which raises NodeChanged for every node sharing that
    /// object.
    /// </summary>
    public virtual void UpdateNodeStatus(INode node) {
      ProcessNodeOperation(false, NodeOperation.Change, node, node.NodeObject);
    }
  #endregion

    /// <summary>
    /// Always false in inline mode, so work started while synchronized is never abandoned halfway.
    /// </summary>
    private bool AsyncOperationCancelRequested(IAsyncOperation asyncOperation) {
      return isAsynchronous && asyncOperation != null && asyncOperation.CancelRequested;
    }

    /// <summary>
    /// The top-level call takes SyncRoot, retrying every 500 ms so a cancel request is noticed
    /// while waiting; recursive calls run under that lock. Recursive mode reuses cached child
    /// lists, while a plain call always asks CreateChildren again.
    /// </summary>
    private IList InternalCreateChildren(INode parentNode, bool recursive, bool rootBranch, ref HierarchyErrorAction errorAction) {
      bool locked = false;
      try {
        if (rootBranch) {
          while (!locked) {
            if (AsyncOperationCancelRequested(createChildrenOperation))
              return null;

            locked = Monitor.TryEnter(SyncRoot, 500);
          }
        }

        if (parentNode != null && parentNode.IsAlwaysLeaf)
          throw new ArgumentException("Invalid parent node.", "parentNode");

        if (AsyncOperationCancelRequested(createChildrenOperation))
          return null;

        IList childList = null;
        if (recursive) {
          childList = GetNodes(parentNode);
        }

        bool needToCreate = childList == null;
        if (needToCreate) {
          try {
            childList = CreateChildren(parentNode != null ? parentNode.NodeObject : null, false, isAsynchronous ? createChildrenOperation : null);
          } catch (System.Data.Common.DbException ex) {
            if (recursive) {
              if (errorAction != HierarchyErrorAction.RepeatAction) {
                errorAction = OnAsyncError(createChildrenOperation, ex, true, parentNode);
              }
              if (errorAction == HierarchyErrorAction.CancelOperation) {
                throw new OperationCanceledException();
              }
              childList = new ArrayList();
            } else {
              throw;
            }
          }
        }

        if (AsyncOperationCancelRequested(createChildrenOperation))
          return null;

        INode node;
        int index;
        if (childList != null) {
          // The objects returned by CreateChildren are replaced by their nodes in the same list,
          // which then becomes the node's child list.
          for (index = 0; index < childList.Count; index++) {
            if (needToCreate) {
              node = InternalCreateNode(parentNode, childList[index]);
              childList[index] = node;
            } else {
              node = childList[index] as INode;
            }
            if (AsyncOperationCancelRequested(createChildrenOperation))
              return null;
          }
        }

        if (AsyncOperationCancelRequested(createChildrenOperation))
          return null;

        // Stored before recursing so the children can be reached through GetNodes while their own
        // children are built.
        SetNodes(parentNode, childList, true);

        if (childList != null) {
          if (recursive) {
            foreach (INode childNode in childList) {
              if (recursive && !childNode.IsAlwaysLeaf)
                InternalCreateChildren(childNode, recursive, false, ref errorAction);

              if (AsyncOperationCancelRequested(createChildrenOperation))
                break;
            }
          }
        }

        // Pushed after the recursion, so this parent lies above its children on the stack.
        if (!AsyncOperationCancelRequested(createChildrenOperation)) {
          invalidatedNodes.Push(parentNode);
        }

        return childList;
      } finally {
        if (rootBranch && locked)
          Monitor.Exit(SyncRoot);
      }
    }

    /// <summary>
    /// In asynchronous mode one CreateChildrenOperation is reused and null is returned; its name
    /// gets a Guid suffix so IsRunning lookups tell this hierarchy's operation apart. Inline mode
    /// builds the children directly, starting with CancelOperation as the error answer.
    /// </summary>
    private IList StartCreateChildren(INode parentNode, bool recursive) {
      if (isAsynchronous) {
        if (createChildrenOperation == null) {
          createChildrenOperation = new CreateChildrenOperation(new CreateChildrenDelegate(InternalCreateChildren));
          createChildrenOperation.Name += "_" + Guid.NewGuid().ToString();
          createChildrenOperation.Completed += completedHandler;
          createChildrenOperation.Canceled += completedHandler;
          createChildrenOperation.Failed += failedHandler;
        } else {
          if (ServiceManager.AsyncOperations.IsRunning(createChildrenOperation.Name)) {
            if (createChildrenOperation.WorkingNode != parentNode) {
              throw new InvalidOperationException("Hierarchy is busy");
            }

            // The same node is already being built, so the caller waits for the running
            // operation's events.
            return null; // После Synchronize может осталась выполняться предыдущая операция
          }
        }

        OnRefreshStarted(parentNode);

        createChildrenOperation.WorkingNode = parentNode;
        createChildrenOperation.Recursive = recursive;
        createChildrenOperation.Start(false);
        return null;
      } else {
        OnRefreshStarted(parentNode);
        IList childList = null;
        try {
          HierarchyErrorAction errorAction = HierarchyErrorAction.CancelOperation;
          childList = InternalCreateChildren(parentNode, recursive, true, ref errorAction);
        } catch (Exception ex) {
          OnError(ex);
          throw;
        } finally {
          // Children-invalidated events and OnRefreshed run even when the build threw; an
          // exception from the events is reported and rethrown.
          try {
            AfterChildrenInvalidated();
          } catch (Exception ex) {
            OnError(ex);
            throw;
          } finally {
            OnRefreshed();
          }
        }

        return childList;
      }
    }

    /// <summary>
    /// Returns the node's cached list only when every non-leaf descendant also has one; any gap
    /// yields null.
    /// </summary>
    private IList CheckNodesFilledRecursive(INode parentNode) {
      IList result = GetNodes(parentNode);
      if (result != null) {
        foreach (INode node in result) {
          if (!node.IsAlwaysLeaf && CheckNodesFilledRecursive(node) == null)
            return null;
        }
      }
      return result;
    }

    /// <summary>
    /// Takes SyncRoot with the same 500 ms polling as child creation, giving up if cancelled while
    /// waiting. The cache is created up front because refresh events are queued and the delayed
    /// OnNodeDeleted needs it.
    /// </summary>
    protected virtual void DoRefresh(INode node, bool force) {
      bool locked = false;
      try {
        while (!locked) {
          if (AsyncOperationCancelRequested(refreshOperation))
            return;

          locked = Monitor.TryEnter(SyncRoot, 500);
        }

        if (operationCache == null) {
          operationCache = new ArrayList();
        }

        RefreshNode(node, force);
      } finally {
        if (locked)
          Monitor.Exit(SyncRoot);
      }
    }

    /// <summary>
    /// Merges fresh child objects into existing nodes so unchanged nodes (and their expansion)
    /// survive. A null node means the root, which is always reloaded; collapsed nodes lose their
    /// children unless AllowRefreshNotExpandedNode allows reloading them. All events raised here
    /// are queued.
    /// </summary>
    private void RefreshNode(INode node, bool force) {
      if (node != null) {
        if (node.IsAlwaysLeaf)
          return;

        if (!AllowRefreshNotExpandedNode(node) && !node.IsExpanded) {
          if (GetNodes(node) != null) {
            ClearNodeSites(node, false);
            SetNodes(node, null, true);
            OnNodeChildrenRemoved(node);
          }
          return;
        }
      }

      if (AsyncOperationCancelRequested(refreshOperation))
        return;

      object nodeObject = node != null ? node.NodeObject : null;
      IList newNodes = CreateChildren(nodeObject, force, isAsynchronous ? refreshOperation : null);

      if (AsyncOperationCancelRequested(refreshOperation))
        return;

      // A null child list clears the node's children and registrations.
      if (newNodes == null) {
        ClearNodeSites(node, false);
        SetNodes(node, null, false);
        OnNodeChildrenRemoved(node);
        return;
      }

      if (AsyncOperationCancelRequested(refreshOperation))
        return;

      object newObject, oldObject;
      INode tempNode = null;
      int i, j;
      bool found;

      IList oldNodes = GetNodes(node);

      // Each new object at position i is looked for among old nodes from i onward. Example: old
      // [A,B,C], new [A,C,D]: A matches at 0; C matches at 2 and B, standing before the match, is
      // deleted; D matches nothing and is inserted at 2, giving [A,C,D].
      for (i = 0; i < newNodes.Count; i++) {
        found = false;
        newObject = newNodes[i];
        NodeObjectState objectState = GetObjectState(newObject);

        for (j = i; j < (oldNodes == null ? 0 : oldNodes.Count); j++) {
          INode tempOldNode = (INode)oldNodes[j];
          oldObject = tempOldNode.NodeObject;

          // The same reference always matches; a different object matches only through
          // IsSameObject when its state is Unknown or Changed.
          if (((objectState == NodeObjectState.Unknown) || (objectState == NodeObjectState.Changed)) && IsSameObject(newObject, oldObject) || oldObject == newObject) {
            //Если objectState == NodeObjectState.Unknown - свойства объекта также сравниваем
            if (objectState == NodeObjectState.Changed || ((objectState == NodeObjectState.Unknown) && !newObject.Equals(oldObject))) {
              // Changed objects, and Unknown ones that are not Equal, are brought into line and
              // marked Current; equal Unknown objects still get a Change, and matching Current
              // objects get none.
              if (oldObject != newObject)
                BringToConformity(newObject, oldObject);
              ProcessNodeOperation(true, NodeOperation.Change, tempOldNode, newObject);
              SetObjectState(newObject, NodeObjectState.Current);
            } else if (objectState == NodeObjectState.Unknown) {
              ProcessNodeOperation(true, NodeOperation.Change, tempOldNode, newObject);
            }

            if (!tempOldNode.IsAlwaysLeaf) {
              RefreshNode(tempOldNode, force);
            }

            tempNode = tempOldNode;
            found = true;
            break;
          }
        }

        if (found) {
          // Each deletion removes oldNodes[i] from the parent's list, provided GetNodes returns
          // this same list, so deleting index i j−i times drops the nodes that stood before the
          // match.
          for (; j > i; j--)
            ProcessNodeOperation(true, NodeOperation.Delete, (INode)oldNodes[i], null);
        } else {
          // prevSiblingNode is the node handled for the previous position, or null for the first.
          INode newNode = InternalCreateNode(node, newObject);
          if (oldNodes == null) {
            newNodes[i] = newNode;
          } else {
            oldNodes.Insert(i, newNode);
          }
          OnNodeAdded(true, node, tempNode, newNode);
          tempNode = newNode;
        }

        if (AsyncOperationCancelRequested(refreshOperation))
          return;
      }

      // Old nodes left past the new count are deleted from the end of the merged range.
      if (oldNodes != null) {
        while (oldNodes.Count > newNodes.Count)
          ProcessNodeOperation(true, NodeOperation.Delete, (INode)oldNodes[newNodes.Count], null);
      }

      if (AsyncOperationCancelRequested(refreshOperation))
        return;

      // With no previous children, newNodes (its entries already replaced by nodes) becomes the
      // child list.
      if (oldNodes == null)
        oldNodes = newNodes;

      SetNodes(node, oldNodes, true);
    }

    /// <summary>
    /// For objects shared through a NodeSite, Change applies to every referencing node; Delete
    /// removes all of them, except during a refresh, where only the given node is removed and the
    /// others stay. Every deleted node that implements IDisposable is disposed.
    /// </summary>
    private void ProcessNodeOperation(bool onRefresh, NodeOperation nodeOperation, INode node, object newObject) {
      NodeSite nodeSite = null;
      if (node.HasReferences) {
        nodeSite = (NodeSite)nodeSites[GetObjectId(node.NodeObject)];
      }

      if (nodeSite != null) {
        int i = 0;
        INode nodetemp = node;
        while (i < nodeSite.NodeCount) {
          nodetemp = nodeSite[i];
          switch (nodeOperation) {
            case NodeOperation.Delete:
              if (!onRefresh || (nodetemp == node)) {
                IList parentList = GetNodes(nodetemp.ParentNode);
                if (nodetemp != null && parentList != null && parentList.Contains(nodetemp)) {
                  parentList.Remove(nodetemp);
                }
                // The index is not advanced after a removal because the site shrinks.
                nodeSite.RemoveNode(nodetemp);
                OnNodeDeleted(onRefresh, nodetemp);
              } else {
                i++;
              }
              break;
            case NodeOperation.Change:
              ChangeNodeObject(nodetemp, newObject);
              OnNodeChanged(onRefresh, nodetemp);
              i++;
              break;
          }
        }
        if (nodeOperation == NodeOperation.Delete)
          DeleteNodeFromCache(node);
      } else {
        switch (nodeOperation) {
          case NodeOperation.Delete:
            IList parentList = GetNodes(node.ParentNode);
            if (parentList != null) {
              if (parentList.Contains(node)) {
                parentList.Remove(node);
              }
            }

            DeleteNodeFromCache(node);
            OnNodeDeleted(onRefresh, node);
            break;
          case NodeOperation.Change:
            ChangeNodeObject(node, newObject);
            OnNodeChanged(onRefresh, node);
            break;
        }
      }

      if (nodeOperation == NodeOperation.Delete && node is IDisposable) {
        ((IDisposable)node).Dispose();
      }
    }

    /// <summary>
    /// A single-node entry is removed outright; a NodeSite entry is removed once its last node is
    /// gone.
    /// </summary>
    private void DeleteNodeFromCache(INode node) {
      object objectId = GetObjectId(node.NodeObject);
      if (nodeSites.ContainsKey(objectId)) {
        NodeSite nodeSite = nodeSites[objectId] as NodeSite;
        if (nodeSite == null) {
          nodeSites.Remove(objectId);
        } else {
          nodeSite.RemoveNode(node);
          if (nodeSite.NodeCount == 0)
            nodeSites.Remove(objectId);
        }
      }
    }

    /// <summary>
    /// Depth first, unregisters every descendant; the node itself is unregistered only when
    /// selfRemoving is set.
    /// </summary>
    private void ClearNodeSites(INode node, bool selfRemoving) {
      if ((node == null) || (!node.IsAlwaysLeaf)) {
        IList nodes = GetNodes(node);
        if (nodes != null) {
          foreach (INode childNode in nodes) {
            ClearNodeSites(childNode, true);
          }
        }
      }

      if (node != null) {
        if (selfRemoving) {
          object objectId = GetObjectId(node.NodeObject);
          object site = nodeSites[objectId];
          NodeSite nodeSite = site as NodeSite;
          if (nodeSite != null) {
            nodeSite.RemoveNode(node);
          }
          if (site != null) {
            DeleteNodeFromCache(node);
          }
        }
      }
    }

    /// <summary>
    /// Handles both Completed and Canceled. Children-invalidated events are raised only for a
    /// create-children run that was not cancelled, and OnRefreshed always runs so queued events are
    /// replayed.
    /// </summary>
    private void asyncOperation_Completed(object sender, AsyncOperationEventArgs e) {
      bool canceled = AsyncOperationCancelRequested(e.AsyncOperation);
      try {
        if (canceled && CanceledEvent != null) {
          CanceledEvent(this, EventArgs.Empty);
        }
        if (!canceled && e.AsyncOperation == createChildrenOperation) {
          AfterChildrenInvalidated();
        }
      } finally {
        OnRefreshed();
      }
    }

    /// <summary>
    /// Clears isRefreshing directly and reports the exception through OnAsyncError with canContinue
    /// false, which sets lastRefreshFailed for the next Synchronize.
    /// </summary>
    private void asyncOperation_Failed(object sender, AsyncExceptionEventArgs e) {
      isRefreshing = false;
      try {
        if (!AsyncOperationCancelRequested(e.AsyncOperation) && e.AsyncOperation == createChildrenOperation) {
          AfterChildrenInvalidated();
        }
      } finally {
        OnAsyncError(e.AsyncOperation, e.Exception, false, null);
      }
    }
    #region События
    /// <summary>
    /// Each event uses an explicit accessor over a private delegate field so the On* methods below
    /// can check for subscribers and invoke or post the delegate.
    /// </summary>
    private EventHandler<NodeAddedEventArgs> NodeMovedEvent;
    public event EventHandler<NodeAddedEventArgs> NodeMoved { add { NodeMovedEvent += value; } remove { NodeMovedEvent -= value; } }

    private EventHandler<NodeAddedEventArgs> NodeAddedEvent;
    public event EventHandler<NodeAddedEventArgs> NodeAdded { add { NodeAddedEvent += value; } remove { NodeAddedEvent -= value; } }

    private EventHandler<NodeEventArgs> NodeChangedEvent;
    public event EventHandler<NodeEventArgs> NodeChanged { add { NodeChangedEvent += value; } remove { NodeChangedEvent -= value; } }

    private EventHandler<NodeEventArgs> NodeChildrenInvalidatedEvent;
    public event EventHandler<NodeEventArgs> NodeChildrenInvalidated { add { NodeChildrenInvalidatedEvent += value; } remove { NodeChildrenInvalidatedEvent -= value; } }

    private EventHandler<NodeEventArgs> NodeDeletedEvent;
    public event EventHandler<NodeEventArgs> NodeDeleted { add { NodeDeletedEvent += value; } remove { NodeDeletedEvent -= value; } }

    private EventHandler<HierarchyAsyncErrorEventArgs> AsyncErrorEvent;
    public event EventHandler<HierarchyAsyncErrorEventArgs> AsyncError { add { AsyncErrorEvent += value; } remove { AsyncErrorEvent -= value; } }

    private EventHandler<NodeEventArgs> NodeChildrenRemovedEvent;
    public event EventHandler<NodeEventArgs> NodeChildrenRemoved { add { NodeChildrenRemovedEvent += value; } remove { NodeChildrenRemovedEvent -= value; } }

    private EventHandler<NodeEventArgs> RefreshStartedEvent;
    public event EventHandler<NodeEventArgs> RefreshStarted { add { RefreshStartedEvent += value; } remove { RefreshStartedEvent -= value; } }

    private EventHandler RefreshedEvent;
    public event EventHandler Refreshed { add { RefreshedEvent += value; } remove { RefreshedEvent -= value; } }

    private EventHandler CanceledEvent;
    public event EventHandler Canceled { add { CanceledEvent += value; } remove { CanceledEvent -= value; } }
    #endregion

    /// <summary>
    /// Posted with BeginInvoke when called off the UI thread, so handlers may run after this method
    /// returns.
    /// </summary>
    public virtual void OnNodeMoved(INode parentNode, INode prevSiblingNode, INode node) {
      if (NodeMovedEvent != null) {
        NodeAddedEventArgs args = new NodeAddedEventArgs(this, parentNode, prevSiblingNode, node);
        if (syncInvoke.InvokeRequired) {
          syncInvoke.BeginInvoke(NodeMovedEvent, new object[] { this, args });
        }
        else {
          NodeMovedEvent(this, args);
        }
      }
    }
    protected virtual void OnNodeAdded(NodeAddedEventArgs e) {
      if (NodeAddedEvent != null) {
        if (syncInvoke.InvokeRequired) {
          syncInvoke.BeginInvoke(NodeAddedEvent, new object[] { this, e });
        }
        else {
          NodeAddedEvent(this, e);
        }
      }
    }

    /// <summary>
    /// Queued events keep their arguments until OnRefreshed; nothing is queued when there are no
    /// subscribers at queue time.
    /// </summary>
    private void OnNodeAdded(bool delayed, INode parentNode, INode prevSiblingNode, INode node) {
      if (NodeAddedEvent != null) {
        NodeAddedEventArgs args = new NodeAddedEventArgs(this, parentNode, prevSiblingNode, node);
        if (delayed) {
          if (operationCache == null) {
            operationCache = new ArrayList();
          }
          operationCache.Add(new InternalOperation("NodeAdded", args));
        } else {
          OnNodeAdded(args);
        }
      }
    }

    protected virtual void OnNodeChanged(NodeEventArgs e) {
      if (NodeChangedEvent != null) {
        if (syncInvoke.InvokeRequired) {
          syncInvoke.BeginInvoke(NodeChangedEvent, new object[] { this, e });
        }
        else {
          NodeChangedEvent(this, e);
        }
      }
    }

    /// <summary>
    /// Same queuing rule as node-added events, under the name "NodeChanged".
    /// </summary>
    private void OnNodeChanged(bool delayed, INode node) {
      if (NodeChangedEvent != null) {
        NodeEventArgs args = new NodeEventArgs(this, node);
        if (delayed) {
          if (operationCache == null) {
            operationCache = new ArrayList();
          }
          operationCache.Add(new InternalOperation("NodeChanged", args));
        } else {
          OnNodeChanged(args);
        }
      }
    }

    /// <summary>
    /// Raised for each node popped by AfterChildrenInvalidated.
    /// </summary>
    protected virtual void OnNodeChildrenInvalidated(INode node) {
      if (NodeChildrenInvalidatedEvent != null) {
        NodeEventArgs args = new NodeEventArgs(this, node);
        if (syncInvoke.InvokeRequired) {
          syncInvoke.BeginInvoke(NodeChildrenInvalidatedEvent, new object[] { this, args });
        }
        else {
          NodeChildrenInvalidatedEvent(this, args);
        }
      }
    }

    protected virtual void OnNodeDeleted(NodeEventArgs e) {
      if (NodeDeletedEvent != null) {
        if (syncInvoke.InvokeRequired) {
          syncInvoke.BeginInvoke(NodeDeletedEvent, new object[] { this, e });
        }
        else {
          NodeDeletedEvent(this, e);
        }
      }
    }

    /// <summary>
    /// The delayed path adds to operationCache without creating it, so callers passing true must
    /// create the cache first, as DeleteNodes and DoRefresh do.
    /// </summary>
    private void OnNodeDeleted(bool delayed, INode node) {
      if (NodeDeletedEvent != null) {
        NodeEventArgs args = new NodeEventArgs(this, node);
        if (delayed) {
          operationCache.Add(new InternalOperation("NodeDeleted", args));
        } else {
          OnNodeDeleted(args);
        }
      }
    }

    /// <summary>
    /// Called from background work, so the handler is invoked on the UI thread with BeginInvoke
    /// followed by EndInvoke, blocking until its answer is available. The failure flag is cleared
    /// only when the arguments allow continuing and the answer is not CancelOperation; with no
    /// handler the answer is CancelOperation.
    /// </summary>
    protected virtual HierarchyErrorAction OnAsyncError(IAsyncOperation asyncOperation, Exception exception, bool canContinue, INode node) {
      lastRefreshFailed = true;

      if (AsyncErrorEvent != null) {
        HierarchyAsyncErrorEventArgs args = new HierarchyAsyncErrorEventArgs(asyncOperation, exception, canContinue, abortedByUser, node);

        if (syncInvoke.InvokeRequired) {
          IAsyncResult result = syncInvoke.BeginInvoke(AsyncErrorEvent, new object[] { this, args });
          syncInvoke.EndInvoke(result);
        } else {
          AsyncErrorEvent(this, args);
        }

        if (args.CanContinue && args.ErrorAction != HierarchyErrorAction.CancelOperation) {
          lastRefreshFailed = false;
        }

        return args.ErrorAction;
      } else {
        return HierarchyErrorAction.CancelOperation;
      }
    }

    /// <summary>
    /// Empty hook called before an inline failure is rethrown.
    /// </summary>
    protected virtual void OnError(Exception e) {
    }

    /// <summary>
    /// Unregisters the node's descendants before subscribers hear the children are gone.
    /// </summary>
    protected virtual void OnNodeChildrenRemoved(INode node) {
      ClearNodeSites(node, false);

      if (NodeChildrenRemovedEvent != null) {
        NodeEventArgs args = new NodeEventArgs(this, node);
        if (syncInvoke.InvokeRequired) {
          syncInvoke.BeginInvoke(NodeChildrenRemovedEvent, new object[] { this, args });
        }
        else {
          NodeChildrenRemovedEvent(this, args);
        }
      }
    }

    /// <summary>
    /// Resets the user-abort and failure flags for the new run; RefreshStarted is raised on the
    /// calling thread without posting.
    /// </summary>
    protected virtual void OnRefreshStarted(INode node) {
      abortedByUser = false;

      isRefreshing = true;
      lastRefreshFailed = false;

      if (RefreshStartedEvent != null) {
        RefreshStartedEvent(this, new NodeEventArgs(this, node));
      }
    }

    /// <summary>
    /// Replays queued events in their original order, then discards the cache; Refreshed is raised
    /// even if a replayed handler throws.
    /// </summary>
    protected virtual void OnRefreshed() {
      isRefreshing = false;

      try {
        inRefreshed = true;
        if (operationCache != null) {
          foreach (InternalOperation operation in operationCache) {
            switch (operation.Name) {
              case "NodeAdded":
                OnNodeAdded((NodeAddedEventArgs)operation.Args);
                break;
              case "NodeDeleted":
                OnNodeDeleted((NodeEventArgs)operation.Args);
                break;
              case "NodeChanged":
                OnNodeChanged((NodeEventArgs)operation.Args);
                break;
            }
          }
          operationCache.Clear();
          operationCache = null;
        }
      } finally {
        inRefreshed = false;
        if (RefreshedEvent != null) {
          RefreshedEvent(this, EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Raises NodeChildrenInvalidated in last-pushed-first order; the stack is cleared even if a
    /// handler throws, so stale nodes don't leak into the next build.
    /// </summary>
    private void AfterChildrenInvalidated() {
      try {
        while (invalidatedNodes.Count > 0) {
          OnNodeChildrenInvalidated(invalidatedNodes.Pop() as INode);
        }
      } finally {
        invalidatedNodes.Clear();
      }
    }
    #region IPropertyProvider Members

    /// <summary>
    /// Exposes the menu permission flags by name; unknown names return null.
    /// </summary>
    public virtual object GetProperty(string propertyName) {
      switch (propertyName) {
        case "AllowRename":
          return this.allowRenameMenu;
        case "AllowDelete":
          return this.allowDeleteMenu;
        case "AllowRefresh":
          return this.allowRefreshMenu && !this.inRefreshed;
        case "AllowProperties":
          return this.allowPropertiesMenu;
        default:
          return null;
      }
    }

    /// <summary>
    /// Values are unboxed as bool, so a non-bool value throws InvalidCastException; unknown names
    /// are ignored.
    /// </summary>
    public virtual void SetProperty(string propertyName, object value) {
      switch (propertyName) {
        case "AllowRename":
          this.allowRenameMenu = (bool)value;
          break;
        case "AllowDelete":
          this.allowDeleteMenu = (bool)value;
          break;
        case "AllowRefresh":
          this.allowRefreshMenu = (bool)value;
          break;
        case "AllowProperties":
          this.allowPropertiesMenu = (bool)value;
          break;
      }
    }

    public bool IsPropertySupported(string propertyName) {
      return propertyName == "AllowRename" ||
             propertyName == "AllowDelete" ||
             propertyName == "AllowRefresh" ||
             propertyName == "AllowProperties";
    }

    protected bool allowRefreshMenu = true;
    protected bool allowDeleteMenu = true;
    protected bool allowRenameMenu = true;
    protected bool allowPropertiesMenu = true;
    #endregion

    #region private enums
    /// <summary>
    /// Selects what ProcessNodeOperation applies to a node and the nodes sharing its object.
    /// </summary>
    private enum NodeOperation {
      Delete,
      Change
    }

    #endregion
  }
}
