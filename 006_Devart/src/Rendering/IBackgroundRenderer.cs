/*
 * Defines how an implementer paints a control's background within given bounds and offset, reports
 * a colour at a point, and raises ContentResized.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Rendering
{
    internal interface IBackgroundRenderer
    {
        void DrawBackground(Control control, Graphics graphics, Rectangle bounds, System.Drawing.Point offset);
        Color GetBackColor(float x, float y);
        event EventHandler ContentResized;
    }
}
