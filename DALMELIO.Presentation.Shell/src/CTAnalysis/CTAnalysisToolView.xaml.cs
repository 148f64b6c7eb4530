/*
 * Code-behind for the CT analysis tool view; it does nothing beyond loading the control's XAML in
 * the constructor.
 */
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.CTAnalysis
{
    /// <summary>
    /// Interaction logic for CTAnalysisToolView.xaml
    /// </summary>
    public partial class CTAnalysisToolView : UserControl
    {
        public CTAnalysisToolView()
        {
            InitializeComponent();
        }
    }
}
