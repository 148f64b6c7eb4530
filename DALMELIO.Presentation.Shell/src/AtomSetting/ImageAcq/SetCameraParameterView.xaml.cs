using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.ImageAcq
{
    /// <summary>
    /// The settings of the set-camera-parameter atom: camera type, mode, MPA, and the 2D and 3D cameras with their parameters.
    /// </summary>
    public partial class SetCameraParameterView : UserControl
    {
        public SetCameraParameterView()
        {
            InitializeComponent();
        }
    }
}
