using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.ImageAcq
{
    /// <summary>
    /// The settings of the 3D snap atom: its snap mode and setting items.
    /// </summary>
    public partial class Laser3DSnapView : UserControl
    {
        public Laser3DSnapView()
        {
            InitializeComponent();
        }
    }
}
