/*
 * Code-behind for a window whose content comes wholly from its XAML; it only loads that markup.
 */
using DALMELIO.Presentation.Controls.Primitives;

namespace DALMELIO.Presentation.Shell.UserControls.HMI.Tables.CommonReport
{
    /// <summary>
    /// CommonReportGridEditWindow.xaml 的互動邏輯
    /// </summary>
    public partial class CommonReportGridEditWindow : UiServiceAwareWindow
    {
        public CommonReportGridEditWindow()
        {
            InitializeComponent();
        }
    }
}
