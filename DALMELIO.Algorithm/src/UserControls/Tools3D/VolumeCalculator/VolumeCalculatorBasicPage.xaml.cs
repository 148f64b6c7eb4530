/*
 * Code-behind for a volume calculator page that only builds its XAML-defined content in the
 * constructor.
 */
namespace DALMELIO.Algorithm.UserControls.Tools3D.VolumeCalculator
{
    /// <summary>
    /// VolumeCalculatorBasicPage.xaml 的互動邏輯
    /// </summary>
    public partial class VolumeCalculatorBasicPage : System.Windows.Controls.UserControl
    {
        public VolumeCalculatorBasicPage()
        {
            InitializeComponent();
        }
    }
}
