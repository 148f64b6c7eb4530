/*
 * Code-behind for the checkerboard calibration navigation step; it only builds its XAML-defined
 * content.
 */
using System.Windows.Controls;

namespace DALMELIO.CognexExt.UserControls.AtomSetting.Cognex.Guide.Calibration
{
    /// <summary>
    ///  Interaction logic for NavigateCheckerboardStep.xaml
    /// </summary>
    public partial class NavigateCheckerboardStep : UserControl
    {
        public NavigateCheckerboardStep()
        {
            InitializeComponent();
        }
    }
}
