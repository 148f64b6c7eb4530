/*
 * Collects, per camera, how often the guide image and the detection image are captured, and turns
 * those choices into the CaptureInfo lists of the shared GlueConfig. Initialize creates one row
 * per configured camera, and each row's selection holds a text from one of two translated option
 * lists. Update maps each selected text back to its position in those lists and rewrites
 * GlueConfig.GuideCaptureInfos and DetectionCaptureInfos. The calibration and vision-task page
 * later expands those lists into numbered entries, so the order of the option texts is part of the
 * contract with Update.
 */
using System.Collections.Generic;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels.GlueWizard
{
    public class CaptureInstructionViewModel : GlueItemPageBaseViewModel
    {
        private IList<string> _captureInfoList;
        private IList<string> _detectionInfoList;
        private bool _imageDetectionVisible = true;
        public CaptureInstructionViewModel(GlueConfigViewModel config) : base(config)
        {
            // Position carries the meaning for Update: index 0 and index 1 become 1 and 2 guide
            // captures, and index 2 adds no guide capture.
            _captureInfoList = new List<string>()
            {
                TranslateHelper.Translate("GlueWizard.CaptureOnce"),
                TranslateHelper.Translate("GlueWizard.CaptureTwice"),
                TranslateHelper.Translate("GlueWizard.DoNotCapture")
            };
            // Position carries the meaning for Update: index 0 adds nothing, indices 1 and 2 are
            // the capture count, and index 3 reuses the guide image and is recorded as one
            // capture.
            _detectionInfoList = new List<string>()
            {
                TranslateHelper.Translate("GlueWizard.DoNotCapture"),
                TranslateHelper.Translate("GlueWizard.CaptureOnceAnother"),
                TranslateHelper.Translate("GlueWizard.CaptureTwiceAnother"),
                TranslateHelper.Translate("GlueWizard.UseSameImageAsGuide")
            };
        }

        public List<CaptureInstructionItem> Items { get; private set; }

        public bool ImageDetectionVisible
        {
            get { return _imageDetectionVisible; }
            set
            {
                if (_imageDetectionVisible != value)
                {
                    _imageDetectionVisible = value;
                    this.RaisePropertyChanged("ImageDetectionVisible");
                }
            }
        }

        public IList<string> CaptureInfoList
        {
            get { return _captureInfoList; }
        }
        public IList<string> DetectionInfoList
        {
            get { return _detectionInfoList; }
        }
        public override void Initialize()
        {
            // Detection rows are shown only when the config marks detection as valid, yet Update
            // still reads every row's detection choice regardless of this flag.
            ImageDetectionVisible = GlueConfig.DetectionValid;
            Items = new List<CaptureInstructionItem>();
            // Row i stands for camera i + 1, and Update relies on this position to derive
            // CameraIndex.
            for (int i = 0; i < GlueConfig.DeviceDescriptionConfig.CameraCount; i++)
            {
                Items.Add(new CaptureInstructionItem()
                {
                    CameraInfo = TranslateHelper.Translate("Atom.Snap.Camera") + (i + 1),
                });
            }

            // Items has a private setter that raises no notification, so the view is told here
            // that the list was replaced.
            this.RaisePropertyChanged("Items");
        }

        public override void Update()
        {
            // Both lists are replaced rather than appended to, so running Update again reflects
            // only the current selections.
            GlueConfig.GuideCaptureInfos = new List<CaptureInfo>();
            GlueConfig.DetectionCaptureInfos = new List<CaptureInfo>();
            for (int i = 0; i < Items.Count; i++)
            {
                CaptureInstructionItem  item = Items[i];
                // A row with no choice contributes nothing to either list.
                if (!string.IsNullOrEmpty(item.SelectedCaptureInfo))
                {
                    // The selection is matched by text against the same translated list it was
                    // picked from. For example, camera 2 picking CaptureTwice gives index 1 and
                    // adds CameraIndex 2, CaptureTimes 2.
                    int guideInfoIndex = _captureInfoList.IndexOf(item.SelectedCaptureInfo);
                    if (guideInfoIndex < 2)
                    {
                        GlueConfig.GuideCaptureInfos.Add(new CaptureInfo()
                        {
                            CameraIndex = i + 1,
                            CaptureTimes = guideInfoIndex + 1
                        });
                    }
                }

                if (!string.IsNullOrEmpty(item.SelectedDetectionInfo))
                {
                    int detectionInfoIndex = _detectionInfoList.IndexOf(item.SelectedDetectionInfo);
                    // For these two options the list position equals the number of captures; for
                    // example, CaptureTwiceAnother at index 2 gives CaptureTimes 2.
                    if (detectionInfoIndex == 1 || detectionInfoIndex == 2)
                    {
                        GlueConfig.DetectionCaptureInfos.Add(new CaptureInfo()
                        {
                            CameraIndex = i + 1,
                            CaptureTimes = detectionInfoIndex
                        });
                    }
                    else if (detectionInfoIndex == 3)
                    {
                        GlueConfig.DetectionCaptureInfos.Add(new CaptureInfo()
                        {
                            CameraIndex = i + 1,
                            CaptureTimes = 1//和定位遮罩 使用相同图像
                        });
                    }
                }
            }

        }

    }

    public class CaptureInstructionItem : ViewModel
    {
        private string _selectedCaptureInfo;
        private string _selectedDetectionInfo;
        private string _cameraInfo;
        public string CameraInfo
        {
            get { return _cameraInfo; }
            set
            {
                if (_cameraInfo != value)
                {
                    _cameraInfo = value;
                    this.RaisePropertyChanged("CameraInfo");
                }
            }
        }

        public string SelectedCaptureInfo
        {
            get { return _selectedCaptureInfo; }
            set
            {
                if (_selectedCaptureInfo != value)
                {
                    _selectedCaptureInfo = value;
                    this.RaisePropertyChanged("SelectedCaptureInfo");
                }
            }
        }
        public string SelectedDetectionInfo
        {
            get { return _selectedDetectionInfo; }
            set
            {
                if (_selectedDetectionInfo != value)
                {
                    _selectedDetectionInfo = value;
                    this.RaisePropertyChanged("SelectedDetectionInfo");
                }
            }
        }
    }
}
