/*
 * Wraps a supplied child-creation delegate in an AsyncUIOperation. DoWork passes WorkingNode and
 * Recursive to the delegate, so both properties should be set before the work runs.
 */
using System.Windows.Forms;

namespace Devart.Shell.Utils
{
	public class CreateChildrenOperation : AsyncUIOperation
	{
		private readonly CreateChildrenDelegate createChildren;

		public CreateChildrenOperation(CreateChildrenDelegate createChildren)
		{
			name = "CreateChildren";
			this.createChildren = createChildren;
		}

		private INode workingNode;

		public INode WorkingNode
		{
			get { return workingNode; }
			set { workingNode = value; }
		}
		private bool recursive;

		public bool Recursive
		{
			get { return recursive; }
			set { recursive = value; }
		}

		protected override void DoWork()
		{
			// The delegate receives Skip by reference and may change it, but DoWork ignores the
			// value it ends with.
			HierarchyErrorAction action=HierarchyErrorAction.Skip;
			createChildren(workingNode, recursive, true, ref action);
		}
	}
}
