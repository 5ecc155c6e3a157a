using System;
using System.Drawing;
using System.Windows.Forms;

namespace Devart.SytaTor.StartPage
{
	internal enum CaptionAlignment
	{
		Left,
		Image,
		ImageCenter,
		Bottom
	}

	internal enum PictureBoxProperties
	{
		Size
	}

	internal class PictureBoxChangedEventArgs : EventArgs
	{
		public PictureBoxChangedEventArgs(PictureBoxProperties properties)
		{
			Properties = properties;
		}

		public PictureBoxProperties Properties { get; private set; }
	}

	/// <summary>
	/// A container with a transparent background.
	/// </summary>
	internal class TransparentPictureBox : Control
	{
		public TransparentPictureBox()
		{
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			BackColor = Color.Transparent;
		}
	}

	/// <summary>
	/// A picture that shows its hot image while the mouse is over it or while it is selected; it
	/// takes the size of its image.
	/// </summary>
	internal class HyperPictureBox : TransparentPictureBox
	{
		private Image image;
		private bool hot;
		private bool isSelected;

		public event EventHandler<PictureBoxChangedEventArgs> Changed;

		public Image Image
		{
			get { return image; }
			set
			{
				image = value;
				if (image != null && image.Size != Size) {
					Size = image.Size;
					if (Changed != null)
						Changed(this, new PictureBoxChangedEventArgs(PictureBoxProperties.Size));
				}
				Invalidate();
			}
		}

		public Image HotImage { get; set; }

		public bool IsSelected
		{
			set
			{
				isSelected = value;
				Invalidate();
			}
		}

		public void ChangeState(bool hot)
		{
			this.hot = hot;
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Image shown = (hot || isSelected) && HotImage != null ? HotImage : image;
			if (shown != null)
				e.Graphics.DrawImage(shown, 0, 0, shown.Width, shown.Height);
		}
	}
}
