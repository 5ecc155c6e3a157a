/*
 * Declares a dependency-injection scheme. A builder registers service types against implementation
 * types, optionally by name or as singletons. A container resolves them with extra arguments and
 * reaches other containers by Guid, and modules register through the builder. The extension
 * methods add generic forms of Resolve and Register.
 */
using System;

namespace Devart.Shell
{
	/// <summary>
	/// A dependency on a component of type T that is resolved when first needed.
	/// </summary>
	public interface IIocDependency<T> where T : class
	{
	}

	public interface IIocContainer
	{
		Guid Id { get; }
		IIocContainer this[Guid id] { get; }
		bool IsRegistered<T>();
		object Resolve(Type serviceType, params object[] args);
		object Resolve(Type serviceType, string serviceName, params object[] args);
		T Resolve<T>(string serviceName, params object[] args) where T : class;
		IIocDependency<T> CreateDependency<T>() where T : class;
	}

	public interface IIocContainerBuilder
	{
		IIocContainerBuilder CreateContainer(Guid parent);
		void Register(Type serviceType, Type assemblyType);
		void Register(Type serviceType, Type assemblyType, string name);
		void RegisterSingletone(Type serviceType, Type assemblyType);
		void RegisterSingletone(Type serviceType, Type assemblyType, string name);
	}

	/// <summary>
	/// Registers a module's components with a container builder.
	/// </summary>
	public interface IIocModuleRegistration
	{
		void Register(IIocContainerBuilder builder);
	}

	public static class IocContainerExtentions
	{
		public static T Resolve<T>(this IIocContainer container, params object[] args)
		{
			// The untyped result is cast to T, so an object of another type makes the cast throw
			// InvalidCastException.
			return (T)container.Resolve(typeof(T), args);
		}

		/// <summary>
		/// Type arguments are implementation first and service second, the reverse of
		/// Register(serviceType, assemblyType); the constraint makes a mismatched pair a compile
		/// error.
		/// </summary>
		public static void Register<TImplementation, TService>(this IIocContainerBuilder builder)
			where TImplementation : TService
		{
			builder.Register(typeof(TService), typeof(TImplementation));
		}

		public static void RegisterSingletone<TImplementation, TService>(this IIocContainerBuilder builder)
			where TImplementation : TService
		{
			builder.RegisterSingletone(typeof(TService), typeof(TImplementation));
		}
	}
}
