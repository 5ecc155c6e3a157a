/*
 * Base class for a COM-visible SQL Server Management Studio add-in. It implements the DTE
 * extensibility, command target and AddIn interfaces. Exec and QueryStatus forward to the virtual
 * CommandExecute and CommandQueryStatus, which derived classes override, and Exec swallows
 * OperationCanceledException. OnConnectionRoutine builds an IocContainerAdapter, infers the host
 * version from the DTE version string, loads the first matching module assembly from the add-in
 * folder and passes the container to that module's Register method. The DTE and add-in instance
 * fields must hold values before MSSMSVersion, RegisterServices or AddNativeCommand run.
 */
namespace Devart.SytaTor.MSSMS.AddIn
{
    using System;
    using System.ComponentModel;
    using System.Data.SqlClient;
    using System.IO;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using ContainerRegistration;
    using Devart.SytaTor.SqlComplete.AddIn;
    using Devart.SytaTor.SqlServer.AddIn;
    using Devart.SytaTor.Wcf;
    using Devart.IoC;
    using Devart.Shell;
    using EnvDTE;
    using EnvDTE80;
    using Extensibility;
    using Microsoft.Win32;
    using vsCommandExecOption = EnvDTE.vsCommandExecOption;

    [ComVisible(true)]
    public abstract partial class ConnectBase : IDTExtensibility2, IDTCommandTarget, AddIn
    {
        /// <summary>
        /// Host-supplied AddIn object; its ProgID prefixes command names in GetFullCommandName, and
        /// it is the owner passed to AddNamedCommand.
        /// </summary>
        private AddIn _addInInstance;
        /// <summary>
        /// Cleared by OnDisconnection; otherwise it changes only through the public Connected
        /// setter.
        /// </summary>
        private bool _connected;
        /// <summary>
        /// Automation root, read by the AddIn.DTE property, by MSSMSVersion for its version string
        /// and by AddNativeCommand for the command table.
        /// </summary>
        private DTE2 _dte;
        /// <summary>
        /// Created by RegisterServices; stays null until OnConnectionRoutine has run.
        /// </summary>
        private IIocContainer _iocContainer;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ConnectBase()
        {
        }

