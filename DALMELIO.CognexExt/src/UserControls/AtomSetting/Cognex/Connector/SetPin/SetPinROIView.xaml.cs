/*
 * Context-menu handlers for the ROI zoom view: Fit fills the view, and Origin Size resets zoom and
 * pan.
 */
using System.Windows;

namespace DALMELIO.CognexExt.UserControls.AtomSetting.Cognex.Connector.SetPin
{
    public partial class SetPinROIView
    {
        public SetPinROIView()
        {
            InitializeComponent();
        }
        private void menuFit_Click(object sender, RoutedEventArgs e)
        {
            zoomControl.ZoomToFill();
        }
        private void menuOriginSize_Click(object sender, RoutedEventArgs e)
        {
            // Zoom 1.0 with zero translation shows the content at its own size, anchored at the
            // origin.
            zoomControl.Zoom = 1.0;
            zoomControl.TranslateX = 0.0;
            zoomControl.TranslateY = 0.0;
        }
    }
}
