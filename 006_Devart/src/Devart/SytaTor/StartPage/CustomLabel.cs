/*
 * Draws a non-focusable label of text with an optional image at its left and, while AutoSize is
 * on, resizes itself to fit both. Setting Text, Font or ImageId, turning AutoSize on, or any
 * resize measures again through CalculateControlSize. WndProc handles WM_PAINT and WM_ERASEBKGND
 * itself and paints through OnPaint, where a PaintBackground subscriber draws the background
 * first.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Windows.Forms;

using Devart.Common;
using Devart.Shell;
using Devart.Shell.Utils;

namespace Devart.SytaTor.StartPage
{
	public class CustomLabel : Control
	{
		public CustomLabel()
		{
			// AutoSize is set before Font, so the Font setter below already measures with
			// auto-sizing on.
			this.AutoSize = true;
			WinUtils.FixFPU();
			this.Font = new Font("Tahoma", 11, FontStyle.Regular, GraphicsUnit.Pixel);
			this.TabStop = false;
		}

		#region Image
		private int m_imageId = -1;
		public int ImageId
		{
			get { return m_imageId; }
			set
			{
				m_imageId = value;
				m_image = ServiceManager.Images.GetImage(m_imageId);
				CalculateControlSize();
			}
		}

		private Image m_image = null;
		public Image Icon
		{
			get { return m_image; }
		}
		#endregion Image

		#region AutoSize
		private bool m_autoSize = false;
		public override bool AutoSize
		{
			get { return m_autoSize; }
			set 
			{
				m_autoSize = value;
				if (m_autoSize)
					CalculateControlSize();
			}
		}
		#endregion AutoSize

		#region Text
		public override string Text
		{
			get { return base.Text; }
			set 
			{
				base.Text = value;
				CalculateControlSize();
			}
		}
		#endregion Text
		
		#region Font
		public override Font Font
		{
			get { return base.Font; }
			set 
			{
				base.Font = value;
				CalculateControlSize();
			}
		}
		#endregion Font

		#region private
		protected Size CalculateSize()
		{
			// Reading Handle creates the window if it does not exist yet. Example: text of 60x13
			// with a 16x16 image gives 60+16+4 = 80 wide and max(13,16) = 16 high.
			Graphics graphics = Graphics.FromHwnd(this.Handle);
			Size size = GetTextExt(graphics);
			graphics.Dispose();
			if (m_image != null)
			{
				size.Width += m_image.Width + 4;
				if (m_image.Height > size.Height)
					size.Height = m_image.Height;
			}
			return size;
		}

		protected Size GetTextExt(Graphics g)
		{
			// A width of Int32.MaxValue keeps the text on one line, and the cast drops fractional
			// pixels.
			SizeF size = g.MeasureString(this.Text, this.Font, Int32.MaxValue);
			return new Size((int)size.Width, (int)size.Height);
		}

		protected virtual Color GetTextColor()
		{
			return this.ForeColor;
		}

		#endregion private

		private void CalculateControlSize()
		{
			if (m_autoSize)
				base.Size = CalculateSize();
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			// With AutoSize on, any resize is replaced by the measured size, so the control cannot
			// be sized by hand.
			CalculateControlSize();
		}
		
		protected override void OnPaint(PaintEventArgs e)
		{
			if (this.PaintBackground != null)
				this.PaintBackground(this, e);
			int textLeft = 0;
			if (m_imageId >= 0)
			{
				Image image = ServiceManager.Images.GetImage(m_imageId);
				if (image != null)
				{
					// The image is placed relative to the client area, at the left edge and
					// centred vertically.
					e.Graphics.DrawImage(image, 0, (Height - image.Height) / 2, image.Width, image.Height);
					textLeft = image.Width + 4;
				}
			}
			Size size = GetTextExt(e.Graphics);
			// The text is centred vertically with integer division: a Height of 20 and a text
			// height of 13 give y = 3.
			using (SolidBrush brush = new SolidBrush(GetTextColor()))
				e.Graphics.DrawString(Text, Font, brush, textLeft, (Height - size.Height) / 2);
		}

		protected override void WndProc(ref Message m)
		{
			if (m.Msg == (int)WinMessages.WM_PAINT)
			{
				Rectangle rect = new Rectangle();
				// When there is no update region, GetUpdateRect returns 0 and the message goes on
				// to base.WndProc.
				if (UnsafeNativeMethods.GetUpdateRect(Handle, ref rect, 0) != 0)
				{
					NativeMethods.PAINTSTRUCT ps = new NativeMethods.PAINTSTRUCT();
					IntPtr hdc = UnsafeNativeMethods.BeginPaint(this.Handle, ref ps);

					if (hdc != IntPtr.Zero)
					{
						if (rect.Size == Size.Empty)
							rect = new Rectangle(Point.Empty, Size);
						Graphics g = Graphics.FromHdc(hdc);
						OnPaint(new PaintEventArgs(g, rect));
						g.Dispose();
					}
					UnsafeNativeMethods.EndPaint(this.Handle, ref ps);
					m.Result = new IntPtr(0);
					return;
				}
			}
			else if(m.Msg == (int)WinMessages.WM_ERASEBKGND)
			{
				// With a PaintBackground subscriber the erase is skipped, because OnPaint raises
				// that event before drawing.
				if(PaintBackground == null)
				{
					Graphics g = Graphics.FromHwnd(m.HWnd);
					using(SolidBrush brush = new SolidBrush(BackColor))
						g.FillRectangle(brush, new Rectangle(Point.Empty, Size));
					g.Dispose();
				}
				m.Result = new IntPtr(0);
				return;
			}
			base.WndProc(ref m);
		}

		public event PaintEventHandler PaintBackground;
	}
}
