// Stands in for SQL Server Management Studio's automation object (EnvDTE80.DTE2), which is also its OLE service
// provider: version, commands, windows, the active document, and the Object Explorer service. The members that
// the add-in does not use throw NotSupportedException.
using System;
using System.Runtime.InteropServices;
using EnvDTE;
using EnvDTE80;
using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;

namespace SsmsHost
{
    /// <summary>
    /// Gives the add-in the host version from the settings, the command and window collections it
    /// builds over the main form, and the query window of the selected tab. As an OLE service
    /// provider it serves only the Object Explorer service.
    /// </summary>
    internal sealed class HostDte : DTE2, Microsoft.VisualStudio.OLE.Interop.IServiceProvider
    {
        private const int S_OK = 0;
        private const int E_NOINTERFACE = unchecked((int)0x80004002);

        private readonly MainForm mainForm;
        private readonly string version;
        private readonly IObjectExplorerService objectExplorerService;
        private readonly HostCommands commands;
        private readonly HostWindows windows;

        public HostDte(MainForm mainForm, string version, IObjectExplorerService objectExplorerService)
        {
            this.mainForm = mainForm;
            this.version = version;
            this.objectExplorerService = objectExplorerService;
            commands = new HostCommands(mainForm.ToolsMenu);
            windows = new HostWindows(mainForm);
        }

        public string Version
        {
            get { return version; }
        }

        public DTE DTE
        {
            get { return this; }
        }

        public Commands Commands
        {
            get { return commands; }
        }

        public Windows Windows
        {
            get { return windows; }
        }

        public Document ActiveDocument
        {
            get { return mainForm.ActiveDocument; }
        }

        /// <summary>
        /// Serves the Object Explorer service by its type GUID, as an IUnknown pointer.
        /// </summary>
        public int QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject)
        {
            if (guidService == typeof(IObjectExplorerService).GUID)
            {
                // The IUnknown pointer is returned whatever riid asks for, whereas
                // IServiceProvider.QueryService gives a pointer to the interface that riid names.
                ppvObject = Marshal.GetIUnknownForObject(objectExplorerService);
                return S_OK;
            }
            ppvObject = IntPtr.Zero;
            return E_NOINTERFACE;
        }

        public string Name { get { throw new NotSupportedException(); } }
        public string FileName { get { throw new NotSupportedException(); } }
        public object CommandBars { get { throw new NotSupportedException(); } }
        public Events Events { get { throw new NotSupportedException(); } }
        public AddIns AddIns { get { throw new NotSupportedException(); } }
        public Window MainWindow { get { throw new NotSupportedException(); } }
        public Window ActiveWindow { get { throw new NotSupportedException(); } }
        public vsDisplay DisplayMode { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public Solution Solution { get { throw new NotSupportedException(); } }
        public Properties get_Properties(string Category, string Page) { throw new NotSupportedException(); }
        public SelectedItems SelectedItems { get { throw new NotSupportedException(); } }
        public string CommandLineArguments { get { throw new NotSupportedException(); } }
        public bool get_IsOpenFile(string ViewKind, string FileName) { throw new NotSupportedException(); }
        public int LocaleID { get { throw new NotSupportedException(); } }
        public WindowConfigurations WindowConfigurations { get { throw new NotSupportedException(); } }
        public Documents Documents { get { throw new NotSupportedException(); } }
        public Globals Globals { get { throw new NotSupportedException(); } }
        public StatusBar StatusBar { get { throw new NotSupportedException(); } }
        public string FullName { get { throw new NotSupportedException(); } }
        public bool UserControl { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public ObjectExtenders ObjectExtenders { get { throw new NotSupportedException(); } }
        public Find Find { get { throw new NotSupportedException(); } }
        public vsIDEMode Mode { get { throw new NotSupportedException(); } }
        public ItemOperations ItemOperations { get { throw new NotSupportedException(); } }
        public UndoContext UndoContext { get { throw new NotSupportedException(); } }
        public Macros Macros { get { throw new NotSupportedException(); } }
        public object ActiveSolutionProjects { get { throw new NotSupportedException(); } }
        public DTE MacrosIDE { get { throw new NotSupportedException(); } }
        public string RegistryRoot { get { throw new NotSupportedException(); } }
        public DTE Application { get { throw new NotSupportedException(); } }
        public ContextAttributes ContextAttributes { get { throw new NotSupportedException(); } }
        public SourceControl SourceControl { get { throw new NotSupportedException(); } }
        public bool SuppressUI { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public Debugger Debugger { get { throw new NotSupportedException(); } }
        public string Edition { get { throw new NotSupportedException(); } }
        public ToolWindows ToolWindows { get { throw new NotSupportedException(); } }
        public void Quit() { throw new NotSupportedException(); }
        public object GetObject(string Name) { throw new NotSupportedException(); }
        public Window OpenFile(string ViewKind, string FileName) { throw new NotSupportedException(); }
        public void ExecuteCommand(string CommandName, string CommandArgs) { throw new NotSupportedException(); }
        public wizardResult LaunchWizard(string VSZFile, ref object[] ContextParams) { throw new NotSupportedException(); }
        public string SatelliteDllPath(string Path, string Name) { throw new NotSupportedException(); }
        public uint GetThemeColor(vsThemeColors Element) { throw new NotSupportedException(); }
    }
}
