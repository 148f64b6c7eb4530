/*
 * Code-behind for a user control that only loads its markup and adds no logic of its own.
 */
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.Common.Wizard
{
    /// <summary>
    /// NavigateBar.xaml 的交互逻辑
    /// </summary>
    public partial class NavigateBar : UserControl
    {
        public NavigateBar()
        {
            InitializeComponent();
        }
    }
}
