/*
 * Code-behind that only loads this user control's XAML content.
 */
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Guide.GuideCalculation;
public partial class Limit : UserControl
{
    public Limit()
    {
        InitializeComponent();
    }
}
