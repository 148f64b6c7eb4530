/*
 * Builds the capture-mode choice for the needle page: a dual camera module option, selected from
 * the start, and a single camera prism option that is shown but disabled.
 */
namespace DALMELIO.Presentation.ViewModels.GlueWizard
{
    public class CaptureModeViewModel : DeviceDescriptionItemBaseViewModel
    {
        #region Constructors

        public CaptureModeViewModel():base("GlueWizard.CaptureMode")
        {
            Add(new DeviceDescriptionInnerItem("GlueWizard.DualCameraModule")
            {
                IsSelected = true
            
            });

            // The order of the Add calls fixes each option's index.
            Add(new DeviceDescriptionInnerItem("GlueWizard.SingleCameraPrism"){
                IsEnabled = false
            });
        }

        #endregion
    }
}
