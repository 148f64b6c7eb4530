using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.ImageAcq
{
    /// <summary>
    /// The settings of the set-3D-camera-parameter atom: the 3D camera and its parameters.
    /// </summary>
    public partial class Set3DCameraParameterView : UserControl
    {
        public Set3DCameraParameterView()
        {
            InitializeComponent();
        }
    }
}
