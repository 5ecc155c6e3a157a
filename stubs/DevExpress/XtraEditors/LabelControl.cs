// Stands in for DevExpress.XtraEditors.LabelControl: a transparent label that draws its text with
// its appearance's alignment and sizes itself to the text.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;

namespace DevExpress.XtraEditors
{
	public enum LabelAutoSizeMode
	{
		/// <summary>
		/// AutoSize decides: when set (the default), the label takes the size of its text on one line.
		/// </summary>
		Default,
		/// <summary>
		/// The width is kept; the text wraps in it and the height follows.
		/// </summary>
		Vertical
	}

	public class LabelControl : Control
	{
		private readonly AppearanceObject appearance;
		private LabelAutoSizeMode autoSizeMode = LabelAutoSizeMode.Default;
		private bool autoSize = true;
		private bool autoEllipsis;

		public LabelControl()
		{
			SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
				| ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.Selectable, false);
			TabStop = false;
			BackColor = Color.Transparent;
			appearance = new AppearanceObject(this);
			FitSize();
		}

		public AppearanceObject Appearance
		{
			get { return appearance; }
		}

		public override bool AutoSize
		{
			get { return autoSize; }
			set
			{
				autoSize = value;
				FitSize();
			}
		}

		public LabelAutoSizeMode AutoSizeMode
		{
			get { return autoSizeMode; }
			set
			{
				autoSizeMode = value;
				FitSize();
			}
		}

		/// <summary>
		/// Text that does not fit ends in an ellipsis.
		/// </summary>
		public bool AutoEllipsis
		{
			get { return autoEllipsis; }
			set
			{
				autoEllipsis = value;
				Invalidate();
			}
		}

		private TextFormatFlags TextFlags
		{
			get
			{
				TextFormatFlags flags = appearance.TextOptions.HAlignment == HorzAlignment.Center ? TextFormatFlags.HorizontalCenter : TextFormatFlags.Left;
				if (autoSizeMode == LabelAutoSizeMode.Vertical)
					flags |= TextFormatFlags.WordBreak;
				if (autoEllipsis)
					flags |= TextFormatFlags.EndEllipsis;
				return flags;
			}
		}

		private void FitSize()
		{
			if (autoSizeMode == LabelAutoSizeMode.Vertical)
			{
				Size text = TextRenderer.MeasureText(Text, Font, new Size(Width, int.MaxValue), TextFlags);
				Height = Math.Max(text.Height, Font.Height);
			}
			else if (autoSize)
			{
				Size text = TextRenderer.MeasureText(Text, Font, Size.Empty, TextFlags);
				Size = new Size(text.Width, Math.Max(text.Height, Font.Height));
			}
		}

		protected override void OnTextChanged(EventArgs e)
		{
			FitSize();
			Invalidate();
			base.OnTextChanged(e);
		}

		protected override void OnFontChanged(EventArgs e)
		{
			FitSize();
			base.OnFontChanged(e);
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			if (autoSizeMode == LabelAutoSizeMode.Vertical)
				FitSize();
			base.OnSizeChanged(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor, TextFlags);
			base.OnPaint(e);
		}
	}
}
