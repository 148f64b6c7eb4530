/*
 * Code-behind that only loads this user control's XAML-defined content.
 */
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Flow;
public partial class BranchEnd : UserControl
{
    public BranchEnd()
    {
        InitializeComponent();
    }
}
