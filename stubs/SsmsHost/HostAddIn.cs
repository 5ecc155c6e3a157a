// Stands in for SQL Server Management Studio's add-in loading: the EnvDTE.AddIn object of a registered add-in,
// which loads the add-in's assembly, creates its class and calls it through IDTExtensibility2.
using System;
using System.Reflection;
using EnvDTE;
using EnvDTE80;
using Extensibility;

namespace SsmsHost
{
    /// <summary>
    /// Loads the add-in assembly, creates the named class as IDTExtensibility2 and calls it:
    /// Connect comes first, since StartupComplete and Disconnect use the instance it creates.
    /// </summary>
    internal sealed class HostAddIn : AddIn
    {
        private readonly DTE2 dte;
        private readonly string assemblyPath;
        private readonly string className;
        private IDTExtensibility2 instance;
        private bool connected;

        public HostAddIn(DTE2 dte, string assemblyPath, string className)
        {
            this.dte = dte;
            this.assemblyPath = assemblyPath;
            this.className = className;
        }

        public void Connect()
        {
            Type addInType = Assembly.LoadFrom(assemblyPath).GetType(className, true);
            instance = (IDTExtensibility2)Activator.CreateInstance(addInType);
            Array custom = new object[0];
            instance.OnConnection(dte, ext_ConnectMode.ext_cm_Startup, this, ref custom);
            connected = true;
        }

        public void StartupComplete()
        {
            Array custom = new object[0];
            instance.OnStartupComplete(ref custom);
        }

        public void Disconnect()
        {
            Array custom = new object[0];
            instance.OnBeginShutdown(ref custom);
            instance.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
            connected = false;
        }

        public string Name
        {
            get { return className; }
        }

        public string ProgID
        {
            get { return className; }
        }

        public string Guid
        {
            get { throw new NotSupportedException(); }
        }

        public bool Connected
        {
            get { return connected; }
            // Setting it throws here, though in Visual Studio setting Connected loads or unloads
            // the add-in.
            set { throw new NotSupportedException(); }
        }

        public object Object
        {
            get { return instance; }
            set { throw new NotSupportedException(); }
        }

        public DTE DTE
        {
            get { return dte.DTE; }
        }

        public string SatelliteDllPath
        {
            get { throw new NotSupportedException(); }
        }

        public string Description
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public AddIns Collection
        {
            get { throw new NotSupportedException(); }
        }

        public void Remove()
        {
            throw new NotSupportedException();
        }
    }
}
