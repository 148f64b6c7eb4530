/*
 * Code-behind for the extract-region parameter control, which only loads its XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DALMELIO.Algorithm.UserControls.Color
{
    /// <summary>
    /// ExtractRegionParameter.xaml 的互動邏輯
    /// </summary>
    public partial class ExtractRegionParameter : UserControl
    {
        public ExtractRegionParameter()
        {
            InitializeComponent();
        }
    }
}
