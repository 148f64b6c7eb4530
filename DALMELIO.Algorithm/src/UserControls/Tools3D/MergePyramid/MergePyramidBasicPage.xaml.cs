/*
 * Code-behind for a merge pyramid page that only builds its XAML-defined content in the
 * constructor.
 */
namespace DALMELIO.Algorithm.UserControls.Tools3D.MergePyramid
{
    /// <summary>
    /// MergePyramidBasicPage.xaml 的互動邏輯
    /// </summary>
    public partial class MergePyramidBasicPage : System.Windows.Controls.UserControl
    {
        public MergePyramidBasicPage()
        {
            InitializeComponent();
        }
    }
}
