/*
 * Code-behind for a user control that only loads its XAML; Core creates one per HMI window.
 */
using System.Windows;
using System.Windows.Controls;

namespace ELLEVEL.DevelopmentModules
{
    /// <summary>
    /// RuntimeWindowHost.xaml 的交互逻辑
    /// </summary>
    public partial class RuntimeWindowHost : UserControl
    {
        public RuntimeWindowHost()
        {
            InitializeComponent();
        }
    }
}
