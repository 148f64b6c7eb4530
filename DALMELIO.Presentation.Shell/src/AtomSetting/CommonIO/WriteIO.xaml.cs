/*
 * Code-behind for a user control that only loads its XAML layout and adds no behaviour.
 */
using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.CommonIO
{
    /// <summary>
    /// WriteIO.xaml 的交互逻辑
    /// </summary>
    public partial class WriteIO : UserControl
    {
        public WriteIO()
        {
            InitializeComponent();
        }
    }
}
