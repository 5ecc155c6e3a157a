using System;
using System.Collections.Generic;
using System.Drawing;
using Devart.SytaTor.SqlServer.AddIn;
using EnvDTE;
using EnvDTE80;
using ToolWindowWrappers;

namespace Devart.SytaTor.Sms2008R2
{
    /// <summary>
    /// Provides methods to work with the Microsoft SQL Server Management Studio tool windows.
    /// </summary>
    public class ToolWindowManager : IToolWindowManager
    {
        private DTE2 dte;
        private AddIn addin;
        private readonly Dictionary<Type, ISsmsToolWindow> toolWindowDict = new Dictionary<Type, ISsmsToolWindow>();

        /// <summary>
        /// Creates a new instance of the <see cref="ToolWindowManager"/>.
        /// </summary>
        public ToolWindowManager()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolWindowManager"/> object with the specified parameters.
        /// </summary>
        /// <param name="addin">AddIn.</param>
        /// <param name="dte">DTE2.</param>
        public void Initialize(AddIn addin, DTE2 dte)
        {
            this.dte = dte;
            this.addin = addin;
        }

        /// <summary>
        /// Creates a tool window by the specified type, guid, title and icon.
        /// </summary>
        /// <param name="type"><see cref="Type"/>.</param>
        /// <param name="guid">GUID.</param>
        /// <param name="title">Title.</param>
        /// <param name="image"><see cref="Bitmap"/>.</param>
        /// <returns></returns>
        public ISsmsToolWindow Create(Type type, string guid, string title, Bitmap image)
        {
            ISsmsToolWindow toolWindow;
            // Tool windows are cached per type, so a second request for the same type returns the
            // existing window and ignores the new guid, title and image.
            if (toolWindowDict.TryGetValue(type, out toolWindow))
            {
                return toolWindow;
            }

            object ctlObj = null;
            // The host instantiates the control named by the type's assembly path and full name
            // and hands it back through ctlObj.
            Window2 win = (Window2)((Windows2)dte.Windows).CreateToolWindow2(addin, type.Assembly.Location, type.FullName,
                                                                                 title, guid, ref ctlObj);
            if (image != null)
            {
                win.SetTabPicture(image.GetHbitmap());
            }

            // The window is switched to floating and maximized before being docked again; any
            // failure in this step is swallowed so creation still finishes.
            try
            {
                win.IsFloating = true;
                win.WindowState = vsWindowState.vsWindowStateMaximize;
            }
            catch (Exception)
            {
                // do nothing
            }
            // Whatever the try block did, the window always ends up docked and not linkable.
            win.IsFloating = false;
            win.Linkable = false;
            toolWindow = new SsmsToolWindowWrapper(win, ctlObj);
            // The window is cached only after it is fully set up, so a failed creation leaves no
            // entry behind.
            toolWindowDict[type] = toolWindow;
            return toolWindow;
        }
    }
}
