/*
 * Code-behind whose constructor only loads this control's XAML content.
 */
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Guide.GuideCalculation;
public partial class DataSet_Assemble : UserControl
{
    public DataSet_Assemble()
    {
        InitializeComponent();
    }
}
