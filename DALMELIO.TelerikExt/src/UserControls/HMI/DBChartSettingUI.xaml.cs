/*
 * Code-behind that only loads the XAML of the chart settings view and adds no logic.
 */
using System.Windows.Controls;

namespace DALMELIO.TelerikExt.UserControls.HMI
{
    /// <summary>
    /// DBChartSettingUI.xaml 的交互逻辑
    /// </summary>
    public partial class DBChartSettingUI : UserControl
    {
        public DBChartSettingUI()
        {
            InitializeComponent();
        }
    }
}
