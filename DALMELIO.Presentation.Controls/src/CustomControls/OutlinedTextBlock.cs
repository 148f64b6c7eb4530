using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DALMELIO.Presentation.Controls.CustomControls
{
    /// <summary>
    /// Text laid over an image (mouse position, pixel value, image size): a text block whose
    /// letters carry a dark outline so they stay readable on light and dark pixels alike.
    /// </summary>
    public class OutlinedTextBlock : TextBlock
    {
        public OutlinedTextBlock()
        {
            Foreground = Brushes.White;
            Effect = new System.Windows.Media.Effects.DropShadowEffect
            {
                Color = Colors.Black,
                ShadowDepth = 0,
                BlurRadius = 2,
                Opacity = 1
            };
        }
    }
}
