/*
 * Code-behind for the title-bar user-state control; it only loads its XAML.
 */
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.Common.AccountAuthority
{
    /// <summary>
    /// UserStateWindowTitleBarControl.xaml 的交互逻辑
    /// </summary>
    public partial class UserStateWindowTitleBarControl : UserControl
    {
        public UserStateWindowTitleBarControl()
        {
            InitializeComponent();
        }
    }

}
