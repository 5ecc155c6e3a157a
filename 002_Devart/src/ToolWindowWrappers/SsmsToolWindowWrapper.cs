using Devart.SytaTor.SqlServer.AddIn;
using EnvDTE80;

namespace ToolWindowWrappers
{
    /// <summary>
    /// Represents a tool window of the Microsoft SQL Server Management Studio.
    /// </summary>
    internal class SsmsToolWindowWrapper : ISsmsToolWindow
    {
        private Window2 win;
        private object ctlObj;

        /// <summary>
        /// Creates a new instance of the <see cref="SsmsToolWindowWrapper"/> 
        /// object with the specified parameters.
        /// </summary>
        /// <param name="win"></param>
        /// <param name="ctlObj"></param>
        public SsmsToolWindowWrapper(Window2 win, object ctlObj)
        {
            this.win = win;
            this.ctlObj = ctlObj;
        }

        /// <summary>
        /// Activates the tool window.
        /// </summary>
        public void Activate()
        {
            // Brings the wrapped host window to the front.
            win.Activate();
        }

        /// <summary>
        /// Gets the instance of the <see cref="IAddinView"/>.
        /// </summary>
        /// <returns></returns>
        public IAddinView GetView()
        {
            // The control from CreateToolWindow2 must implement IAddinView, or this cast throws
            // InvalidCastException.
            return (IAddinView)ctlObj;
        }
    }
}
