/*
 * Code-behind whose constructor only builds the control from its markup.
 */
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Flow;
public partial class Queue : UserControl
{
    public Queue()
    {
        InitializeComponent();
    }
}
