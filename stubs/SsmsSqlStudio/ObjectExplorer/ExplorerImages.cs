// Stands in for the node images of SQL Server Management Studio's Object Explorer: a server, a folder and a
// database, drawn in code, in the order of the item kinds.
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer
{
    /// <summary>
    /// Create returns a 32-bit ImageList of 16 by 16 pictures drawn with GDI+, at index 0 for the
    /// server, 1 for the folder and 2 for the database.
    /// </summary>
    internal static class ExplorerImages
    {
        public static ImageList Create()
        {
            ImageList images = new ImageList();
            images.ColorDepth = ColorDepth.Depth32Bit;
            images.ImageSize = new Size(16, 16);
            images.Images.Add(DrawServer());
            images.Images.Add(DrawFolder());
            images.Images.Add(DrawDatabase());
            return images;
        }

        private static Bitmap DrawServer()
        {
            Bitmap bitmap = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.FillRectangle(Brushes.LightSteelBlue, 3, 1, 10, 14);
                g.DrawRectangle(Pens.SlateGray, 3, 1, 9, 13);
                g.DrawLine(Pens.SlateGray, 5, 4, 10, 4);
                g.DrawLine(Pens.SlateGray, 5, 7, 10, 7);
                g.FillRectangle(Brushes.LimeGreen, 5, 11, 2, 2);
            }
            return bitmap;
        }

        private static Bitmap DrawFolder()
        {
            Bitmap bitmap = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.FillRectangle(Brushes.Goldenrod, 1, 3, 6, 3);
                g.FillRectangle(Brushes.Gold, 1, 5, 14, 9);
                g.DrawRectangle(Pens.DarkGoldenrod, 1, 5, 13, 8);
            }
            return bitmap;
        }

        private static Bitmap DrawDatabase()
        {
            Bitmap bitmap = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.FillRectangle(Brushes.SteelBlue, 3, 3, 10, 10);
                g.FillEllipse(Brushes.SteelBlue, 3, 10, 10, 5);
                g.FillEllipse(Brushes.LightSkyBlue, 3, 1, 10, 5);
                g.DrawEllipse(Pens.MidnightBlue, 3, 1, 9, 4);
            }
            return bitmap;
        }
    }
}
