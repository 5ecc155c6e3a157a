using Devart.SytaTor.SqlServer.AddIn;
using UI;

namespace Devart.SytaTor.SchemaCompare.SqlServer.AddIn
{
    public partial class Connect
    {
        /// <summary>
        /// Shows the compare tool window, creating it on first use, and binds it to the compare
        /// view model.
        /// </summary>
        private void ShowCompareWindow()
        {
            IToolWindowManager toolWindowManager = (IToolWindowManager)Container.Resolve(typeof(IToolWindowManager));
            toolWindowManager.Initialize(AddInInstance, DTE);

            ISsmsToolWindow toolWindow = toolWindowManager.Create(typeof(WrapControl), AddInCompareControl.Guid, DbExplorerMenuModelName, Properties.Resources.AddInApp);
            IAddinView view = toolWindow.GetView();
            view.ViewModel = compareHandler;
            compareHandler.SetCompareControl(((WrapControl)view).CompareControl);

            toolWindow.Activate();
        }
    }
}
