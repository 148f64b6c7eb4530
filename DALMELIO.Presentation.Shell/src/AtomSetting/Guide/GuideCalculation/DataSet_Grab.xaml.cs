/*
 * Code-behind for a user control; construction only loads its XAML.
 */
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Guide.GuideCalculation;
public partial class DataSet_Grab : UserControl
{
    public DataSet_Grab()
    {
        InitializeComponent();
    }
}
