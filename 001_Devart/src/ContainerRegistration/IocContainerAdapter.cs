/*
 * Presents one flat IocContainer through the IIocContainer and builder interfaces, forwarding
 * registration and resolution by service type only. Names and constructor arguments passed to
 * Register, RegisterSingletone and Resolve are accepted but not forwarded. Child-container calls
 * return null or this same adapter, and Dispose disposes the wrapped container.
 */
namespace ContainerRegistration
{
    using System;
    using System.Runtime.CompilerServices;
    using Devart.Shell;
    using Devart.IoC;

    internal class IocContainerAdapter : IIocContainer, IIocContainerBuilder, IDisposable
    {
        private IocContainer _container;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IocContainerAdapter()
        {
            _container = new IocContainer();
            // The adapter registers itself as the IIocContainer instance, so resolving
            // IIocContainer from the container yields this adapter rather than the inner
            // container.
            _container.Add(typeof(IIocContainer), this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IIocContainerBuilder CreateContainer(Guid parent)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsRegistered<T>()
        {
            // A type counts as registered whenever the container reports it can resolve it, not
            // only when it was added through this adapter.
            return _container.CanResolve(typeof(T));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Register(Type serviceType, Type assemblyType, string name)
        {
            // The name is dropped, so registration is keyed by serviceType alone; this overload
            // behaves exactly like the two-argument one.
            _container.Add(serviceType, assemblyType);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Register(Type serviceType, Type assemblyType)
        {
            _container.Add(serviceType, assemblyType);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RegisterSingletone(Type serviceType, Type assemblyType, string name)
        {
            // Same as Register but passes IocLifestyle.Singletone to the container; the name is
            // dropped here too.
            _container.Add(serviceType, assemblyType, IocLifestyle.Singletone);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RegisterSingletone(Type serviceType, Type assemblyType)
        {
            _container.Add(serviceType, assemblyType, IocLifestyle.Singletone);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IIocDependency<T> CreateDependency<T>() where T : class
        {
            throw new NotSupportedException();
        }

        public Guid Id
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The adapter reports no identity of its own; combined with the indexer below,
                // every id leads back to this single container.
                return Guid.Empty;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Resolve(Type serviceType, string serviceName, params object[] args)
        {
            // serviceName and args are ignored; the result depends only on serviceType, as in the
            // other two Resolve overloads.
            return _container.Resolve(serviceType);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public T Resolve<T>(string serviceName, params object[] args) where T : class
        {
            return _container.Resolve<T>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Resolve(Type serviceType, params object[] args)
        {
            return _container.Resolve(serviceType);
        }

        public IIocContainer this[Guid id]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Any id maps to this adapter, so lookups by id all reach the same flat container.
                return this;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Disposal is forwarded to the wrapped IocContainer.
            _container.Dispose();
        }
    }
}
