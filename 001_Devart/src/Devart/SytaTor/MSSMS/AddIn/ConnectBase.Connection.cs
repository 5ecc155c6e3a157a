namespace Devart.SytaTor.MSSMS.AddIn
{
    using System;
    using System.Runtime.CompilerServices;
    using Devart.SytaTor.Vs;
    using EnvDTE;
    using EnvDTE80;
    using Extensibility;

    public abstract partial class ConnectBase
    {
        /// <summary>
        /// Method that gets called when the add-in is loaded. The host's automation object is kept
        /// here and handed to the module's services before the add-in sets itself up.
        /// </summary>
        /// <param name="application">The root object of the host application.</param>
        /// <param name="connectMode">How the add-in was loaded.</param>
        /// <param name="addInInst">The object of this add-in.</param>
        /// <param name="custom">Reserved for future use.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom)
        {
            DTE = (DTE2)application;
            AddInInstance = (AddIn)addInInst;
            ServicesSupplier.Dte = DTE;
            Connected = true;

            OnConnectionRoutine();
        }
    }
}
