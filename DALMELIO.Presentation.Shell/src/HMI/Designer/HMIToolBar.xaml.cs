/*
 * Code-behind for the designer toolbar, which loads its XAML and marks right-button releases on a
 * button as handled.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DALMELIO.Presentation.Shell.Common;

namespace DALMELIO.Presentation.Shell.UserControls.HMI.Designer {
    /// <summary>
    /// HMIToolBar.xaml 的交互逻辑
    /// </summary>
    public partial class HMIToolBar : UserControl {
        public HMIToolBar() {
            this.InitializeComponent();
        }

        private void GlobalButton_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e) {
            // Setting Handled on the preview event stops ordinary handlers further along the route
            // from acting on it.
            e.Handled = true;
        }
    }
}
