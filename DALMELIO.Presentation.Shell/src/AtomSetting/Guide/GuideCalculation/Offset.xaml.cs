/*
 * Code-behind whose constructor only builds the control from XAML.
 */
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Guide.GuideCalculation;
public partial class Offset : UserControl
{
    public Offset()
    {
        InitializeComponent();
    }
}
