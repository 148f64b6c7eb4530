/*
 * Code-behind for a XAML-defined ROI control based on VPROIBase. Its constructor builds the
 * control from markup through InitializeComponent, and it declares handlers for a translate
 * thumb's drag and left-button press.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ROIs
{
    /// <summary>
    /// CaliperLineSegmentROIControl.xaml 的交互逻辑
    /// </summary>
    public partial class CaliperLineSegmentROIControl : VPROIBase
    {
        public CaliperLineSegmentROIControl()
        {
            InitializeComponent();
        }

        private void TranslateThumb_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
        }

        private void TranslateThumb_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
