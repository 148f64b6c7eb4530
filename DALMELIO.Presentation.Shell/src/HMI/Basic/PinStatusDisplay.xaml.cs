/*
 * Code-behind for the pin status display control; it only loads the content defined in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.HMI.Basic
{
    /// <summary>
    /// PinStatusDisplay.xaml 的交互逻辑
    /// </summary>
    public partial class PinStatusDisplay : UserControl
    {
        public PinStatusDisplay()
        {
            InitializeComponent();
        }
    }
}
