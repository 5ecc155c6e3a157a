/*
 * Works out the bounds a control would end up with and whether they differ from its current ones.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace Devart.Shell.Utils
{
    public static class FixedControlHelper
    {
        public static bool NeedBoundsUpdating(Control control, ref int x, ref int y, ref int width, ref int height, BoundsSpecified specified)
        {
            // Parts not named in specified keep the control's current values; with None, all four
            // values are used as passed.
            if (specified != BoundsSpecified.None)
            {
                if ((specified & BoundsSpecified.X) == 0)
                    x = control.Left;
                if ((specified & BoundsSpecified.Y) == 0)
                    y = control.Top;
                if ((specified & BoundsSpecified.Width) == 0)
                    width = control.Width;
                if ((specified & BoundsSpecified.Height) == 0)
                    height = control.Height;
            }

            Size min = control.MinimumSize;
            // A positive MinimumSize raises the width or height: width 50 with a minimum of 80
            // becomes 80, which counts as a change unless the control is already 80 wide.
            if (min.Width > 0)
                width = Math.Max(width, control.MinimumSize.Width);
            Size newMin = control.MinimumSize;
            if (newMin.Height > 0)
                height = Math.Max(height, control.MinimumSize.Height);
            return (x != control.Left || y != control.Top || width != control.Width || height != control.Height);
        }
    }
}
