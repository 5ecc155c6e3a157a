// Stands in for DevExpress.Utils.ToolTipController: for a control that uses it, asks the
// GetActiveObjectInfo handlers what lies under the mouse and shows that object's text in a tooltip.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
	public delegate void ToolTipControllerGetActiveObjectInfoEventHandler(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e);

	public class ToolTipControllerGetActiveObjectInfoEventArgs : EventArgs
	{
		private readonly Control selectedControl;
		private readonly Point controlMousePosition;
		private ToolTipControlInfo info;

		internal ToolTipControllerGetActiveObjectInfoEventArgs(Control selectedControl, Point controlMousePosition)
		{
			this.selectedControl = selectedControl;
			this.controlMousePosition = controlMousePosition;
		}

		public Control SelectedControl
		{
			get { return selectedControl; }
		}

		/// <summary>
		/// In the client coordinates of SelectedControl.
		/// </summary>
		public Point ControlMousePosition
		{
			get { return controlMousePosition; }
		}

		/// <summary>
		/// Left null when nothing under the mouse has a tip.
		/// </summary>
		public ToolTipControlInfo Info
		{
			get { return info; }
			set { info = value; }
		}
	}

	public class ToolTipControlInfo
	{
		internal readonly object Object;
		internal readonly string Text;

		/// <summary>
		/// The object tells one tip from the next: the tip is shown again only when it changes.
		/// </summary>
		public ToolTipControlInfo(object obj, string text)
		{
			Object = obj;
			Text = text;
		}
	}

	public class ToolTipController : Component
	{
		private readonly ToolTip toolTip = new ToolTip();
		private bool shown;
		private object shownObject;

		public event ToolTipControllerGetActiveObjectInfoEventHandler GetActiveObjectInfo;

		internal void Attach(Control control)
		{
			control.MouseMove += OnMouseMove;
			control.MouseLeave += OnMouseLeave;
		}

		internal void Detach(Control control)
		{
			control.MouseMove -= OnMouseMove;
			control.MouseLeave -= OnMouseLeave;
			Hide(control);
		}

		private void OnMouseMove(object sender, MouseEventArgs e)
		{
			Control control = (Control)sender;
			ToolTipControllerGetActiveObjectInfoEventArgs args = new ToolTipControllerGetActiveObjectInfoEventArgs(control, e.Location);
			if (GetActiveObjectInfo != null)
				GetActiveObjectInfo(this, args);
			ToolTipControlInfo info = args.Info;
			if (info == null || string.IsNullOrEmpty(info.Text))
			{
				Hide(control);
				return;
			}
			if (shown && Equals(shownObject, info.Object))
				return;
			shown = true;
			shownObject = info.Object;
			toolTip.Show(info.Text, control, e.X, e.Y + SystemInformation.CursorSize.Height);
		}

		private void OnMouseLeave(object sender, EventArgs e)
		{
			Hide((Control)sender);
		}

		private void Hide(Control control)
		{
			if (shown)
				toolTip.Hide(control);
			shown = false;
			shownObject = null;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				toolTip.Dispose();
			base.Dispose(disposing);
		}
	}
}
