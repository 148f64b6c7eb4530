/*
 * Code-behind for the VisionControler user control; it only loads the XAML layout and adds no
 * logic.
 */
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.HMI.Basic
{
    /// <summary>
    /// Interaction logic for VisionControler.xaml
    /// </summary>
	public partial class VisionControler: UserControl
    {
        public VisionControler()
        {
            InitializeComponent();

        }
    }
}
