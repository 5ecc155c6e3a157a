using System.Windows.Controls;

namespace Devart.SytaTor.StartPage
{
    /// <summary>
    /// A flat button of the compare view's header and its compare button.
    /// </summary>
    public class ImageButton : Button
    {
    }
}
