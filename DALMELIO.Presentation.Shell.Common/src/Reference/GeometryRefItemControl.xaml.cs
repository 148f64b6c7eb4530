/*
 * Code-behind that only loads the XAML content of a reference item control and adds no logic of
 * its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.Common.Reference
{
    /// <summary>
    /// GeometryRefItemControl.xaml 的交互逻辑
    /// </summary>
    public partial class GeometryRefItemControl : UserControl
    {

        public GeometryRefItemControl()
        {
            InitializeComponent();
        }
    }
}
