/*
 * Code-behind for a height calculator settings page that only builds its XAML-defined content in
 * the constructor.
 */
namespace DALMELIO.Algorithm.UserControls.Tools3D.HeightCalculator
{
    /// <summary>
    /// AtomHeightCalculatorSettingPage.xaml 的互動邏輯
    /// </summary>
    public partial class AtomHeightCalculatorSettingPage : System.Windows.Controls.UserControl
    {
        public AtomHeightCalculatorSettingPage()
        {
            InitializeComponent();
        }
    }
}
