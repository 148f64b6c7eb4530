using System.Windows.Controls;

namespace DALMELIO.TelerikExt.UserControls.HMI
{
    /// <summary>
    /// Interaction logic for OverviewmapSettingUI.xaml
    /// </summary>
    public partial class OverviewmapSettingUI : UserControl
    {
        /// <summary>
        /// Empty settings view for the overview map.
        /// </summary>
        public OverviewmapSettingUI()
        {
            InitializeComponent(); 
        }
    }
}
