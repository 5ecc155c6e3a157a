// Stands in for DevExpress.XtraEditors.ImageListBoxControl: a list box whose rows show an image
// of an image collection before the item's text.
using System;
using System.Drawing;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors
{
	public class ImageListBoxControl : BaseListBoxControl
	{
		private object imageList;

		public new ImageListBoxItemCollection Items
		{
			get { return (ImageListBoxItemCollection)base.Items; }
		}

		/// <summary>
		/// An ImageCollection; any other object shows no images.
		/// </summary>
		public object ImageList
		{
			get { return imageList; }
			set
			{
				imageList = value;
				UpdateItems();
			}
		}

		internal override ListBoxItemCollection CreateItems()
		{
			return new ImageListBoxItemCollection(this);
		}

		internal override int DefaultItemHeight
		{
			get
			{
				ImageCollection images = imageList as ImageCollection;
				return images == null ? base.DefaultItemHeight : Math.Max(base.DefaultItemHeight, images.ImageSize.Height + 2);
			}
		}

		internal override int PaintItemImage(ListBoxDrawItemEventArgs e)
		{
			ImageCollection images = imageList as ImageCollection;
			if (images == null)
				return 0;
			Size size = images.ImageSize;
			ImageListBoxItem item = base.Items[e.Index] as ImageListBoxItem;
			if (item != null && item.ImageIndex >= 0 && item.ImageIndex < images.Images.Count)
				images.List.Draw(e.Graphics, e.Bounds.Left + 2, e.Bounds.Top + (e.Bounds.Height - size.Height) / 2, item.ImageIndex);
			return size.Width + 4;
		}
	}
}
