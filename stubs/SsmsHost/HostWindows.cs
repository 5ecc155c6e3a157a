// Stands in for SQL Server Management Studio's window collection (EnvDTE80.Windows2): CreateToolWindow2 creates
// the user control named by assembly path and class name and hosts it in a tool window. The members that the
// add-in does not use throw NotSupportedException.
using System;
using System.Collections;
using System.Windows.Forms;
using EnvDTE;
using EnvDTE80;

namespace SsmsHost
{
    internal sealed class HostWindows : Windows2
    {
        private readonly MainForm mainForm;

        public HostWindows(MainForm mainForm)
        {
            this.mainForm = mainForm;
        }

        /// <summary>
        /// The new window is docked and hidden until it is activated or made visible.
        /// </summary>
        public Window CreateToolWindow2(AddIn Addin, string Assembly, string Class, string Caption, string GuidPosition, ref object ControlObject)
        {
            Type controlType = System.Reflection.Assembly.LoadFrom(Assembly).GetType(Class, true);
            Control control = (Control)Activator.CreateInstance(controlType);
            ControlObject = control;
            return new ToolWindow(mainForm, control, Caption);
        }

        public int Count { get { throw new NotSupportedException(); } }
        public DTE DTE { get { throw new NotSupportedException(); } }
        public DTE Parent { get { throw new NotSupportedException(); } }
        public Window Item(object index) { throw new NotSupportedException(); }
        public IEnumerator GetEnumerator() { throw new NotSupportedException(); }
        public Window CreateToolWindow(AddIn AddInInst, string ProgID, string Caption, string GuidPosition, ref object DocObj) { throw new NotSupportedException(); }
        public Window CreateLinkedWindowFrame(Window Window1, Window Window2, vsLinkedWindowType Link) { throw new NotSupportedException(); }
    }
}
