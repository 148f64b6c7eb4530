/*
 * Code-behind for a user control that only loads its XAML layout and adds no behaviour.
 */
using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.CommonIO
{
    /// <summary>
    /// PLCWrite.xaml 的交互逻辑
    /// </summary>
    public partial class PLCWrite : UserControl
    {
        public PLCWrite()
        {
            InitializeComponent();
        }
    }
}
