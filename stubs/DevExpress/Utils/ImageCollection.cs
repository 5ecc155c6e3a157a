// Stands in for DevExpress.Utils.ImageCollection and ImageCollectionStreamer: a component that
// holds images of one size, kept in a Windows Forms ImageList.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
	public class ImageCollection : Component
	{
		private readonly ImageList list = new ImageList();

		public ImageCollection()
		{
			list.ColorDepth = ColorDepth.Depth32Bit;
		}

		public ImageCollection(IContainer container)
			: this()
		{
			container.Add(this);
		}

		internal ImageList List
		{
			get { return list; }
		}

		public ImageList.ImageCollection Images
		{
			get { return list.Images; }
		}

		public Size ImageSize
		{
			get { return list.ImageSize; }
			set { list.ImageSize = value; }
		}

		public Color TransparentColor
		{
			get { return list.TransparentColor; }
			set { list.TransparentColor = value; }
		}

		/// <summary>
		/// Reading gives a copy of the current images; assigning replaces the images with a copy's.
		/// Null empties the collection.
		/// </summary>
		public ImageCollectionStreamer ImageStream
		{
			get { return new ImageCollectionStreamer(this); }
			set
			{
				Clear();
				if (value != null)
					value.Restore(this);
			}
		}

		public void AddImage(Image image)
		{
			list.Images.Add(image);
		}

		public void AddImage(Image image, string key)
		{
			list.Images.Add(key, image);
		}

		/// <summary>
		/// Cuts the strip from the left into pieces of ImageSize and adds each; a remainder
		/// narrower than ImageSize is dropped.
		/// </summary>
		public void AddImageStrip(Image image)
		{
			Size size = ImageSize;
			for (int x = 0; x + size.Width <= image.Width; x += size.Width)
			{
				Bitmap piece = new Bitmap(size.Width, size.Height);
				using (Graphics g = Graphics.FromImage(piece))
					g.DrawImage(image, new Rectangle(Point.Empty, size), new Rectangle(x, 0, size.Width, size.Height), GraphicsUnit.Pixel);
				list.Images.Add(piece);
			}
		}

		public void Clear()
		{
			list.Images.Clear();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				list.Dispose();
			base.Dispose(disposing);
		}
	}

	public class ImageCollectionStreamer
	{
		private readonly Size imageSize;
		private readonly Image[] images;
		private readonly string[] keys;

		internal ImageCollectionStreamer(ImageCollection collection)
		{
			imageSize = collection.ImageSize;
			int count = collection.Images.Count;
			images = new Image[count];
			keys = new string[count];
			for (int i = 0; i < count; i++)
			{
				images[i] = collection.Images[i];
				keys[i] = collection.Images.Keys[i];
			}
		}

		internal void Restore(ImageCollection collection)
		{
			collection.ImageSize = imageSize;
			for (int i = 0; i < images.Length; i++)
			{
				if (string.IsNullOrEmpty(keys[i]))
					collection.AddImage(images[i]);
				else
					collection.AddImage(images[i], keys[i]);
			}
		}
	}
}
