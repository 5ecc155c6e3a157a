/*
 * Holds an operation name together with its event arguments, both fixed at construction. The
 * constants name node additions, deletions, changes, child removal and moves.
 */
using System;

namespace Devart.Shell.Utils
{
	public class InternalOperation
	{
		public const string NodeAddedOperation = "NodeAdded";
		public const string NodeDeletedOperation = "NodeDeleted";
		public const string NodeChangedOperation = "NodeChanged";
		public const string NodeChildrenRemovedOperation = "NodeChildrenRemoved";
		/// <summary>
		/// Unlike the other constants, this value keeps the Operation suffix.
		/// </summary>
		public const string NodeMovedOperation = "NodeMovedOperation";
		public InternalOperation(string name, EventArgs args)
		{
			this.name = name;
			this.args = args;
		}

		private string name;

		public string Name
		{
			get { return name; }
		}
		private EventArgs args;

		public EventArgs Args
		{
			get { return args; }
		}

	}
}
