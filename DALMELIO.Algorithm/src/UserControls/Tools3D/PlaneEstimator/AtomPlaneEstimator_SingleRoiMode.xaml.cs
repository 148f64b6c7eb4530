/*
 * Code-behind for a plane estimator single-ROI page that only builds its XAML-defined content in
 * the constructor.
 */
namespace DALMELIO.Algorithm.UserControls.Tools3D.PlaneEstimator
{
    /// <summary>
    /// AtomPlaneEstimator_SingleRoiMode.xaml 的互動邏輯
    /// </summary>
    public partial class AtomPlaneEstimator_SingleRoiMode : System.Windows.Controls.UserControl
    {
        public AtomPlaneEstimator_SingleRoiMode()
        {
            InitializeComponent();
        }
    }
}
