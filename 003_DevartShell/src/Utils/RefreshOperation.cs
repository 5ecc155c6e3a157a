/*
 * Wraps a refresh delegate as an asynchronous UI operation: callers set WorkingNode and Force, and
 * DoWork later passes both to the delegate.
 */
using System.Windows.Forms;
using Devart.Shell.Interfaces;

namespace Devart.Shell.Utils
{
    public class RefreshOperation : AsyncUIOperation
    {
        private INode workingNode;
        private bool force;
        private readonly RefreshDelegate refresh;

        public RefreshOperation(RefreshDelegate refresh)
            : this(refresh, null)
        {
        }

        public RefreshOperation(RefreshDelegate refresh, string operationName)
        {
            // A null operation name falls back to "HierarchyRefresh".
            name = operationName ?? "HierarchyRefresh";
            this.refresh = refresh;
        }

        public INode WorkingNode
        {
            get { return workingNode; }
            set { workingNode = value; }
        }

        public bool Force
        {
            get { return force; }
            set { force = value; }
        }

        #region IAsyncUIOperation Members

        protected override void DoWork()
        {
            // The fields are read only when the work runs, so values set after construction are
            // the ones used.
            refresh(workingNode, force);
        }

        #endregion
    }
}
