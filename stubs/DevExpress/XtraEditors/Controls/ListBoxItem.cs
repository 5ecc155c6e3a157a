// Stands in for DevExpress.XtraEditors.Controls.BorderStyles, ListBoxItem and ImageListBoxItem:
// the border kinds of the editors and the items of an image list box.
namespace DevExpress.XtraEditors.Controls
{
	public enum BorderStyles
	{
		/// <summary>
		/// A one-pixel border in the system's dark control colour.
		/// </summary>
		Default,
		NoBorder,
		/// <summary>
		/// A one-pixel border in the appearance's BorderColor.
		/// </summary>
		Simple
	}

	public class ListBoxItem
	{
		private readonly object value;

		internal ListBoxItem(object value)
		{
			this.value = value;
		}

		public object Value
		{
			get { return value; }
		}
	}

	internal sealed class ImageListBoxItem : ListBoxItem
	{
		internal readonly int ImageIndex;

		internal ImageListBoxItem(object value, int imageIndex)
			: base(value)
		{
			ImageIndex = imageIndex;
		}
	}
}
