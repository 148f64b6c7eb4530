using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.PopupViews
{
    public partial class StatisticTableSettingView : UserControl
    {
        public StatisticTableSettingView()
        {
            InitializeComponent();
        }
    }
}
