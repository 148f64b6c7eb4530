// Stand-in for the Halcon library's .NET layer (HalconDotNet): the WPF window control, a renderer.
// It opens no Halcon window, so HalconWindow stays null and nothing is drawn.
using System.Windows.Controls;

namespace HalconDotNet
{
    public class HSmartWindowControlWPF : Control
    {
        public HTuple HalconWindow { get; private set; }

        /// <summary>Fits the shown part to the image; without a window there is nothing to fit.</summary>
        public void SetFullImagePart()
        {
        }
    }
}
