using System.Windows.Controls;

namespace DALMELIO.TelerikExt.UserControls.HMI
{
    /// <summary>
    /// Interaction logic for OverviewmapSettingUI.xaml
    /// </summary>
    public partial class OverviewmapSettingUI : UserControl
    {
        /// <summary>
        /// Settings view for the overview map; it is built from its markup only.
        /// </summary>
        public OverviewmapSettingUI()
        {
            InitializeComponent(); 
        }
    }
}
