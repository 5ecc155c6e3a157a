/*
 * Orders text spans by start point, then by end point, comparing each point by line (Y) first and
 * then by column (X).
 */
using System.Collections.Generic;
using System.Drawing;

namespace Devart.Shell.Utils
{
	/// <summary>
	/// Implements IComparer interface for TextSpan structures.
	/// </summary>
	public class TextSpanComparer : IComparer<TextSpan>
	{
		int ComparePoints(Point first, Point second)
		{
			int res = first.Y - second.Y;
			if (res == 0)
				res = first.X - second.X;
			return res;
		}

		#region IComparer<TextSpan> Members

		public int Compare(TextSpan x, TextSpan y)
		{
			int res = ComparePoints(x.Start, y.Start);
			if (res != 0)
				return res;
			return ComparePoints(x.End, y.End);
		}

		#endregion
	}
}
