// Stands in for the item collections of the DevExpress list boxes (ListBoxItemCollection and
// ImageListBoxItemCollection): the items a list box shows, in order.
using System.Collections.Generic;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.Data
{
	public class ListBoxItemCollection
	{
		private readonly List<object> items = new List<object>();
		private readonly BaseListBoxControl owner;

		internal ListBoxItemCollection(BaseListBoxControl owner)
		{
			this.owner = owner;
		}

		public int Count
		{
			get { return items.Count; }
		}

		public object this[int index]
		{
			get { return items[index]; }
		}

		public void Add(object item)
		{
			items.Add(item);
			owner.OnItemsChanged();
		}

		public void Clear()
		{
			items.Clear();
			owner.OnItemsChanged();
		}
	}

	public class ImageListBoxItemCollection : ListBoxItemCollection
	{
		internal ImageListBoxItemCollection(BaseListBoxControl owner)
			: base(owner)
		{
		}

		/// <summary>
		/// Adds the value with the index of its image in the list box's ImageList.
		/// </summary>
		public void Add(object value, int imageIndex)
		{
			Add(new ImageListBoxItem(value, imageIndex));
		}
	}
}
