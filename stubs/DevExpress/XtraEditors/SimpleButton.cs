// Stands in for DevExpress.XtraEditors.SimpleButton: a push button that shows an image of an
// image collection before its text.
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraEditors
{
	public class SimpleButton : Button
	{
		private object imageList;

		public SimpleButton()
		{
			TextImageRelation = TextImageRelation.ImageBeforeText;
		}

		/// <summary>
		/// An ImageCollection; ImageIndex picks the image from it. Any other object shows no image.
		/// </summary>
		public new object ImageList
		{
			get { return imageList; }
			set
			{
				imageList = value;
				ImageCollection images = value as ImageCollection;
				base.ImageList = images == null ? null : images.List;
			}
		}
	}
}
