/*
 * Builds the read-only description lists for the glue wizard's calibration and vision-task page
 * from the capture plans stored in the shared GlueConfig. Initialize rebuilds both lists from
 * scratch. It feeds the guide plans and then the detection plans through Add, so guide captures
 * always receive the lower sequence numbers. Each planned capture becomes one numbered vision
 * entry, while calibration entries are kept to one per camera index.
 */
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels.GlueWizard
{
    public class CalibrationAndVisionTaskViewModel : GlueItemPageBaseViewModel
    {

        public CalibrationAndVisionTaskViewModel(GlueConfigViewModel config) : base(config)
        {

        }

        public IList<CameraAndVisionDescription> VisionDescriptions { get; private set; }
        public IList<CalibrationDescription> CalibrationDescriptions { get; private set; }
        /// <summary>
        /// Because the lists are recreated first, calling Initialize again discards the earlier
        /// entries and renumbers everything from 1 against the current GlueConfig.
        /// </summary>
        public override void Initialize()
        {
            VisionDescriptions = new List<CameraAndVisionDescription>();
            CalibrationDescriptions=new List<CalibrationDescription>();
            Add(GlueConfig.GuideCaptureInfos, TranslateHelper.Translate("GlueWizard.Guide"));
            Add(GlueConfig.DetectionCaptureInfos, TranslateHelper.Translate("GlueWizard.Detection"));
        }

        private void Add(IList<CaptureInfo> captureInfos, string typeName)
        {
            foreach (var info in captureInfos)
            {
                // This adds one entry per planned shot. For example, guide plans {camera 1 ×2,
                // camera 2 ×1} and detection plans {camera 1 ×1} give Capture1 camera1 Guide1,
                // Capture2 camera1 Guide2, Capture3 camera2 Guide1 and Capture4 camera1
                // Detection1.
                for (int i = 1; i <= info.CaptureTimes; i++)
                {
                    // Count + 1 is read before the entry is added, so both strings carry the same
                    // 1-based position of the new entry.
                    VisionDescriptions.Add(new CameraAndVisionDescription()
                    {
                        CameraDescription = TranslateHelper.Translate("GlueWizard.Capture") + (VisionDescriptions.Count + 1) + ":" + TranslateHelper.Translate("Atom.Snap.Camera") + info.CameraIndex + typeName + i,
                        VisionDescription = TranslateHelper.Translate("GlueWizard.VisionTask") + (VisionDescriptions.Count + 1),
                    });
                }
                // A camera gets only one calibration entry, however many times or for whichever
                // purpose it captures. In the example above, camera 1 becomes Calib1, camera 2
                // becomes Calib2, and the detection pass adds nothing.
                if (CalibrationDescriptions.FirstOrDefault(p => p.CameraIndex == info.CameraIndex) == null)
                {
                    CalibrationDescriptions.Add(new CalibrationDescription()
                    {
                        CameraIndex = info.CameraIndex,
                        Description = TranslateHelper.Translate("Atom.FeatureGrabbing.Calib") + (CalibrationDescriptions.Count + 1),
                    });
                }
            }

        }

    }

    public class CameraAndVisionDescription : ViewModel
    {
        private string _cameraDescription;
        public string CameraDescription
        {
            get { return _cameraDescription; }
            set
            {
                if (_cameraDescription != value)
                {
                    _cameraDescription = value;
                    this.RaisePropertyChanged("CameraDescription");
                }
            }
        }

        private string _visionDescription;
        public string VisionDescription
        {
            get { return _visionDescription; }
            set
            {
                if (_visionDescription != value)
                {
                    _visionDescription = value;
                    this.RaisePropertyChanged("VisionDescription");
                }
            }
        }
    }

    public class CalibrationDescription : ViewModel
    {
        public CalibrationDescription()
        {
            // CameraIndex starts at -1 until Add assigns the real camera index, which Add does for
            // every entry it creates.
            CameraIndex = -1;
        }
        private int _selectedIndex;
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                if (_selectedIndex != value)
                {
                    _selectedIndex = value;
                    this.RaisePropertyChanged("SelectedIndex");
                }
            }
        }

        public int CameraIndex { set; get; }
    }
}
