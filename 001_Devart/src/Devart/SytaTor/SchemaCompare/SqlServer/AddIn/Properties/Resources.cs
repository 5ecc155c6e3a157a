using System.Drawing;

namespace Devart.SytaTor.SchemaCompare.SqlServer.AddIn.Properties
{
    /// <summary>
    /// The add-in's images.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The add-in's icon, a blank placeholder; each call gives a new bitmap.
        /// </summary>
        internal static Bitmap AddInApp
        {
            get { return new Bitmap(16, 16); }
        }
    }
}