        /// <summary>
        /// Gets the add-in instance.
        /// </summary>
        /// <value>The add-in instance.</value>
        protected AddIn AddInInstance
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return _addInInstance;
            }
            [MethodImpl(MethodImplOptions.NoInlining)] private set
            {
                _addInInstance = value;
            }
        }

        /// <value>The collection.</value>
        public AddIns Collection
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return null;
            }
        }

        /// <value><c>true</c> if connected; otherwise, <c>false</c>.</value>
        public bool Connected
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return _connected;
            }
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
                _connected = value;
            }
        }

        /// <value>The DTE object, primary entry point for automation.</value>
        DTE AddIn.DTE
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                // The AddIn interface expects the older DTE type, so it is taken from the DTE2
                // object.
                return _dte.DTE;
            }
        }

        /// <value>The description of the current add-in.</value>
        public string Description
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                // Reads the concrete type's assembly, not this base class's, so a derived add-in
                // in another assembly reports its own description.
                var attributes = GetType().Assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
                if (attributes.Length > 0)
                {
                    return ((AssemblyDescriptionAttribute)attributes[0]).Description;
                }
                else
                {
                    return "N/A";
                }
            }
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
                throw new NotSupportedException();
            }
        }

        /// <value>The DTE2 object, primary entry point for automation.</value>
        protected DTE2 DTE
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return _dte;
            }
            [MethodImpl(MethodImplOptions.NoInlining)] private set
            {
                _dte = value;
            }
        }

        /// <value>The type identifier (CLSID) of the current add-in type.</value>
        public string Guid
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                // GUID of the runtime type; for a COM-visible class this is the CLSID it is
                // registered under.
                return GetType().GUID.ToString();
            }
        }

        protected IIocContainer Container
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _iocContainer;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                _iocContainer = value;
            }
        }

        /// <value>The name of the current add-in.</value>
        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                Assembly assembly = GetType().Assembly;

                string title;
                object[] titleAttributes = assembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                if (titleAttributes.Length > 0)
                {
                    title = ((AssemblyTitleAttribute)titleAttributes[0]).Title;
                }
                else
                {
                    title = "N/A";
                }

                return string.Format(
                    "{0} {1}", title, assembly.GetName().Version.ToString(3));
            }
        }

        /// <value>An instance of the current add-in.</value>
        public object Object
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return this;
            }
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
                throw new NotSupportedException();
            }
        }

        /// <value>The programmatic identifier of the current add-in.</value>
        public string ProgID
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                // This full name of the concrete type is also the prefix of every command name
                // built by GetFullCommandName.
                return GetType().FullName;
            }
        }

        protected abstract string ProductAssemblyName { get; }

        /// <value>The full path of the .dll satellite file for the current add-in.</value>
        public string SatelliteDllPath
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                // Location of the concrete add-in's assembly, not of this base class's assembly.
                return GetType().Assembly.Location;
            }
        }

        protected MSSMSVersion MSSMSVersion
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                string version = _dte.Version;
                // Only the first four characters count. For example, a version string such as
                // 2011.110 parses as 2011 and maps to SQLServer2012. Strings shorter than four
                // characters, or with a non-numeric prefix, yield Unknown.
                if (version.Length >= 4)
                {
                    string subversion = version.Substring(0, 4);
                    int value;

                    if (int.TryParse(subversion, out value))
                    {
                        // Thresholds are tested from newest down, so each branch covers a range:
                        // 2014 and above, 2011 to 2013, 2009 to 2010, and 2007 to 2008.
                        if (value >= 2014)
                        {
                            return MSSMSVersion.SQLServer2014;
                        }
                        if (value >= 2011)
                        {
                            return MSSMSVersion.SQLServer2012;
                        }
                        if (value >= 2009)
                        {
                            return MSSMSVersion.SQLServer2008R2;
                        }
                        if (value >= 2007)
                        {
                            return MSSMSVersion.SQLServer2008;
                        }

                        // SQL Server 2005
                        const string productVersionPath = @"SOFTWARE\Microsoft\Microsoft SQL Server\90\Tools\Setup";
                        // Any four-digit value below 2007 falls through to this registry check; a
                        // missing Setup key gives Unknown rather than a 2005 value.
                        RegistryKey key = Registry.LocalMachine.OpenSubKey(productVersionPath);
                        try
                        {
                            if (key == null)
                            {
                                return MSSMSVersion.Unknown;
                            }

                            object productVersion = key.GetValue("SP");
                            int sp;
                            // A missing, non-numeric or below-2 SP value means SQLServer2005; for
                            // example, SP set to 2 or 3 selects SQLServer2005SP2.
                            if (productVersion == null || !int.TryParse(productVersion.ToString(), out sp) || sp < 2)
                            {
                                return MSSMSVersion.SQLServer2005;
                            }
                            return MSSMSVersion.SQLServer2005SP2;
                        }
                        finally
                        {
                            // The null check covers the early Unknown return, where no key was
                            // opened; on both other results the key is closed here.
                            if (key != null)
                            {
                                key.Close();
                            }
                        }
                    }
                }

                return MSSMSVersion.Unknown;
            }
        }

        /// <summary>
        /// Method that gets called when the current add-in is unloaded.
        /// </summary>
        /// <param name="custom">
        /// Reserved for future use.
        /// </param>
        /// <param name="disconnectMode">
        /// A value of type <b>ext_DisconnectMode</b> that defines the reason the current
        /// add-in was unloaded.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void OnDisconnection(ext_DisconnectMode disconnectMode, ref Array custom)
        {
            // Only the flag is reset; the container and DTE references are kept.
            _connected = false;
        }

        /// <summary>
        /// Method that gets called when the collection of add-ins loaded in the development
        /// environment is updated.
        /// </summary>
        /// <param name="custom">
        /// Reserved for future use.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void OnAddInsUpdate(ref Array custom)
        {
        }

        /// <summary>
        /// Method that gets called when the development environment host has finished loading.
        /// </summary>
        /// <param name="custom">
        /// Reserved for future use.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void OnStartupComplete(ref Array custom)
        {
        }

        /// <summary>
        /// Method that gets called when the development environment host is about to unload.
        /// </summary>
        /// <param name="custom">
        /// Reserved for future use.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void OnBeginShutdown(ref Array custom)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Exec(
            string cmdName, vsCommandExecOption executeOption, ref object varIn, ref object varOut, ref bool handled)
        {
            // A cancellation thrown by a command handler is swallowed, leaving handled as the host
            // passed it in. Any other exception propagates to the host.
            try
            {
                // The derived handler's result becomes the host's handled flag; the base handler
                // reports false.
                handled = CommandExecute(cmdName, executeOption);
            }
            catch (OperationCanceledException)
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void QueryStatus(
            string cmdName, vsCommandStatusTextWanted neededText, ref vsCommandStatus statusOption,
            ref object commandText)
        {
            // With the default override, statusOption and commandText stay as the host supplied
            // them.
            CommandQueryStatus(cmdName, neededText, ref statusOption, ref commandText);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Remove()
        {
            throw new NotSupportedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected Command AddNativeCommand(string commandName, string commandText, string commandTooltip, int status)
        {
            // Empty context list, needed only because AddNamedCommand takes it by reference.
            object[] contextGuids = new object[] { };
            Command command = null;
            try
            {
                // Item throws when no command has the full name, so an existing command is reused
                // and the catch below creates a missing one. For example, ProgID Ns.Connect and
                // name Run look up Ns.Connect.Run.
                command = _dte.Commands.Item(GetFullCommandName(commandName), -1);
            }
            catch
            {
                // Any exception from the lookup leads here, and AddNamedCommand takes the short
                // name with the AddIn owner. A failure in AddNamedCommand itself propagates to the
                // caller.
                command = _dte.Commands.AddNamedCommand(
                    AddInInstance, commandName, commandText, commandTooltip, true, -1, ref contextGuids, status);
            }

            return command;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void CommandQueryStatus(
            string cmdName, vsCommandStatusTextWanted neededText, ref vsCommandStatus statusOption,
            ref object commandText)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual bool CommandExecute(string cmdName, vsCommandExecOption executeOption)
        {
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnConnectionRoutine()
        {
            // Container is assigned only through this call, so an override that skips base leaves
            // Container null.
            RegisterServices();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RegisterServices()
        {
            // A new adapter replaces any previous Container each time this runs.
            Container = new IocContainerAdapter();
            MSSMSVersion version = MSSMSVersion;
            // GetExecutingAssembly is the assembly holding this base class, so modules are looked
            // for next to it, not necessarily next to the concrete add-in.
            string addInFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string assemblyFileMask = string.Empty;

            // Each recognised host version selects a file mask; Unknown falls to the default
            // branch and uses the 2008 mask.
            switch (version)
            {
                case MSSMSVersion.SQLServer2014:
                    assemblyFileMask = "Devart.SytaTor.Sms2014*.dll";
                    break;

                case MSSMSVersion.SQLServer2012:
                    assemblyFileMask = "Devart.SytaTor.Sms2012*.dll";
                    break;

                case MSSMSVersion.SQLServer2008R2:
                    assemblyFileMask = "Devart.SytaTor.Sms2008R2*.dll";
                    break;

                case MSSMSVersion.SQLServer2008:
                    assemblyFileMask = "Devart.SytaTor.Sms2008*.dll";
                    break;
                    
                case MSSMSVersion.SQLServer2005:
                    assemblyFileMask = "Devart.SytaTor.Sms2005*.dll";
                    break;
                    
                case MSSMSVersion.SQLServer2005SP2:
                    assemblyFileMask = "Devart.SytaTor.Sms2005SP2*.dll";
                    break;

                default:
                    assemblyFileMask = "Devart.SytaTor.Sms2008*.dll";
                    break;
            }

            // Only the first returned match is loaded; an empty result ends registration with the
            // exception below.
            string[] moduleAssemblies = Directory.GetFiles(addInFolder, assemblyFileMask);

            if (moduleAssemblies.Length == 0)
            {
                throw new ArgumentException(string.Format("Assembly: {0} could not be found", addInFolder));
            }

            Assembly assembly = Assembly.LoadFrom(moduleAssemblies[0]);

            object entryPoint = CreateIocEntryPoint(assembly);

            if (entryPoint == null)
            {
                throw new ArgumentException("Could not find IIocModuleRegistration class");
            }

            // The container is passed as the only argument to the module's Register method;
            // Container has no registrations from the module before this call.
            ReflectionUtils.InvokeVoid(entryPoint, "Register", new object[] { Container });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object CreateIocEntryPoint(Assembly assembly)
        {
            // The type name is fixed to the Sms2008R2 namespace whatever mask picked the file, so
            // every module assembly must define this exact type, or RegisterServices throws its
            // ArgumentException.
            Type entryPointType = assembly.GetType("Devart.SytaTor.Sms2008R2.IocModuleRegistration");
            if (entryPointType == null)
            {
                return null;
            }

            return Activator.CreateInstance(entryPointType);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetFullCommandName(string cmdName)
        {
            // For example, ProgID Ns.Connect and cmdName Run give Ns.Connect.Run, the same form
            // AddNativeCommand looks up.
            return AddInInstance.ProgID + "." + cmdName;
        }
    }
}
