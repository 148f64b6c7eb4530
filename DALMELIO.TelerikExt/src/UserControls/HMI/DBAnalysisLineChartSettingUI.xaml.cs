/*
 * Code-behind that only loads the XAML of the analysis line chart settings view and adds no logic
 * of its own.
 */
using System.Windows.Controls;

namespace DALMELIO.TelerikExt.UserControls.HMI
{
    /// <summary>
    /// DBAnalysisLineChartSettingUI.xaml 的交互逻辑
    /// </summary>
    public partial class DBAnalysisLineChartSettingUI : UserControl
    {
        public DBAnalysisLineChartSettingUI()
        {
            InitializeComponent();
        }
    }
}
