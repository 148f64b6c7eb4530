/*
 * Builds the needle-camera display entries for the glue wizard's calibration-and-needle page.
 * Initialize reads the capture mode, the detection and guide capture counts and the camera count
 * from the shared glue config. It numbers each needle entry's capture and camera after those, and
 * joins the numbers with translated labels. NeedleDescription adds a selected index and a
 * calibration label, both of which raise change notifications.
 */
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels.GlueWizard
{
    public class CalibrationAndNeedleTaskViewModel : GlueItemPageBaseViewModel
    {

        public CalibrationAndNeedleTaskViewModel(GlueConfigViewModel config) : base(config)
        {

        }

        public IList<NeedleDescription> NeedleDescriptions { get; private set; }

        public override void Initialize()
        {
            // Each call builds a new list, so calling Initialize again does not add entries to the
            // old one.
            NeedleDescriptions = new List<NeedleDescription>();
            // CalibCameraIndexTwo adds two needle entries; every other mode adds one.
            int index = this.GlueConfig.NeedleConfig.CaptureMode == CaptureMode.CalibCameraIndexTwo ? 2 : 1;
            for (int i = 0; i < index; i++)
            {
                //针对另外两个工位识别 结果是 捕获5 定位7 校准8
                int captureIndex = this.GlueConfig.DetectionCaptureInfos.Sum(p => p.CaptureTimes) + this.GlueConfig.GuideCaptureInfos.Sum(p => p.CaptureTimes) + 1 + i;
                // Needle cameras are numbered after the configured cameras, e.g. 6 cameras make
                // the first needle camera 7.
                int visionIndex = this.GlueConfig.DeviceDescriptionConfig.CameraCount + 1 + i;
                // The vision label uses the capture number, while the calibration label uses the
                // camera number.
                NeedleDescriptions.Add(new NeedleDescription()
                {
                    CameraDescription = TranslateHelper.Translate("GlueWizard.Capture") + captureIndex + ":" + TranslateHelper.Translate("Atom.Snap.Camera") + visionIndex + TranslateHelper.Translate("GlueWizard.Needle"),
                    VisionDescription = TranslateHelper.Translate("GlueWizard.VisionTask") + captureIndex,
                    CalibrationDescription = TranslateHelper.Translate("Atom.FeatureGrabbing.Calib") + visionIndex
                });
            }

        }

    }

    public class NeedleDescription : CameraAndVisionDescription
    {
        private int _selectedIndex;
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                // Assigning the current value again raises no notification.
                if (_selectedIndex != value)
                {
                    _selectedIndex = value;
                    this.RaisePropertyChanged("SelectedIndex");
                }
            }
        }
        private string _calibrationDescription;
        public string CalibrationDescription
        {
            get { return _calibrationDescription; }
            set
            {
                if (_calibrationDescription != value)
                {
                    _calibrationDescription = value;
                    this.RaisePropertyChanged("CalibrationDescription");
                }
            }
        }
        
    }
}
