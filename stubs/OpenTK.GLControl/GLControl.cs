// Stand-in for OpenTK's Windows Forms GL control: a plain UserControl with the members BraveTro
// calls. It creates no GL context, so nothing is rendered into it.
using System.Drawing;
using System.Windows.Forms;

namespace OpenTK
{
    public class GLControl : UserControl
    {
        public bool VSync { get; set; }

        public void MakeCurrent() { }

        public void SwapBuffers() { }

        /// <summary>What the control shows, as a bitmap of its client size.</summary>
        public Bitmap GrabScreenshot()
        {
            var bmp = new Bitmap(ClientSize.Width, ClientSize.Height);
            DrawToBitmap(bmp, ClientRectangle);
            return bmp;
        }
    }
}
