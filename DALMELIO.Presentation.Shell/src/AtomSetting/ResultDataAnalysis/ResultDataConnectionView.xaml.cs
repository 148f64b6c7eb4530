/*
 * Code-behind for a WPF user control with no logic beyond loading its XAML layout in the
 * constructor.
 */
using System.Windows.Controls;
namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.ResultDataAnalysis
{
    /// <summary>
    /// ResultDataConnectionView.xaml 的交互逻辑
    /// </summary>
    public partial class ResultDataConnectionView : UserControl
    {
        public ResultDataConnectionView()
        {
            InitializeComponent();
        }
    }
}
