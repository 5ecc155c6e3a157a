using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Devart.Shell.Utils;

namespace Devart.Shell.Controls
{
	/// <summary>
	/// Paints the background of a page's parts.
	/// </summary>
	public class PageFrame
	{
		public PageFrame(Color backColor)
		{
			BackColor = backColor;
		}

		public Color BackColor { get; private set; }

		public virtual void DrawBackground(Control control, Graphics g, Rectangle bounds, Point offset)
		{
			using (var brush = new SolidBrush(BackColor)) {
				bounds.Offset(offset);
				g.FillRectangle(brush, bounds);
			}
		}
	}

	/// <summary>
	/// A part of a page that fills itself and tells the size it needs.
	/// </summary>
	public interface IResizableContent
	{
		event EventHandler ContentResized;
		Size MinimalSize { get; }
		PageFrame Frame { get; set; }
		void Fill();
	}

	public delegate void StatusTextRequestHandler(int index, ref string text);

	public delegate void DrawItemBackgroundHandler(object sender, ListBoxDrawItemEventArgs e);

	/// <summary>
	/// A web link with its image.
	/// </summary>
	public class ResourceItem
	{
		public ResourceItem(string text, string url, int imageId)
		{
			Text = text;
			Url = url;
			ImageId = imageId;
		}

		public string Text { get; private set; }
		public string Url { get; private set; }
		public int ImageId { get; private set; }

		/// <summary>
		/// The status bar text while the mouse is over the link: its address.
		/// </summary>
		public string Stext
		{
			get { return Url; }
		}

		public override string ToString()
		{
			return Text;
		}
	}

	/// <summary>
	/// A list of web links: each is drawn as its image and text, the one under the mouse is hot,
	/// and a click opens it in the browser.
	/// </summary>
	public class ResourceListBox : BaseListBoxControl
	{
		private int hotIndex = -1;

		public bool AllowHot { get; set; }
		public bool ShowHotBounds { get; set; }

		public event StatusTextRequestHandler StatusTextRequested;
		public event DrawItemBackgroundHandler DrawItemBackground;

		protected override void PaintItem(ListBoxDrawItemEventArgs e)
		{
			if (DrawItemBackground != null)
				DrawItemBackground(this, e);
			if (!e.Handled)
				using (var brush = new SolidBrush(BackColor))
					e.Graphics.FillRectangle(brush, e.Bounds);
			var item = Items[e.Index] as ResourceItem;
			int x = e.Bounds.Left + 2;
			if (item != null && item.ImageId >= 0 && ServiceManager.Images != null) {
				Image image = null;
				try {
					image = ServiceManager.Images.GetImage(item.ImageId);
				}
				catch (ArgumentException) {
				}
				if (image != null) {
					e.Graphics.DrawImage(image, x, e.Bounds.Top + (e.Bounds.Height - image.Height) / 2);
					x += image.Width + 4;
				}
			}
			bool hot = AllowHot && e.Index == hotIndex;
			using (var font = new Font(Font, hot ? FontStyle.Underline : FontStyle.Regular))
			using (var brush = new SolidBrush(Appearance.ForeColor.IsEmpty ? ForeColor : Appearance.ForeColor))
				e.Graphics.DrawString(Convert.ToString(Items[e.Index]), font, brush, x, e.Bounds.Top + 2);
			if (hot && ShowHotBounds)
				e.Graphics.DrawRectangle(SystemPens.Highlight, e.Bounds.Left, e.Bounds.Top, e.Bounds.Width - 1, e.Bounds.Height - 1);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			int index = IndexFromPoint(e.Location);
			if (index == hotIndex)
				return;
			hotIndex = index;
			Cursor = index >= 0 && AllowHot ? Cursors.Hand : Cursors.Default;
			string text = string.Empty;
			if (index >= 0 && StatusTextRequested != null)
				StatusTextRequested(index, ref text);
			if (ServiceManager.StatusBar != null)
				ServiceManager.StatusBar.SetText(text);
			Invalidate();
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			hotIndex = -1;
			Invalidate();
		}

		/// <summary>
		/// Opens the link clicked with the left button.
		/// </summary>
		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			int index = IndexFromPoint(e.Location);
			var item = index >= 0 ? Items[index] as ResourceItem : null;
			if (e.Button == MouseButtons.Left && item != null && !string.IsNullOrEmpty(item.Url))
				MiscUtils.OpenLinkNewWindow(item.Url);
		}
	}
}
