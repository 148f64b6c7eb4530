/*
 * Code-behind for the XAML control that hosts one runtime HMI window; it only loads its markup.
 */
using System.Windows.Controls;

namespace DALMELIO.DevelopmentModules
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
