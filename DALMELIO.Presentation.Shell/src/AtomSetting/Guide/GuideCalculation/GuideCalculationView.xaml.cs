using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Guide.GuideCalculation;
/// <summary>
/// The guide calculation wizard: its steps and the current step's page.
/// </summary>
public partial class GuideCalculationView : UserControl
{
    public GuideCalculationView()
    {
        InitializeComponent();
    }
}
