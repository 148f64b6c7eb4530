/*
 * Code-behind for the fixture step view that only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Connector.DLSetPin
{
    /// <summary>
    /// NavigateFixtureStep.xaml 的交互逻辑
    /// </summary>
    public partial class NavigateFixtureStep : UserControl
    {
        public NavigateFixtureStep()
        {
            InitializeComponent();
        }
    }
}
