// Stands in for DevExpress.Utils.HorzAlignment and the appearance objects of the DevExpress
// controls (AppearanceObject with its TextOptions): the colours, font and text alignment a control
// paints with.
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
	public enum HorzAlignment
	{
		Near,
		Center
	}
}

namespace DevExpress.Utils.Drawing
{
	public class AppearanceObject
	{
		private readonly Control owner;
		private readonly TextOptions textOptions;
		private Color foreColor;
		private Color backColor;
		private Color borderColor;
		private Font font;

		/// <summary>
		/// A change repaints the owner, which may be null.
		/// </summary>
		internal AppearanceObject(Control owner)
		{
			this.owner = owner;
			textOptions = new TextOptions(this);
		}

		internal AppearanceObject(Font font, Color foreColor, Color backColor)
			: this(null)
		{
			this.font = font;
			this.foreColor = foreColor;
			this.backColor = backColor;
		}

		/// <summary>
		/// Color.Empty means the control's own ForeColor is used.
		/// </summary>
		public Color ForeColor
		{
			get { return foreColor; }
			set
			{
				foreColor = value;
				Changed();
			}
		}

		public Color BackColor
		{
			get { return backColor; }
		}

		/// <summary>
		/// Drawn by a simple border; Color.Empty gives the system's dark control colour.
		/// </summary>
		public Color BorderColor
		{
			get { return borderColor; }
			set
			{
				borderColor = value;
				Changed();
			}
		}

		public Font Font
		{
			get { return font; }
		}

		public TextOptions TextOptions
		{
			get { return textOptions; }
		}

		internal void Changed()
		{
			if (owner != null)
				owner.Invalidate();
		}
	}

	public class TextOptions
	{
		private readonly AppearanceObject appearance;
		private HorzAlignment hAlignment;

		internal TextOptions(AppearanceObject appearance)
		{
			this.appearance = appearance;
		}

		public HorzAlignment HAlignment
		{
			get { return hAlignment; }
			set
			{
				hAlignment = value;
				appearance.Changed();
			}
		}
	}
}
