/*
 * Keeps a list of the asynchronous operations that are registered and answers by name whether one
 * of them is running. Each access to the list takes a lock on it, so operations may be added,
 * removed and queried from different threads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Devart.Shell
{
	/// <summary>
	/// Keeps the running asynchronous operations; their events go back to the target's thread.
	/// </summary>
	public class AsyncOperationService : IAsyncOperationService
	{
		/// <summary>
		/// Both the list and the lock on it are owned here.
		/// </summary>
		private readonly List<IAsyncOperation> operations = new List<IAsyncOperation>();

		public AsyncOperationService(ISynchronizeInvoke target)
		{
			Target = target;
		}

		public ISynchronizeInvoke Target { get; private set; }

		public void RegisterOperation(IAsyncOperation operation)
		{
			// Adding does not check for duplicates, so an operation may appear twice.
			lock (operations)
				operations.Add(operation);
		}

		public void UnregisterOperation(IAsyncOperation operation)
		{
			// Removes only the first entry equal to the operation; nothing happens if it isn't in
			// the list.
			lock (operations)
				operations.Remove(operation);
		}

		public bool IsRunning(string name)
		{
			// Compares names with ==, which is ordinal and case-sensitive, so "Load" doesn't match
			// "load".
			lock (operations)
				return operations.Exists(o => o.Name == name);
		}
	}
}
