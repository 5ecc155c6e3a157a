/*
 * The add-in class fills a product-info record in its constructor and, in its connection routine,
 * builds the compare view model and adds a parent menu item with two sub-items to database nodes
 * of the object explorer. Those sub-items show the compare window and pass the explorer's selected
 * node to the view model as source or target, unless that side reports busy. Command status and
 * execution react only to a command whose name matches the stored command. On disconnection the
 * toolbar button is removed for user close or host shutdown, the view model is disposed, and the
 * base disconnection runs last.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;

using System.Runtime.InteropServices;

using EnvDTE;
using EnvDTE80;
using Extensibility;
using Microsoft.VisualStudio.CommandBars;
using Devart.SytaTor.SqlServer.AddIn;
using Devart.SytaTor.MSSMS.AddIn;
using CompareViewModels;

using Image = System.Drawing.Image;
using System.Globalization;

namespace Devart.SytaTor.SchemaCompare.SqlServer.AddIn
{
	/// <summary> 
	/// The object for implementing an Add-in. 
	/// </summary> 
	[GuidAttribute("BC14635B-0058-444D-AEB3-E4AD0DF97CD8"), ComVisibleAttribute(true)]
    public partial class Connect : ConnectBase
	{
		/// <summary> 
		/// Implements the constructor for the Add-in object. 
		/// </summary> 
		public Connect()
		{
            // Application information
            this.productInfo = new AddInProductInfo(Assembly.GetExecutingAssembly());
            // The same resource icon is used again as the menu bitmap in OnConnectionRoutine.
            this.productInfo.Icon = Properties.Resources.AddInApp;

            // Site codes
            string appSiteCode = "sytator/sql/schemacompare/";
            string wwwDevart = "www.vendor.example/";
            string devart = "http://vendor.example/";

            // General information
            this.productInfo.HomePage = wwwDevart + appSiteCode;
            this.productInfo.OrderLink = wwwDevart + appSiteCode + "ordering.html";
            this.productInfo.ForumLink = "http://forums.vendor.example/viewforum.php?f=33";
            // Spaces in the product name become %20 so the name fits in the query string; a
            // product name "A B" is sent as pn=A%20B, and the assembly version is sent as pv.
            this.productInfo.FeedbackLink = string.Format(devart + appSiteCode + "feedback/?pn={0}&pv={1}&s=2", productInfo.ProductName.Replace(" ", "%20"), productInfo.Version, CultureInfo.InvariantCulture);
            this.productInfo.SupportLink = wwwDevart + appSiteCode + "support.html";
            this.productInfo.BlogLink = "http://blog.vendor.example/category/sytator-sqlserver";
            this.productInfo.SiteCode = appSiteCode;
            this.productInfo.SiteTargetIde = null;
			this.productInfo.IsTrial = true;    
        
            // Specific information
			this.productInfo.TopProductLink = wwwDevart + "sytator/sql/studio/";
            this.productInfo.DocumentationLink = string.Format(@"{0}{1}/docs/index.html", devart, appSiteCode);
		}

        /// <summary>
        /// Runs the base routine, then resolves its handlers from Container. The menu items must be
        /// added before Start is called on the menu handler.
        /// </summary>
        protected override void OnConnectionRoutine()
        {
            base.OnConnectionRoutine();

            Bitmap bmp = Properties.Resources.AddInApp;
            // Pixels of the Fuchsia key colour become transparent, so the icon's background
            // doesn't show in the explorer menu.
            bmp.MakeTransparent(System.Drawing.Color.Fuchsia);
            
            // AsSource_Click and AsTarget_Click use this instance, and OnDisconnection disposes
            // it.
            compareHandler = new CompareViewModel(this.productInfo);

            // The cast throws InvalidCastException if the resolved object doesn't implement
            // IObjectExplorerMenuHandler.
            this.objectExplorerMenuHandler = (IObjectExplorerMenuHandler)Container.Resolve(typeof(IObjectExplorerMenuHandler));

            // The parent item appears only for NodeType.Databases nodes and gets a null handler,
            // so only its two sub-items react to clicks.
            IDbExplorerMenuItem parentMenuItem = this.objectExplorerMenuHandler.AddMenuItem(CompareMenuText, bmp, NodeType.Databases, null);
            this.objectExplorerMenuHandler.AddSubMenuItem(parentMenuItem, "Set as Source", null, new EventHandler(AsSource_Click));
            this.objectExplorerMenuHandler.AddSubMenuItem(parentMenuItem, "Set as Target", null, new EventHandler(AsTarget_Click));

            this.objectExplorerMenuHandler.Start();

            // The resolved drag-drop handler isn't stored; only the Resolve call is made.
            Container.Resolve(typeof(IObjectExplorerDragDropHandler));
        }

        #region Static Variables

        static string CompareMenuText = "Schema Compare";

        #endregion

        #region Private variables
        /// <summary>
        /// Compared by Name in CommandQueryStatus and CommandExecute; while it is null, both treat
        /// every command as foreign.
        /// </summary>
        private Command command;
		/// <summary>
		/// Deleted only when the add-in is closed by the user or the host shuts down.
		/// </summary>
		private CommandBarButton toolbarButton;
        private IObjectExplorerMenuHandler objectExplorerMenuHandler;

        private static string DbExplorerMenuModelName = "sytaTor Schema Compare";

        private CompareViewModel compareHandler;
        /// <summary>
        /// Built in the constructor and passed to the CompareViewModel when the add-in connects.
        /// </summary>
        private AddInProductInfo productInfo;
		#endregion

		#region ConnectBase implementation

        protected override string ProductAssemblyName
        {
            get { return "schemacompare.exe"; }
        }

		/// <summary>
		/// Implements the OnStartupComplete method of the IDTExtensibility2 interface.
		/// Receives notification that the host application has completed loading. 
		/// </summary> 
		/// <param name="custom"></param>
		public override void OnStartupComplete(ref Array custom)
		{
			base.OnStartupComplete(ref custom);
		}

        /// <summary>Implements the OnDisconnection method of the interface. 
        /// Receives notification that the Add-in is being unloaded.</summary>   
        /// <param name="disconnectMode">A value that indicates the add-in unload mode.</param>
        /// <param name="custom">An array of parameters that are host application specific.</param>
        public override void OnDisconnection(ext_DisconnectMode disconnectMode, ref Array custom)
        {
            // Only these two unload modes delete the toolbar button; for any other mode the button
            // is left in place.
            switch (disconnectMode)
            {
                case ext_DisconnectMode.ext_dm_UserClosed:
                case ext_DisconnectMode.ext_dm_HostShutdown:
                    if (this.toolbarButton != null)
                    {
                        this.toolbarButton.Delete(true);
                    }

                    break;
            }

            // Nulling the field after Dispose makes a repeated disconnection skip the disposal.
            if (compareHandler != null)
            {
                compareHandler.Dispose();
                compareHandler = null;
            }

            // The base disconnection runs after this class's own cleanup.
            base.OnDisconnection(disconnectMode, ref custom);
        }

        /// <summary>
		/// Returns an enabled/disabled state.
		/// </summary>
		/// <param name="cmdName">The command name</param>
		/// <param name="neededText">The text status</param>
		/// <param name="statusOption">The availability of a command</param>
		/// <param name="commandText"></param>
		protected override void CommandQueryStatus(string cmdName, vsCommandStatusTextWanted neededText, ref vsCommandStatus statusOption, ref object commandText)
		{
			// For any other command, or when status text is requested, statusOption is left
			// unchanged.
			if (neededText == vsCommandStatusTextWanted.vsCommandStatusTextWantedNone && this.command != null && cmdName == this.command.Name)
			{
                statusOption = vsCommandStatus.vsCommandStatusSupported | vsCommandStatus.vsCommandStatusEnabled;
			}
		}

		/// <summary> 
		/// Implements the CommandExecute.
		/// </summary> 
        /// <param name="cmdName">The command name</param>
        /// <param name="executeOption"></param>
        protected override bool CommandExecute(string cmdName, vsCommandExecOption executeOption)
		{
			// Only the default execution option for this add-in's own command is reported as
			// handled; anything else returns false.
			if (executeOption == vsCommandExecOption.vsCommandExecOptionDoDefault && this.command != null && cmdName == this.command.Name)
			{
				ShowCompareWindow();

                return true;
			}

            return false;
        }

		#endregion 		

        #region volatile form events

        /// <summary>
        /// The compare window is shown first, then the node currently selected in the explorer is
        /// read.
        /// </summary>
        void AsSource_Click(object sender, EventArgs e)
        {
            ShowCompareWindow();

            IObjectExplorerHelper objectExplorerHelper = (IObjectExplorerHelper)Container.Resolve(typeof(IObjectExplorerHelper));
            IDbExplorerNode selectedItem = objectExplorerHelper.GetSelectedNode();

            // While the source side is busy the click still shows the window but the selection is
            // dropped silently.
            if (!compareHandler.IsSourceBusy)
            { 
                compareHandler.SourceNode = selectedItem;
            }
        }

        /// <summary>
        /// Mirrors AsSource_Click for the target side, checking IsTargetBusy instead.
        /// </summary>
        void AsTarget_Click(object sender, EventArgs e)
        {
            ShowCompareWindow();

            IObjectExplorerHelper objectExplorerHelper = (IObjectExplorerHelper)Container.Resolve(typeof(IObjectExplorerHelper));
            IDbExplorerNode selectedItem = objectExplorerHelper.GetSelectedNode();
            if (!compareHandler.IsTargetBusy)
            {
                compareHandler.TargetNode = selectedItem;
            }
        }
        #endregion
    }
}
