/*
 * Code-behind for a guide-analysis control with no logic beyond loading its markup.
 */
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.GuideManager
{
    /// <summary>
    /// Interaction logic for GuideAnalysisControl.xaml
    /// </summary>
    public partial class GuideAnalysisControl : UserControl
    {
        public GuideAnalysisControl()
        {
            InitializeComponent();
        }
    }
}
