/*
 * Code-behind that just initializes the control from its XAML markup.
 */
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Guide.GuideCalculation;
public partial class DataSet_Correct : UserControl
{
    public DataSet_Correct()
    {
        InitializeComponent();
    }
}
