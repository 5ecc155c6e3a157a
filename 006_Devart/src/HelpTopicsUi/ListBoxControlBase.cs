using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace HelpTopicsUi
{
	/// <summary>
	/// The base of the start page's owner-drawn lists, whose rows are measured against the
	/// list's width. The two switches keep their obfuscated names; each turns on one drawing
	/// style that such a list needs.
	/// </summary>
	internal class ListBoxControlBase : BaseListBoxControl
	{
		/// <summary>
		/// Draws the rows off screen first, so they don't flicker.
		/// </summary>
		protected void AaTdbNLbAe(bool value)
		{
			DoubleBuffered = value;
		}

		/// <summary>
		/// Redraws the whole list when its size changes, as the rows wrap to its width.
		/// </summary>
		protected void X67diab1th(bool value)
		{
			SetStyle(ControlStyles.ResizeRedraw, value);
		}
	}
}
