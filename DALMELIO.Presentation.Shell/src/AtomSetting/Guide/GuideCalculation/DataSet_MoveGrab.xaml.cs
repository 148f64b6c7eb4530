/*
 * Code-behind whose only work is loading the control's XAML-defined content.
 */
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Guide.GuideCalculation;
public partial class DataSet_MoveGrab : UserControl
{
    public DataSet_MoveGrab()
    {
        InitializeComponent();
    }
}
