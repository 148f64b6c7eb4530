using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.Device.Camera3D
{
    /// <summary>
    /// A 3D camera's settings, its data acquisition commands and the image display mode.
    /// </summary>
    public partial class Camera3DView : UserControl
    {
        public Camera3DView()
        {
            InitializeComponent();
        }
    }
}
