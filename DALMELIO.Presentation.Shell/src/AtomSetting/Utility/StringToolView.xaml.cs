/*
 * Code-behind for the string-tool view, which only initializes its XAML-defined content.
 */
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Utility
{
    /// <summary>
    /// StringToolView.xaml 的交互逻辑
    /// </summary>
    public partial class StringToolView : UserControl
    {
        public StringToolView()
        {
            InitializeComponent();
        }
    }
}
