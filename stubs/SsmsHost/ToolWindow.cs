// Stands in for a tool window of SQL Server Management Studio (EnvDTE80.Window2): docked, it is a tab of the
// document area; floating, a window of its own. The members that the add-in does not use throw
// NotSupportedException.
using System;
using System.Drawing;
using System.Windows.Forms;
using EnvDTE;
using EnvDTE80;

namespace SsmsHost
{
    /// <summary>
    /// Keeps one control and moves it between a tab page of the main form's DocumentTabs and a
    /// floating form owned by the main form. Setting Visible or IsFloating calls Place, which
    /// re-parents the control, creates the floating form on first need, and removes the tab page
    /// while hidden. On docking, the control goes back into the tab page before the floating form
    /// is disposed, because disposing a form also disposes its child controls. Caption, WindowState
    /// and the icon are kept in fields, so a floating form created later picks them up; a new one
    /// always opens at 800 by 500.
    /// </summary>
    internal sealed class ToolWindow : Window2
    {
        private readonly MainForm mainForm;
        private readonly Control control;
        private readonly TabPage tabPage;
        private Form floatingForm;
        private Icon icon;
        private bool visible;
        private bool floating;
        private bool linkable = true;
        private vsWindowState windowState = vsWindowState.vsWindowStateNormal;

        public ToolWindow(MainForm mainForm, Control control, string caption)
        {
            this.mainForm = mainForm;
            this.control = control;
            control.Dock = DockStyle.Fill;
            tabPage = new TabPage(caption);
            tabPage.Controls.Add(control);
        }

        public string Caption
        {
            get { return tabPage.Text; }
            set
            {
                tabPage.Text = value;
                if (floatingForm != null) floatingForm.Text = value;
            }
        }

        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                Place();
            }
        }

        public bool IsFloating
        {
            get { return floating; }
            set
            {
                floating = value;
                Place();
            }
        }

        /// <summary>
        /// Applies to the window while it floats.
        /// </summary>
        public vsWindowState WindowState
        {
            get { return windowState; }
            set
            {
                windowState = value;
                if (floatingForm != null) floatingForm.WindowState = FormState(value);
            }
        }

        /// <summary>
        /// This host does not link tool windows into one frame; the flag is only kept.
        /// </summary>
        public bool Linkable
        {
            get { return linkable; }
            set { linkable = value; }
        }

        /// <summary>
        /// The picture is a bitmap handle; it becomes the tab's image and the floating window's icon.
        /// </summary>
        public void SetTabPicture(object Picture)
        {
            Bitmap bitmap = (Bitmap)Image.FromHbitmap((IntPtr)Picture);
            ImageList images = mainForm.DocumentTabs.ImageList;
            images.Images.Add(bitmap);
            tabPage.ImageIndex = images.Images.Count - 1;
            icon = Icon.FromHandle(bitmap.GetHicon());
            if (floatingForm != null) floatingForm.Icon = icon;
        }

        public void Activate()
        {
            Visible = true;
            if (floating)
            {
                floatingForm.Activate();
            }
            else
            {
                mainForm.DocumentTabs.SelectedTab = tabPage;
            }
            control.Focus();
        }

        /// <summary>
        /// Puts the control into the tab page or the floating form, and shows or hides that one.
        /// </summary>
        private void Place()
        {
            TabControl tabs = mainForm.DocumentTabs;
            if (floating)
            {
                tabs.TabPages.Remove(tabPage);
                if (floatingForm == null)
                {
                    floatingForm = CreateFloatingForm();
                }
                if (control.Parent != floatingForm) floatingForm.Controls.Add(control);
                floatingForm.Visible = visible;
            }
            else
            {
                if (control.Parent != tabPage) tabPage.Controls.Add(control);
                if (floatingForm != null)
                {
                    floatingForm.Dispose();
                    floatingForm = null;
                }
                if (visible && !tabs.TabPages.Contains(tabPage)) tabs.TabPages.Add(tabPage);
                if (!visible) tabs.TabPages.Remove(tabPage);
            }
        }

        /// <summary>
        /// Closing the floating window by hand hides it, as tool windows are hidden, not destroyed.
        /// </summary>
        private Form CreateFloatingForm()
        {
            Form form = new Form();
            form.Text = Caption;
            form.Owner = mainForm;
            form.ShowInTaskbar = false;
            form.Size = new Size(800, 500);
            form.WindowState = FormState(windowState);
            if (icon != null) form.Icon = icon;
            form.FormClosing += (sender, e) =>
            {
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    e.Cancel = true;
                    Visible = false;
                }
            };
            return form;
        }

        private static FormWindowState FormState(vsWindowState state)
        {
            switch (state)
            {
                case vsWindowState.vsWindowStateMaximize:
                    return FormWindowState.Maximized;
                case vsWindowState.vsWindowStateMinimize:
                    return FormWindowState.Minimized;
                default:
                    return FormWindowState.Normal;
            }
        }

        public Windows Collection { get { throw new NotSupportedException(); } }
        public int Left { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public int Top { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public int Width { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public int Height { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public vsWindowType Type { get { throw new NotSupportedException(); } }
        public LinkedWindows LinkedWindows { get { throw new NotSupportedException(); } }
        public Window LinkedWindowFrame { get { throw new NotSupportedException(); } }
        public IntPtr HWnd { get { throw new NotSupportedException(); } }
        public string Kind { get { throw new NotSupportedException(); } }
        public string ObjectKind { get { throw new NotSupportedException(); } }
        public object Object { get { throw new NotSupportedException(); } }
        public object get_DocumentData(string bstrWhichData) { throw new NotSupportedException(); }
        public ProjectItem ProjectItem { get { throw new NotSupportedException(); } }
        public Project Project { get { throw new NotSupportedException(); } }
        public DTE DTE { get { throw new NotSupportedException(); } }
        public Document Document { get { throw new NotSupportedException(); } }
        public object Selection { get { throw new NotSupportedException(); } }
        public bool AutoHides { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public ContextAttributes ContextAttributes { get { throw new NotSupportedException(); } }
        public object CommandBars { get { throw new NotSupportedException(); } }
        public void SetFocus() { throw new NotSupportedException(); }
        public void SetKind(vsWindowType eKind) { throw new NotSupportedException(); }
        public void Detach() { throw new NotSupportedException(); }
        public void Attach(IntPtr lWindowHandle) { throw new NotSupportedException(); }
        public void Close(vsSaveChanges SaveChanges) { throw new NotSupportedException(); }
        public void SetSelectionContainer(ref object[] Objects) { throw new NotSupportedException(); }
    }
}
