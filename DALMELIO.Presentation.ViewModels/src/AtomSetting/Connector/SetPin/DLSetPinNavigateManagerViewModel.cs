/*
 * Drives a five-step wizard for the DLSetPin atom: input image, calibration, PM align, row
 * configuration and pin configuration. Every step view model is built on the same atom, and the
 * manager keeps the atom's setting so it can write step results into it. Moving forward first runs
 * the work of the page being left: leaving calibration calibrates the input image, and leaving PM
 * align runs the match, renders the preview image and gives the row and pin steps a shared
 * transform. Moving back to the input page, or forward to the pin page, resets that page's zoom to
 * fill.
 */
using System.Drawing;
using System.Windows.Media.Imaging;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Presentation.ViewModels.Common.Wizard;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector.SetPin;
using DALMELIO.Windows.Infrastructure.WPFContainers;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Connector.SetPin
{
    public class DLSetPinNavigateManagerViewModel : NavigateBarViewModel<NavigateItemViewModel>
    {
        private AtomDLSetPin _atom;
        private AtomDLSetPinSetting _setting;

        private NavigateInputImageStepViewModel _inputImageStepVM;
        private NavigateCalibrationStepViewModel _calibrationStepVM;
        private NavigatePMAlignStepViewModel _PMAlignStepVM;
        private NavigateConfigRowStepViewModel _configRowStepVM;
        private NavigateConfigPinStepViewModel _configPinStepVM;
        private WriteableBitmap _imageSource;

        /// <summary>
        /// InitializeItems runs after _atom and _setting are assigned, because every step
        /// constructor needs the atom.
        /// </summary>
        public DLSetPinNavigateManagerViewModel(AtomDLSetPin atom)
            : base("DLSetPin")
        {
            _atom = atom;
            _setting = atom.Setting as AtomDLSetPinSetting;

            InitializeItems();
        }

        public AtomDLSetPin Atom => _atom;
        public WriteableBitmap ImageSource
        {
            get
            {
                return _imageSource;
            }
            set
            {
                _imageSource = value;
                RaisePropertyChanged(nameof(ImageSource));
            }
        }
        /// <summary>
        /// The order of the Add calls fixes the CurrentIndex values tested in the navigation
        /// handlers: the input step comes first, then calibration, PM align, rows and pins. The
        /// wizard opens on the input image step.
        /// </summary>
        protected override void InitializeItems()
        {
            _inputImageStepVM = new NavigateInputImageStepViewModel(_atom);
            _calibrationStepVM = new NavigateCalibrationStepViewModel(_atom);
            _PMAlignStepVM = new NavigatePMAlignStepViewModel(_atom);
            _configRowStepVM = new NavigateConfigRowStepViewModel(_atom);
            _configPinStepVM = new NavigateConfigPinStepViewModel(_atom);

            Add(_inputImageStepVM);
            Add(_calibrationStepVM);
            Add(_PMAlignStepVM);
            Add(_configRowStepVM);
            Add(_configPinStepVM);

            OnGoCurrent(_inputImageStepVM);
        }

        protected override void OnPreviousCommandExecuted(object obj)
        {
            // Going back from the calibration page returns to the input image page, so that page's
            // image view is set to fill before the base moves.
            if (CurrentIndex == 1)
            {
                _inputImageStepVM.RecordsVM.ZoomMode = ZoomMode.Fill;
            }
            base.OnPreviousCommandExecuted(obj);
        }

        protected override void OnNextCommandExecuted(object obj)
        {
            if (CurrentIndex == 1)
            {
                // Leaving the calibration page calibrates the setting's input image. A failure
                // only shows the returned message key; navigation still continues.
                if (!_atom.CalibrationExecutor.Calibrate(_setting.GetInputImage(), out var msgKey))
                {
                    ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox("Error", msgKey);
                }

                // After calibration, the PM align step refreshes its space names and its executor
                // receives the calibrated image.
                _PMAlignStepVM.RefreshSpaceNames();
                _atom.PMAlignExecutor.UpdateInputImage(_atom.CalibrationExecutor.CalibratedImage);
            }
            else if (CurrentIndex == 2)
            {
                // When PM align is off, the stored space name must be non-empty and offered by the
                // calibrated image. Otherwise an error is shown, but navigation still proceeds.
                if (!_setting.NeedPMAlign)
                {
                    var availableInputSpaceNames = _atom.DLSetPinService.GetAvailableInputSpaceNames(_atom.CalibrationExecutor.CalibratedImage);
                    if (string.IsNullOrEmpty(_setting.PMAlignSpaceName) || !availableInputSpaceNames.Contains(_setting.PMAlignSpaceName))
                    {
                        ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox("Error", "Atom.DLSetPin.PMAlignSpaceNameEmpty");
                    }
                }

                // Without a calibrated image, the preview is cleared and no match or transform is
                // computed.
                if (_atom.CalibrationExecutor.CalibratedImage != null)
                {
                    _atom.PMAlignExecutor.Match(_atom.CalibrationExecutor.CalibratedImage);
                    // After the match, the setting stores the executor's output space, and the
                    // search region is set to the "Pixel" space.
                    _setting.PMAlignSpaceName = _atom.PMAlignExecutor.OutputSpaceName;
                    _setting.DLSearchROIInPixelSpace.SpaceName = "Pixel";

                    var img = _atom.DLSetPinService.ConvertToBmp(_atom.CalibrationExecutor.CalibratedImage);
                    if (img != null && img.Control != null)
                    {
                        var bmp = img.Control as Bitmap;
                        // At 96 DPI, one WPF device-independent unit equals one pixel, so the
                        // preview shows at the bitmap's pixel size.
                        bmp.SetResolution(96.0f, 96.0f);
                        // The current bitmap goes into a container that the image service fills
                        // from bmp. ImageSource is then read back from the container, which raises
                        // a change notification.
                        ImageSourceContainer imageSource = new ImageSourceContainer(_imageSource);
                        ServiceManager.Instance.GetService<IImageService>().FillWriteableBitmap(imageSource, bmp);
                        ImageSource = imageSource.Control as WriteableBitmap;

                        if (_atom.CalibrationExecutor.CalibratedImage != null)
                        {
                            // The row and pin steps receive the same transform, from the PM align
                            // output space to pixel space, and the pin step then reloads its
                            // records.
                            _configPinStepVM.PinRowCollectionVM.Mat = _configRowStepVM.PinRowCollectionVM.Mat = _atom.DLSetPinService.GetTransform(_atom.CalibrationExecutor.CalibratedImage, _atom.PMAlignExecutor.OutputSpaceName, _atom.DLSetPinService.PixelSpaceName);
                            _configPinStepVM.UpdateRecord();
                        }
                    }
                }
                else
                {
                    ImageSource = null;
                }
            }
            else if (CurrentIndex == 3)
            {
                // Leaving the row page opens the pin page, so the pin page's image view is set to
                // fill.
                _configPinStepVM.RecordsVM.ZoomMode = ZoomMode.Fill;
            }
            // The base navigation runs last, so the next page sees the updated setting and image.
            base.OnNextCommandExecuted(obj);
        }

        protected override void OnClean()
        {
            // Every step is cleaned and every reference is dropped before the base cleanup; the
            // manager cannot be used afterwards.
            _inputImageStepVM.Clean();
            _calibrationStepVM.Clean();
            _PMAlignStepVM.Clean();
            _configRowStepVM.Clean();
            _configPinStepVM.Clean();

            _atom = null;
            _setting = null;
            _imageSource = null;
            base.OnClean();
        }
    }
}
