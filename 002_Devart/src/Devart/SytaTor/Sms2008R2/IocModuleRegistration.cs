/*
 * Registers the add-in's Object Explorer services with the IoC container, mostly as singletons
 * bound to their interfaces. One registration goes to the global ServiceManager container instead
 * of the builder that was passed in.
 */
namespace Devart.SytaTor.Sms2008R2
{
    using ExplorerServices;
    using NavigableExplorers;
    using ObjectExplorerDragDrop;
    using ObjectExplorerExtensions;
    using ObjectExplorerHelpers;
    using ObjectExplorerMenus;
    using ObjectExplorerMenuHandlers;
    using ObjectExplorerNavigation;
    using SqlDocumentProviders;
    using UrnBuilding;

    using System.Runtime.CompilerServices;
    using Devart.SytaTor.SqlServer.AddIn;
    using Devart.Shell;

    internal class IocModuleRegistration : IIocModuleRegistration
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Register(IIocContainerBuilder builder)
        {
            builder.RegisterSingletone<DragDropHandler, IObjectExplorerDragDropHandler>();
            builder.RegisterSingletone<MenuHandler, IObjectExplorerMenuHandler>();
            builder.RegisterSingletone<ObjectExplorerHelper, IObjectExplorerHelper>();
            builder.RegisterSingletone<NodeExtensionManager, IObjectExplorerNodeExtensionManager>();
            builder.RegisterSingletone<UrnStringBuilder, IUrnStringBuilder>();

            // NodeExtension is the only type here added with Register instead of
            // RegisterSingletone.
            builder.Register<NodeExtension, INodeExtension>();

            // ExplorerService is registered on the shared ServiceManager.Container, cast to a
            // builder. When that container is null, the registration is skipped and no error is
            // raised.
            if (ServiceManager.Container != null)
            {
                ((IIocContainerBuilder)ServiceManager.Container).RegisterSingletone<ExplorerService, IExplorerService>();
            }

            builder.RegisterSingletone<SqlDocumentProvider, IOpenSqlDocumentProvider>();
            builder.RegisterSingletone<NavigableObjectExplorer, INavigableObjectExplorer>();
            builder.RegisterSingletone<ObjectExplorerNavigator, INavigable>();
            builder.RegisterSingletone<ToolWindowManager, IToolWindowManager>();
        }
    }
}
