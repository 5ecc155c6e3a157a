/*
 * Declares the contracts for background operations. An operation has a name, start, cancel and
 * wait members and a Done event. Event argument classes carry the operation and, for failures, its
 * exception. A service registers operations, exposes its UI target as ISynchronizeInvoke and
 * answers by name whether one is running. IAsyncUIOperation adds an animation, status text and a
 * UI priority on top of the base contract.
 */
using System;
using System.ComponentModel;

namespace Devart.Shell
{
	public interface IAsyncOperation
	{
		string Name { get; set; }
		bool CancelRequested { get; }
		bool IsDone { get; }
		event EventHandler<AsyncOperationEventArgs> Done;
		void Start(bool inCurrentThread = false);
		void Invoke();
		void Cancel();
		bool CancelAndWait();
		bool WaitUntilDone();
	}

	public class AsyncOperationEventArgs : EventArgs
	{
		public AsyncOperationEventArgs(IAsyncOperation asyncOperation)
		{
			AsyncOperation = asyncOperation;
		}

		public IAsyncOperation AsyncOperation { get; private set; }
	}

	/// <summary>
	/// Derives from AsyncOperationEventArgs, so a handler typed for the base arguments can take it
	/// and still read AsyncOperation.
	/// </summary>
	public class AsyncExceptionEventArgs : AsyncOperationEventArgs
	{
		public AsyncExceptionEventArgs(IAsyncOperation asyncOperation, Exception exception)
			: base(asyncOperation)
		{
			Exception = exception;
		}

		public Exception Exception { get; private set; }
	}

	public class AlreadyRunningException : Exception
	{
		public AlreadyRunningException()
			: base("The operation is already running.")
		{
		}
	}

	/// <summary>
	/// Keeps the running asynchronous operations and the UI target they report back to.
	/// </summary>
	public interface IAsyncOperationService
	{
		ISynchronizeInvoke Target { get; }
		void RegisterOperation(IAsyncOperation operation);
		void UnregisterOperation(IAsyncOperation operation);
		bool IsRunning(string name);
	}
}

namespace Devart.Shell.Interfaces.Utils
{
	using System.Drawing;

	public delegate void StatusTextChangedEventHandler(IAsyncUIOperation sender, string statusText);

	public interface IAsyncUIOperation : IAsyncOperation
	{
		Bitmap Animation { get; }
		string StatusText { get; set; }
		int UIPriority { get; }
		bool ShowStatus { get; set; }
		event StatusTextChangedEventHandler StatusTextChanged;
	}
}
