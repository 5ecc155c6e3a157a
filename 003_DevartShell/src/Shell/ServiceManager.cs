/*
 * Keeps one static registry of services on an IocServiceProvider and records in loaded each
 * instance once it exists, either when it is added directly or when the provider calls its
 * creator. Callers can watch a service type through DoWhenServiceCreated and get callbacks when it
 * is created and when it is removed. The lock on loaded guards both loaded and watches, and
 * callbacks run after that lock is released, so a callback can call back into the manager. The
 * remaining members are shortcuts to the shell's well-known services and to global state that the
 * host sets.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Globalization;
using System.Windows.Forms;
using Devart.IoC;
using Devart.Shell.Interfaces;
using Devart.Shell.Utils;

namespace Devart.Shell
{
	/// <summary>
	/// The program's services by type. A service added with a creator is made on first use.
	/// </summary>
	public static class ServiceManager
	{
		private static readonly IocServiceProvider services = new IocServiceProvider(null);
		/// <summary>
		/// Instances that exist now, keyed by the type they were registered as. A type whose
		/// creator has not run yet has no entry here.
		/// </summary>
		private static readonly Dictionary<Type, object> loaded = new Dictionary<Type, object>();
		private static readonly List<ServiceWatch> watches = new List<ServiceWatch>();
		/// <summary>
		/// Read once when the static fields are initialized, so later changes to CurrentCulture do
		/// not alter OriginalCulture.
		/// </summary>
		private static readonly CultureInfo originalCulture = CultureInfo.CurrentCulture;

		#region Registry

		public static void AddService(Type serviceType, object service)
		{
			services.AddService(serviceType, service);
			// An instance added directly counts as created at once, so watches of its type fire
			// here.
			OnCreated(serviceType, service);
		}

		public static void AddService(Type serviceType, ServiceCreatorCallback creator)
		{
			// The creator is wrapped so that the instance it returns is recorded and announced to
			// watches as soon as the provider makes it.
			services.AddService(serviceType, (container, type) => {
				object service = creator(container, type);
				OnCreated(type, service);
				return service;
			});
		}

		public static void RemoveService(Type serviceType)
		{
			object service;
			List<ServiceWatch> removed;
			lock (loaded) {
				loaded.TryGetValue(serviceType, out service);
				loaded.Remove(serviceType);
				// Watches are collected under the lock and called after it. Their onRemoved runs
				// only if an instance had been created, so removing a service whose creator never
				// ran notifies nobody.
				removed = watches.FindAll(w => w.ServiceType == serviceType);
			}
			services.RemoveService(serviceType);
			if (service != null)
				removed.ForEach(w => w.Removed(service));
		}

		public static object GetService(Type serviceType)
		{
			return services.GetService(serviceType);
		}

		public static T GetService<T>()
		{
			// Casts directly, so a registered object of another type throws InvalidCastException.
			// TryGetService instead gives null when the result is not a T.
			return (T)GetService(typeof(T));
		}

		public static T TryGetService<T>() where T : class
		{
			return GetService(typeof(T)) as T;
		}

		public static bool IsServiceRegistered(Type serviceType)
		{
			return services.CanResolve(serviceType);
		}

		public static bool IsServiceLoaded(Type serviceType)
		{
			lock (loaded)
				return loaded.ContainsKey(serviceType);
		}

		public static bool IsServiceLoaded<T>()
		{
			return IsServiceLoaded(typeof(T));
		}

		/// <summary>
		/// Runs onCreated when the service is made (at once if it is already), and onRemoved when
		/// it is removed, until the returned object is disposed.
		/// </summary>
		public static IDisposable DoWhenServiceCreated<T>(Action<T> onCreated, Action<T> onRemoved)
		{
			// Adding the watch and reading loaded happen under one lock, so a creation that runs
			// at the same time is either already in loaded or finds the new watch.
			var watch = new ServiceWatch(typeof(T), s => onCreated((T)s), onRemoved == null ? null : new Action<object>(s => onRemoved((T)s)));
			object service;
			lock (loaded) {
				watches.Add(watch);
				loaded.TryGetValue(typeof(T), out service);
			}
			if (service != null)
				watch.Created(service);
			return watch;
		}

		private static void OnCreated(Type serviceType, object service)
		{
			List<ServiceWatch> created;
			lock (loaded) {
				loaded[serviceType] = service;
				created = watches.FindAll(w => w.ServiceType == serviceType);
			}
			created.ForEach(w => w.Created(service));
		}

		private class ServiceWatch : IDisposable
		{
			private readonly Action<object> onCreated;
			private readonly Action<object> onRemoved;

			public ServiceWatch(Type serviceType, Action<object> onCreated, Action<object> onRemoved)
			{
				ServiceType = serviceType;
				this.onCreated = onCreated;
				this.onRemoved = onRemoved;
			}

			public Type ServiceType { get; private set; }

			public void Created(object service)
			{
				onCreated(service);
			}

			public void Removed(object service)
			{
				if (onRemoved != null)
					onRemoved(service);
			}

			public void Dispose()
			{
				lock (loaded)
					watches.Remove(this);
			}
		}

		#endregion

		#region Services

		/// <summary>
		/// Each property looks its service up on every read and is null when the lookup yields
		/// nothing of that interface.
		/// </summary>
		public static IShell Shell { get { return TryGetService<IShell>(); } }
		public static ICommandService Commands { get { return TryGetService<ICommandService>(); } }
		public static IOptionsService Options { get { return TryGetService<IOptionsService>(); } }
		public static IMessageService Messages { get { return TryGetService<IMessageService>(); } }
		public static IWindowService Windows { get { return TryGetService<IWindowService>(); } }
		public static IDocumentService Documents { get { return TryGetService<IDocumentService>(); } }
		public static IUIShell UIShell { get { return TryGetService<IUIShell>(); } }
		public static IPropertyBrowser PropertyBrowser { get { return TryGetService<IPropertyBrowser>(); } }
		public static IHelpService Help { get { return TryGetService<IHelpService>(); } }
		public static IErrorList ErrorList { get { return TryGetService<IErrorList>(); } }
		public static IStatusBar StatusBar { get { return TryGetService<IStatusBar>(); } }
		public static IFileChangeService FileChange { get { return TryGetService<IFileChangeService>(); } }
		public static IAsyncOperationService AsyncOperations { get { return TryGetService<IAsyncOperationService>(); } }
		public static ISynchronizeInvokeEx SyncInvoke { get { return TryGetService<ISynchronizeInvokeEx>(); } }
		public static IImageRepository Images { get { return TryGetService<IImageRepository>(); } }
		public static ICommandBarService CommandBars { get { return TryGetService<ICommandBarService>(); } }
		public static IFeatureService Features { get { return TryGetService<IFeatureService>(); } }
		public static IModuleService Modules { get { return TryGetService<IModuleService>(); } }
		public static IWaitService Wait { get { return TryGetService<IWaitService>(); } }
		public static IEventService Events { get { return TryGetService<IEventService>(); } }
		public static IUIContextsService UIContexts { get { return TryGetService<IUIContextsService>(); } }
		public static IGlobalsService Globals { get { return TryGetService<IGlobalsService>(); } }
		public static IVisualStyleService VisualStyle { get { return TryGetService<IVisualStyleService>(); } }

		/// <summary>
		/// The program's component container, set by the host that builds it.
		/// </summary>
		public static IIocContainer Container { get; set; }

		public static IIocContainer GetContainer(Guid id)
		{
			// Null when no container has been set; otherwise the lookup by id is left to the
			// container's indexer.
			return Container != null ? Container[id] : null;
		}

		/// <summary>
		/// The program's main window, set by the shell when it shows it.
		/// </summary>
		public static IWin32Window MainWindow { get; set; }

		#endregion

		/// <summary>
		/// The culture the program shows text in.
		/// </summary>
		public static CultureInfo CultureInfo
		{
			get { return CultureInfo.CurrentCulture; }
		}

		/// <summary>
		/// The culture the program started in, before the shell changed any.
		/// </summary>
		public static CultureInfo OriginalCulture
		{
			get { return originalCulture; }
		}

		public static void TraceException(object sender, Exception e)
		{
			Tracer.WriteException(e);
		}

		/// <summary>
		/// Writes the error to the log and shows its message when the program has a message service.
		/// </summary>
		public static void HandleException(object sender, Exception e)
		{
			TraceException(sender, e);
			IMessageService messages = Messages;
			// Only the exception's Message is shown, with no owner window; the full exception goes
			// to the trace.
			if (messages != null)
				messages.ShowError(null, e.Message);
		}
	}
}
