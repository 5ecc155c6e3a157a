// Stands in for DevExpress.XtraEditors.BaseListBoxControl and ListBoxDrawItemEventArgs: a list
// that paints its items itself, one row each, with row heights that a derived class may measure,
// a vertical scroll bar when the rows overflow, a selected item and an optional border.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors
{
	public class BaseListBoxControl : Control
	{
		private readonly ListBoxItemCollection items;
		private readonly AppearanceObject appearance;
		private readonly ListBoxScrollInfo scrollInfo = new ListBoxScrollInfo();
		private readonly VScrollBar vScroll = new VScrollBar();
		private BorderStyles borderStyle = BorderStyles.Default;
		private ToolTipController toolTipController;
		private int itemHeight;
		private int[] heights = new int[0];
		private int topIndex;
		private int selectedIndex = -1;

		public BaseListBoxControl()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
				| ControlStyles.ResizeRedraw, true);
			BackColor = SystemColors.Window;
			items = CreateItems();
			appearance = new AppearanceObject(this);
			vScroll.Visible = false;
			vScroll.ValueChanged += delegate
			{
				topIndex = vScroll.Value;
				Invalidate();
			};
			Controls.Add(vScroll);
		}

		internal virtual ListBoxItemCollection CreateItems()
		{
			return new ListBoxItemCollection(this);
		}

		public ListBoxItemCollection Items
		{
			get { return items; }
		}

		public AppearanceObject Appearance
		{
			get { return appearance; }
		}

		public BorderStyles BorderStyle
		{
			get { return borderStyle; }
			set
			{
				borderStyle = value;
				UpdateItems();
			}
		}

		/// <summary>
		/// The height of a row before OnMeasureItem changes it. Until set it follows the font.
		/// </summary>
		public int ItemHeight
		{
			get { return itemHeight > 0 ? itemHeight : DefaultItemHeight; }
			set
			{
				itemHeight = value;
				UpdateItems();
			}
		}

		internal virtual int DefaultItemHeight
		{
			get { return Font.Height + 2; }
		}

		/// <summary>
		/// The first row shown; the list scrolls by whole rows.
		/// </summary>
		public int TopIndex
		{
			get { return topIndex; }
		}

		/// <summary>
		/// -1 for none; an index out of range clears the selection.
		/// </summary>
		public int SelectedIndex
		{
			get { return selectedIndex; }
			set
			{
				if (value < 0 || value >= items.Count)
					value = -1;
				if (value == selectedIndex)
					return;
				selectedIndex = value;
				Invalidate();
				RaiseSelectedValueChanged();
			}
		}

		/// <summary>
		/// The selected item, or its Value when it is a ListBoxItem.
		/// </summary>
		public object SelectedValue
		{
			get { return selectedIndex < 0 ? null : ItemValue(selectedIndex); }
		}

		public event EventHandler SelectedValueChanged;

		public ToolTipController ToolTipController
		{
			get { return toolTipController; }
			set
			{
				if (toolTipController != null)
					toolTipController.Detach(this);
				toolTipController = value;
				if (toolTipController != null)
					toolTipController.Attach(this);
			}
		}

		protected ListBoxScrollInfo ScrollInfo
		{
			get { return scrollInfo; }
		}

		public object GetItem(int index)
		{
			return items[index];
		}

		/// <summary>
		/// The row under a point in client coordinates, or -1.
		/// </summary>
		public int IndexFromPoint(Point point)
		{
			Rectangle bounds = ItemsBounds;
			if (!bounds.Contains(point))
				return -1;
			int bottom = bounds.Top;
			for (int i = topIndex; i < heights.Length; i++)
			{
				bottom += heights[i];
				if (point.Y < bottom)
					return i;
			}
			return -1;
		}

		/// <summary>
		/// The hit test that a mouse press selects by.
		/// </summary>
		protected virtual int IndexFromPointCustom(int x, int y)
		{
			return IndexFromPoint(new Point(x, y));
		}

		/// <summary>
		/// Called for every row whenever the rows are laid out; e.ItemHeight starts at ItemHeight.
		/// </summary>
		protected virtual void OnMeasureItem(MeasureItemEventArgs e)
		{
		}

		/// <summary>
		/// Paints one row: its background, then its image if any, then its text.
		/// </summary>
		protected virtual void PaintItem(ListBoxDrawItemEventArgs e)
		{
			using (SolidBrush brush = new SolidBrush(e.Appearance.BackColor))
				e.Graphics.FillRectangle(brush, e.Bounds);
			Rectangle textBounds = e.Bounds;
			int imageWidth = PaintItemImage(e);
			textBounds.X += imageWidth;
			textBounds.Width -= imageWidth;
			TextRenderer.DrawText(e.Graphics, ItemText(e.Index), e.Appearance.Font, textBounds, e.Appearance.ForeColor,
				TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
		}

		/// <summary>
		/// Returns the width taken at the left of the row.
		/// </summary>
		internal virtual int PaintItemImage(ListBoxDrawItemEventArgs e)
		{
			return 0;
		}

		internal void OnItemsChanged()
		{
			bool selectionLost = selectedIndex >= items.Count;
			if (selectionLost)
				selectedIndex = -1;
			UpdateItems();
			if (selectionLost)
				RaiseSelectedValueChanged();
		}

		/// <summary>
		/// Measures every row, shows the scroll bar when they overflow and sets its range so that
		/// the last rows can be scrolled up to fill the view.
		/// </summary>
		internal void UpdateItems()
		{
			Rectangle inner = InnerBounds;
			heights = MeasureItems();
			int total = 0;
			foreach (int height in heights)
				total += height;
			bool overflow = total > Math.Max(inner.Height, 0);
			if (overflow != scrollInfo.VScrollVisible)
			{
				scrollInfo.VScrollVisible = overflow;
				heights = MeasureItems();
			}
			int lastPage = 0;
			int lastPageHeight = 0;
			for (int i = heights.Length - 1; i >= 0 && lastPageHeight + heights[i] <= inner.Height; i--)
			{
				lastPageHeight += heights[i];
				lastPage++;
			}
			lastPage = Math.Max(lastPage, 1);
			int top = overflow ? Math.Max(Math.Min(topIndex, heights.Length - lastPage), 0) : 0;
			vScroll.Value = 0;
			vScroll.Maximum = Math.Max(heights.Length - 1, 0);
			vScroll.LargeChange = lastPage;
			vScroll.Value = top;
			topIndex = top;
			vScroll.SetBounds(inner.Right - vScroll.Width, inner.Top, vScroll.Width, inner.Height);
			vScroll.Visible = overflow;
			Invalidate();
		}

		private int[] MeasureItems()
		{
			int[] result = new int[items.Count];
			if (result.Length == 0)
				return result;
			using (Graphics graphics = CreateGraphics())
			{
				for (int i = 0; i < result.Length; i++)
				{
					MeasureItemEventArgs e = new MeasureItemEventArgs(graphics, i, ItemHeight);
					OnMeasureItem(e);
					result[i] = e.ItemHeight;
				}
			}
			return result;
		}

		private Rectangle InnerBounds
		{
			get
			{
				Rectangle bounds = ClientRectangle;
				if (borderStyle != BorderStyles.NoBorder)
					bounds.Inflate(-1, -1);
				return bounds;
			}
		}

		private Rectangle ItemsBounds
		{
			get
			{
				Rectangle bounds = InnerBounds;
				if (scrollInfo.VScrollVisible)
					bounds.Width -= vScroll.Width;
				return bounds;
			}
		}

		private object ItemValue(int index)
		{
			ListBoxItem item = items[index] as ListBoxItem;
			return item != null ? item.Value : items[index];
		}

		private string ItemText(int index)
		{
			object value = ItemValue(index);
			return value == null ? string.Empty : value.ToString();
		}

		private void RaiseSelectedValueChanged()
		{
			if (SelectedValueChanged != null)
				SelectedValueChanged(this, EventArgs.Empty);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Rectangle bounds = ItemsBounds;
			GraphicsState state = e.Graphics.Save();
			e.Graphics.SetClip(bounds, CombineMode.Intersect);
			int top = bounds.Top;
			for (int i = topIndex; i < heights.Length && top < bounds.Bottom; i++)
			{
				bool selected = i == selectedIndex;
				AppearanceObject itemAppearance = new AppearanceObject(Font,
					selected ? SystemColors.HighlightText : (appearance.ForeColor.IsEmpty ? ForeColor : appearance.ForeColor),
					selected ? SystemColors.Highlight : BackColor);
				DrawItemState itemState = !selected ? DrawItemState.None : Focused ? DrawItemState.Selected | DrawItemState.Focus : DrawItemState.Selected;
				PaintItem(new ListBoxDrawItemEventArgs(e.Graphics, new Rectangle(bounds.Left, top, bounds.Width, heights[i]), i, itemAppearance, itemState));
				top += heights[i];
			}
			e.Graphics.Restore(state);
			if (borderStyle != BorderStyles.NoBorder)
			{
				Color color = borderStyle == BorderStyles.Simple && !appearance.BorderColor.IsEmpty ? appearance.BorderColor : SystemColors.ControlDark;
				ControlPaint.DrawBorder(e.Graphics, ClientRectangle, color, ButtonBorderStyle.Solid);
			}
			base.OnPaint(e);
		}

		protected override void OnResize(EventArgs e)
		{
			UpdateItems();
			base.OnResize(e);
		}

		protected override void OnFontChanged(EventArgs e)
		{
			UpdateItems();
			base.OnFontChanged(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			Focus();
			int index = IndexFromPointCustom(e.X, e.Y);
			if (index >= 0)
				SelectedIndex = index;
			base.OnMouseDown(e);
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			if (scrollInfo.VScrollVisible)
			{
				int top = vScroll.Value - e.Delta / 120 * SystemInformation.MouseWheelScrollLines;
				vScroll.Value = Math.Max(0, Math.Min(top, vScroll.Maximum - vScroll.LargeChange + 1));
			}
			base.OnMouseWheel(e);
		}
	}

	public class ListBoxScrollInfo
	{
		private bool vScrollVisible;

		internal ListBoxScrollInfo()
		{
		}

		public bool VScrollVisible
		{
			get { return vScrollVisible; }
			internal set { vScrollVisible = value; }
		}
	}

	public class ListBoxDrawItemEventArgs : EventArgs
	{
		private readonly Graphics graphics;
		private readonly Rectangle bounds;
		private readonly int index;
		private readonly AppearanceObject appearance;
		private readonly DrawItemState state;
		private bool handled;

		internal ListBoxDrawItemEventArgs(Graphics graphics, Rectangle bounds, int index, AppearanceObject appearance, DrawItemState state)
		{
			this.graphics = graphics;
			this.bounds = bounds;
			this.index = index;
			this.appearance = appearance;
			this.state = state;
		}

		public Graphics Graphics
		{
			get { return graphics; }
		}

		public Rectangle Bounds
		{
			get { return bounds; }
		}

		public int Index
		{
			get { return index; }
		}

		/// <summary>
		/// The font and colours of this row, with the selection colours when it is selected.
		/// </summary>
		public AppearanceObject Appearance
		{
			get { return appearance; }
		}

		public DrawItemState State
		{
			get { return state; }
		}

		/// <summary>
		/// Set by a handler that has done the painting that the event stands for.
		/// </summary>
		public bool Handled
		{
			get { return handled; }
			set { handled = value; }
		}
	}
}
