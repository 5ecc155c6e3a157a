/*
 * Extends CustomLabel with link colour properties and a LinkClicked event raised when a mouse
 * button is released over the label.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Devart.Common;

namespace Devart.SytaTor.StartPage
{
	public class CustomLinkLabel : CustomLabel
	{
		public CustomLinkLabel()
		{
			this.LinkColor = Color.FromArgb(82, 127, 189);
		}

		private Color m_linkColor;
		public Color LinkColor
		{
			get { return m_linkColor; }
			set { m_linkColor = value; }
		}

		private Color m_focusedLinkColor;
		public Color FocusedLinkColor
		{
			get { return m_focusedLinkColor; }
			set { m_focusedLinkColor = value; }
		}

		private Color m_pressedLinkColor;
		public Color PressedLinkColor
		{
			get { return m_pressedLinkColor; }
			set { m_pressedLinkColor = value; }
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			// LinkClicked fires after base handling on every mouse-up, with no check of which
			// button was used or where the pointer is.
			base.OnMouseUp(e);
			if (LinkClicked != null)
				LinkClicked(this, EventArgs.Empty);
		}

		public event EventHandler LinkClicked;
	}
}
