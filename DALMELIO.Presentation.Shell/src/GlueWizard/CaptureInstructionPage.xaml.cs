/*
 * Glue-wizard page that only loads its markup and takes its minimum height from
 * GlueContentControlBase.
 */
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.GlueWizard
{
    /// <summary>
    /// Interaction logic for CaptureInstructionPage.xaml
    /// </summary>
    public partial class CaptureInstructionPage : GlueContentControlBase
    {
        public CaptureInstructionPage()
        {
            InitializeComponent();
        }
    }
}
