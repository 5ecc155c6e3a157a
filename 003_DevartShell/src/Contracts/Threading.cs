/*
 * Event arguments record a synchronized call: the thread, the delegate and its arguments, and, for
 * completion, the exception. ISynchronizeInvokeEx extends ISynchronizeInvoke with events raised
 * around these calls and with the thread that runs them.
 */
using System;
using System.ComponentModel;
using System.Threading;

namespace Devart.Common
{
	public class SyncInvokeEventArgs : EventArgs
	{
		public SyncInvokeEventArgs(Thread thread, Delegate method, object[] args)
		{
			Thread = thread;
			Method = method;
			Args = args;
		}

		/// <summary>
		/// The setters are private, so the values are fixed at construction; only the elements of
		/// the Args array can still be changed.
		/// </summary>
		public Thread Thread { get; private set; }
		public Delegate Method { get; private set; }
		public object[] Args { get; private set; }
	}

	public class SyncInvokeCompleteEventArgs : SyncInvokeEventArgs
	{
		/// <summary>
		/// Passes the call details on to the base class and adds the exception for the completion
		/// and error events.
		/// </summary>
		public SyncInvokeCompleteEventArgs(Thread thread, Delegate method, object[] args, Exception exception)
			: base(thread, method, args)
		{
			Exception = exception;
		}

		public Exception Exception { get; private set; }
	}
}

namespace Devart.Shell
{
	using Devart.Common;

	public interface ISynchronizeInvokeEx : ISynchronizeInvoke
	{
		event EventHandler<SyncInvokeEventArgs> Invoking;
		event EventHandler<SyncInvokeCompleteEventArgs> Invoked;
		event EventHandler<SyncInvokeCompleteEventArgs> UnhandledError;
		Thread SyncThread { get; }
		bool TransferException { get; set; }
		bool IsDisposed { get; }
	}
}
