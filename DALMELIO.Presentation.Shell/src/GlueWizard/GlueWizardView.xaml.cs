using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.GlueWizard
{
    /// <summary>
    /// The glue wizard: its steps and the current step's page.
    /// </summary>
    public partial class GlueWizardView : UserControl
    {
        public GlueWizardView()
        {
            InitializeComponent();
        }
    }
}
