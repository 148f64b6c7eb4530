/*
 * Backs an editor for one MPA image-adjustment data object. It picks a camera and pushes exposure,
 * gain, gamma and brightness to both the data and the live camera. It also builds the
 * light-controller settings, adds or clears ROIs on the image view settings, and captures, loads
 * or saves images. Nearly every change goes through SetData, which refreshes the matching part of
 * the shared MPADataControl and then raises UpdateData with the change type. In editing mode a
 * clone is edited and copied back into the original only by SavePattern; DeviceModified and
 * NeedCaptureImage record when a fresh capture is needed. OnClean stops grabbing and detaches the
 * device, ROI-collection and camera event handlers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Log;
using DALMELIO.Core.Serialization;
using DALMELIO.Core.Threads;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.MPA;
using DALMELIO.Models.Base.Specific.Recipe;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Presentation.ViewModels.Record;
using DALMELIO.Services.Zalnovio.Device.Camera;
using DALMELIO.Services.Zalnovio.MPA;
using DALMELIO.Windows.Infrastructure.Behaviors;

namespace DALMELIO.Presentation.ViewModels.MPA
{
    public class MPAAdjustImageDataViewModel : ViewModel
    {
        /// <summary>
        /// Raised at the end of every SetData call that completes without an exception, carrying
        /// the change type plus the optional name and value passed to SetData.
        /// </summary>
        public event EventHandler<UpdateDataInfo> UpdateData;

        /// <summary>
        /// Raised with a null sender and null arguments on every assignment of NeedCaptureImage,
        /// even when the value does not change.
        /// </summary>
        public event EventHandler CanEidtChanged;

        private MPAImageViewSetting _imageViewSetting;

        /// <summary>
        /// The object being edited: the instance passed in when running mode is on, otherwise its
        /// clone, so edits stay off the original until SavePattern copies them back.
        /// </summary>
        private IMPAAdjustImageData _data;

        /// <summary>
        /// Same object as _data, cast to the concrete type that exposes camera settings, labels and
        /// the recipe link; set to null in OnClean.
        /// </summary>
        private MPAAdjustImageData _adjustImageData;

        private IDeviceService _deviceService;

        private IImageService _imageService;

        private ICamera _selectedCamera;

        private IRecipeService _recipeService;

        /// <summary>
        /// Timeout handed to each single-frame Snap call on the selected camera.
        /// </summary>
        private const int SnapTimeout = 5000;

        /// <summary>
        /// Display entries (camera name, exposure, light, gray, definition, similarity lists) owned
        /// by the edited data; SetData rewrites them in place.
        /// </summary>
        private MPADataControl _dataControl;

        private IWindowPopupService _windowPopupService;

        private ObservableCollection<MPALightSettingsViewModel> _lightSettingList;
        public ObservableCollection<MPALightSettingsViewModel> LightSettingList
        {
            get => _lightSettingList;
            set
            {
                if (_lightSettingList != value)
                {
                    _lightSettingList = value;
                    RaisePropertyChanged("LightSettingList");
                }
            }
        }

        private ILoggerService _logService;
        /// <summary>
        /// Set first thing in OnClean and checked by OnSnapCommand and the video loop, so a frame
        /// that arrives during cleanup is not written into the record view.
        /// </summary>
        private bool _isCleaned;
        /// <summary>
        /// Decimal places shown by the numeric boxes and used to round values read back from a
        /// camera, e.g. 12.3456 becomes 12.35.
        /// </summary>
        private const int Digits = 2;

        public MPAAdjustImageDataViewModel(IMPAAdjustImageData data, bool isRunningMode)
        {
            _isRunningMode = isRunningMode;
            _defaultData = data;
            // Only running mode edits the caller's object directly; the editing path works on
            // Clone() so the original stays as it was until SavePattern.
            _data = isRunningMode ? data : data.Clone();
            _imageService = ServiceManager.Instance.GetService<IImageService>();
            _deviceService = ServiceManager.Instance.GetService<IDeviceService>();
            _recipeService = ServiceManager.Instance.GetService<IRecipeService>();
            _logService = ServiceManager.Instance.GetService<ILoggerService>();
            // Subscribed before the camera list is built; OnClean removes this handler.
            _deviceService.DevicesChanged += DeviceService_DevicesChanged;

            // The constructor requires data to be an MPAAdjustImageData: the as-cast yields null
            // for any other type and the next line would throw.
            MPAAdjustImageData mpaAdjustImageData = _data as MPAAdjustImageData;
            _dataControl = mpaAdjustImageData.DataControl;
            _adjustImageData = mpaAdjustImageData;
            _imageViewSetting = mpaAdjustImageData.ImageViewSettings;
            _windowPopupService = ServiceManager.Instance.GetService<IWindowPopupService>();
            AddLocationROICommand = new ButtonCommand("AddLocationROICommand", OnAddLocationROICommand);
            AddSimilarityROICommand = new ButtonCommand("AddSimilarityROICommand", OnAddSimilarityROICommand);
            AddGrayScaleROICommand = new ButtonCommand("AddGrayScaleROICommand", OnAddGrayScaleROICommand);
            AddSharpnessROICommand = new ButtonCommand("AddSharpnessROICommand", OnAddSharpnessROICommand);
            ClearROICommand = new ButtonCommand("ClearROICommand", OnClearROICommand);

            // The record view model receives the video, snap and save callbacks defined below, and
            // the inverse of the running-mode flag.
            MPARecordVM = new MPARecordViewModel(mpaAdjustImageData.ImageViewSettings, !isRunningMode,
             OnVideoCommand, OnSnapCommand, OnSaveCommand);
            // Adding or removing ROIs on the settings now reaches MpaSetting_CollectionChanged,
            // which marks image settings modified and refreshes the data control.
            _imageViewSetting.CollectionChanged += MpaSetting_CollectionChanged;

            OpenDeviceCommand = new ButtonCommand("OpenDeviceCommand", OnOpenDeviceCommand);
            OpenRecipeCommand = new ButtonCommand("OpenRecipeCommand", OnOpenRecipeCommand);
            SetToRecipeCommand = new ButtonCommand("SetToRecipeCommand", OnSetToRecipeCommand);
            CheckedChannelCommand = new Command("CheckedChannel", OnCheckedChannelCommand);
            UnCheckedChannelCommand = new Command("UnCheckedChannel", OnUnCheckedChannelCommand);
            OpenImageCommand = new ButtonCommand("OpenImage", OnOpenImageCommand);
            SavePatternCommand = new ButtonCommand("SavePattern", OnSavePatternCommand);

            // Stays -1 (no selection) when there are no cameras, no stored camera id, or the
            // stored id matches no present camera.
            int initSelectCamera = -1;
            var cameras = GetDeviceVM();

            if (cameras.Count > 0 && !string.IsNullOrEmpty(mpaAdjustImageData.CameraSettings.Id))
            {
                // The loop does not break, so if several entries share the stored id the last one
                // decides the index and camera.
                foreach (var item in cameras)
                {
                    if (item.Value == mpaAdjustImageData.CameraSettings.Id)
                    {
                        initSelectCamera = cameras.IndexOf(item);
                        // The initial camera is assigned directly without RegisterCameraEvent;
                        // ImageArrived is attached only through CamerasVM_SelectItemChanged.
                        _selectedCamera = _deviceService[item.Value] as ICamera;
                    }
                }
            }
            CamerasVM = new ElementChoiceHeaderViewModel("Atom.SetCameraParameter.Camera", initSelectCamera, cameras);
            // Subscribed after construction, so the initial index passed above does not run the
            // camera-switch handler.
            CamerasVM.SelectItemChanged += CamerasVM_SelectItemChanged;
            // Each edit writes the data, refreshes the data-control entry via SetData, and only
            // with a selected camera sends the value to the device and sets DeviceModified, which
            // also sets NeedCaptureImage.
            ExposureVM = new NumbericInputTextBoxHeaderViewModel<double>("Camera.Exposure",
                p =>
                {
                    mpaAdjustImageData.CameraSettings.Exposure = p;
                    SetData(MPAUpdateDataType.Exposure);
                    if (_selectedCamera != null)
                    {
                        _selectedCamera.Visitor.SetParamValue(DeviceParameterEnum.Exposure, p);
                        DeviceModified = true;
                    }
                },
                () => mpaAdjustImageData.CameraSettings.Exposure)
            {
                // Steps of 1 within 0 to 99999999, shown with Digits decimals; the same limits are
                // used for gain, gamma and intensity.
                Increasement = 1,
                NumberOfDigits = Digits,
                MinValue = 0,
                MaxValue = 99999999,
            };
            // Same pattern as exposure, applied to the camera's gain parameter.
            GainVM = new NumbericInputTextBoxHeaderViewModel<double>("Camera.Gain",
                p =>
                {
                    mpaAdjustImageData.CameraSettings.Gain = p;
                    SetData(MPAUpdateDataType.Gain);
                    if (_selectedCamera != null)
                    {
                        _selectedCamera.Visitor.SetParamValue(DeviceParameterEnum.Gain, p);
                        DeviceModified = true;
                    }
                },
                () => mpaAdjustImageData.CameraSettings.Gain)
            {
                Increasement = 1,
                NumberOfDigits = Digits,
                MinValue = 0,
                MaxValue = 99999999,
            };
            // Same pattern as exposure, applied to the camera's gamma parameter.
            GammaVM = new NumbericInputTextBoxHeaderViewModel<double>("Camera.Gamma",
                p =>
                {
                    mpaAdjustImageData.CameraSettings.Gamma = p;
                    SetData(MPAUpdateDataType.Gamma);
                    if (_selectedCamera != null)
                    {
                        _selectedCamera.Visitor.SetParamValue(DeviceParameterEnum.Gamma, p);
                        DeviceModified = true;
                    }
                },
                () => mpaAdjustImageData.CameraSettings.Gamma)
            {
                Increasement = 1,
                NumberOfDigits = Digits,
                MinValue = 0,
                MaxValue = 99999999,
            };
            // Used for the initial intensity validity below. The brightness callback reads the
            // currently selected camera each time.
            var vistor = _selectedCamera?.Visitor as ICameraVisitor;
            // Unlike exposure, gain and gamma, this callback does not call SetData, so a
            // brightness change alone does not raise UpdateData.
            IntensityVM = new NumbericInputTextBoxHeaderViewModel<double>("Light.IntensityVM",
                p =>
                {
                    // Brightness is always stored in the data. It is sent to the camera only when
                    // the selected camera's visitor reports brightness support.
                    mpaAdjustImageData.CameraSettings.Brightness = p;
                    var currentVisitor = _selectedCamera?.Visitor as ICameraVisitor;
                    if (currentVisitor != null && currentVisitor.CameraFeatures.Brightness.IsSupported)
                    {
                        currentVisitor.SetParamValue(DeviceParameterEnum.Brightness, p);
                        DeviceModified = true;
                    }
                }, () => mpaAdjustImageData.CameraSettings.Brightness)
            {
                Increasement = 1,
                NumberOfDigits = Digits,
                MinValue = 0,
                MaxValue = 99999999,
            };
            // Computed once from the camera found at construction; DeviceService_DevicesChanged
            // recomputes it when cameras are added or removed.
            IntensityValid = vistor != null && vistor.CameraFeatures.Brightness.IsSupported;
            // Assigned to the field so no PropertyChanged is raised during construction;
            // GetLightSettingsVM also rebuilds _data.LightSettings in device order.
            _lightSettingList = GetLightSettingsVM();
            // Reassigning the stored value runs the setter, which applies the hidden flags to the
            // freshly built light list.
            HideUnEnabledLightItem = _data.HideUnEnabledLightItem;
            // GetRecipeItem assigns SelectedRecipeItem, whose setter sets _imageSettingModified,
            // which is why that flag is cleared right after.
            GetRecipeItem();
            _imageSettingModified = false;
            // Setting DeviceModified to false leaves NeedCaptureImage alone, so that flag is
            // cleared explicitly on the next line.
            DeviceModified = false;
            NeedCaptureImage = false;
            // Fills image size, depth and the ROI-based lists from the stored settings so the data
            // control is complete before any capture.
            SetData(MPAUpdateDataType.Image);
        }

        /// <summary>
        /// Camera changes are checked first, so an event that adds or removes both cameras and
        /// light controllers only runs the camera branch.
        /// </summary>
        private void DeviceService_DevicesChanged(object sender, CollectionChangedArgs<IDevice> e)
        {
            if (e.AddedItems.Any(p => p is ICamera) || e.RemovedItems.Any(p => p is ICamera))
            {
                // Read before the list is rebuilt so the stored camera can be reselected by id in
                // the new list.
                string selectedCameraID = _adjustImageData.CameraSettings.Id;
                var cameras = GetDeviceVM();
                // The choice list is updated synchronously on the main dispatcher because
                // CamerasVM is bound to the view.
                ServiceManager.MainDispatcher.Invoke(() =>
                {
                    CamerasVM.UpdateItems(cameras);
                    var selectedCamera = cameras.FirstOrDefault(p => p.Value == selectedCameraID);
                    if (selectedCamera != null)
                    {
                        // The stored camera is reselected only if it is still present;
                        // IntensityValid is then read from whatever camera _selectedCamera holds
                        // after that assignment.
                        CamerasVM.SelectedItem = selectedCamera;
                        var vistor = _selectedCamera?.Visitor as ICameraVisitor;
                        IntensityValid = vistor != null && vistor.CameraFeatures.Brightness.IsSupported;
                    }
                });
                // Any camera add or remove counts as a device change and so requests a new
                // capture, even when the selected camera is unaffected.
                DeviceModified = true;
            }
            else if (e.AddedItems.Any(p => p is ILightController) || e.RemovedItems.Any(p => p is ILightController))
            {
                // Light controllers were added or removed: the light settings and their view
                // models are rebuilt and the hidden flags reapplied.
                LightSettingList = GetLightSettingsVM();
                HideUnEnabledLightItem = _data.HideUnEnabledLightItem;
                DeviceModified = true;
            }
        }

        /// <summary>
        /// Only events that really add or remove geometry count. Location ROI changes mark the
        /// settings modified but match no case, so they raise no SetData.
        /// </summary>
        private void MpaSetting_CollectionChanged(MPAImageViewSetting setting, ROIGroupType groupType, List<VPGeometry> added, List<VPGeometry> removed)
        {
            if ((added != null && added.Count > 0) || (removed != null && removed.Count > 0))
            {
                _imageSettingModified = true;
                switch (groupType)
                {
                    case ROIGroupType.Similarity:
                        {
                            SetData(MPAUpdateDataType.SimilarityROIChanged);
                            break;
                        }
                    case ROIGroupType.GrayScale:
                        {
                            SetData(MPAUpdateDataType.GrayScaleROIChanged);
                            break;
                        }
                    case ROIGroupType.Sharpness:
                        {
                            SetData(MPAUpdateDataType.SharpnessROIChanged);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Order matters: grabbing is stopped and given a short wait before handlers are detached
        /// and the fields cleared.
        /// </summary>
        protected override void OnClean()
        {
            _isCleaned = true;
            _imageViewSetting.CollectionChanged -= MpaSetting_CollectionChanged;
            if (_selectedCamera != null && (_selectedCamera as CameraBase).Visitor.IsGrabbing)
            {
                (_selectedCamera as CameraBase).Visitor.StopGrabbing();
            }

            // Waits at most about 40 ms in total (10 ms plus up to three more 10 ms sleeps) for
            // the camera to report that grabbing has stopped.
            Thread.Sleep(10);
            int count = 0;
            while (count < 3 && _selectedCamera != null && (_selectedCamera as CameraBase).Visitor.IsGrabbing)
            {
                Thread.Sleep(10);
                count++;
            }
            // After the base cleanup, the camera-choice and device handlers are removed so later
            // events no longer reach this instance.
            base.OnClean();
            CamerasVM.SelectItemChanged -= CamerasVM_SelectItemChanged;
            _deviceService.DevicesChanged -= DeviceService_DevicesChanged;
            if (_selectedCamera != null)
            {
                UnregisterCameraEvent(_selectedCamera);
            }
            _imageViewSetting = null;
            _adjustImageData = null;
            _imageService = null;
            _selectedCamera = null;
            // The record view model is cleaned last, after the camera has stopped and its frame
            // handler is detached.
            MPARecordVM.Clean();
        }

        #region ROI操作
        /// <summary>
        /// The command parameter names the ROI shape. Nothing is added until an image is shown,
        /// because the image width and height are passed to AddROIs, and unknown shape strings are
        /// ignored.
        /// </summary>
        private void OnAddLocationROICommand(object obj)
        {
            if (MPARecordVM.Image == null)
            {
                return;
            }
            switch (obj as string)
            {
                case "Line":
                    {
                        _imageViewSetting.AddROIs(ROIType.Line, ROIGroupType.Location, MPARecordVM.Image.Width, MPARecordVM.Image.Height);
                        break;
                    }
                case "Rect":
                    {
                        _imageViewSetting.AddROIs(ROIType.Rect, ROIGroupType.Location, MPARecordVM.Image.Width, MPARecordVM.Image.Height);
                        break;
                    }
                case "Circle":
                    {
                        _imageViewSetting.AddROIs(ROIType.Circle, ROIGroupType.Location, MPARecordVM.Image.Width, MPARecordVM.Image.Height);
                        break;
                    }
            }
        }
        /// <summary>
        /// Similarity ROIs accept only Rect and Circle; a "Line" parameter is ignored here.
        /// </summary>
        private void OnAddSimilarityROICommand(object obj)
        {
            if (MPARecordVM.Image == null)
            {
                return;
            }
            switch (obj as string)
            {
                case "Rect":
                    {
                        _imageViewSetting.AddROIs(ROIType.Rect, ROIGroupType.Similarity, MPARecordVM.Image.Width, MPARecordVM.Image.Height);
                        break;
                    }
                case "Circle":
                    {
                        _imageViewSetting.AddROIs(ROIType.Circle, ROIGroupType.Similarity, MPARecordVM.Image.Width, MPARecordVM.Image.Height);
                        break;
                    }
            }
        }
        /// <summary>
        /// Gray-scale ROIs accept Line, Rect and Circle; the resulting collection change updates
        /// GrayList through SetData.
        /// </summary>
        private void OnAddGrayScaleROICommand(object obj)
        {
            if (MPARecordVM.Image == null)
            {
                return;
            }
            switch (obj as string)
            {
                case "Line":
                    {
                        _imageViewSetting.AddROIs(ROIType.Line, ROIGroupType.GrayScale, MPARecordVM.Image.Width, MPARecordVM.Image.Height);
                        break;
                    }
                case "Rect":
                    {
                        _imageViewSetting.AddROIs(ROIType.Rect, ROIGroupType.GrayScale, MPARecordVM.Image.Width, MPARecordVM.Image.Height);
                        break;
                    }
                case "Circle":
                    {
                        _imageViewSetting.AddROIs(ROIType.Circle, ROIGroupType.GrayScale, MPARecordVM.Image.Width, MPARecordVM.Image.Height);
                        break;
                    }
            }
        }
        /// <summary>
        /// Sharpness ROIs accept Line, Rect and Circle; the resulting collection change updates
        /// DefinitionList through SetData.
        /// </summary>
        private void OnAddSharpnessROICommand(object obj)
        {
            if (MPARecordVM.Image == null)
            {
                return;
            }
            switch (obj as string)
            {
                case "Line":
                    {
                        _imageViewSetting.AddROIs(ROIType.Line, ROIGroupType.Sharpness, MPARecordVM.Image.Width, MPARecordVM.Image.Height);
                        break;
                    }
                case "Rect":
                    {
                        _imageViewSetting.AddROIs(ROIType.Rect, ROIGroupType.Sharpness, MPARecordVM.Image.Width, MPARecordVM.Image.Height);
                        break;
                    }
                case "Circle":
                    {
                        _imageViewSetting.AddROIs(ROIType.Circle, ROIGroupType.Sharpness, MPARecordVM.Image.Width, MPARecordVM.Image.Height);
                        break;
                    }
            }
        }
        /// <summary>
        /// The parameter names the ROI group to clear. Like the add commands, it does nothing while
        /// no image is shown, and unknown names are ignored.
        /// </summary>
        private void OnClearROICommand(object obj)
        {
            if (MPARecordVM.Image == null)
            {
                return;
            }
            switch (obj as string)
            {
                case "Location":
                    {
                        _imageViewSetting.ClearROIs(ROIGroupType.Location);
                        break;
                    }
                case "GrayScale":
                    {
                        _imageViewSetting.ClearROIs(ROIGroupType.GrayScale);
                        break;
                    }
                case "Sharpness":
                    {
                        _imageViewSetting.ClearROIs(ROIGroupType.Sharpness);
                        break;
                    }
                case "Similarity":
                    {
                        _imageViewSetting.ClearROIs(ROIGroupType.Similarity);
                        break;
                    }
            }
        }
        #endregion

        #region 获取录像，截图及保存截图命令
        /// <summary>
        /// Returns the resulting video state for the record view: with no camera, or when starting
        /// fails, it returns false; stopping returns true.
        /// </summary>
        private bool OnVideoCommand(bool isVideoOn)
        {
            if (_selectedCamera == null)
            {
                return false;
            }
            try
            {
                if (isVideoOn)
                {
                    (_selectedCamera.Visitor as ICameraVisitor).StartGrabbing();
                    if ((_selectedCamera as CameraBase).Visitor.IsGrabbing)
                    {
                        // The polling thread runs Snap, which keeps snapping while the camera is
                        // open, connected and grabbing.
                        _videoThread = ThreadManager.Create("Camera.Videoing", this.Snap);
                    }
                    // Returns the live grabbing flag, so a camera that did not actually start
                    // reports video as off.
                    return (_selectedCamera as CameraBase).Visitor.IsGrabbing;
                }
                else
                {
                    (_selectedCamera.Visitor as ICameraVisitor).StopGrabbing();
                    // Once grabbing stops, the Snap loop's condition fails and the loop switches
                    // the record view's video off.
                    return true;
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(VPModule.MPA, "OnVideo", "0x00A00005", ex.ToString());
                return false;
            }
        }

        private Thread _videoThread;
        private bool _isRunningMode;


        /// <summary>
        /// Called both by the record view's snap action and, under _saveImageLocker, by the video
        /// loop.
        /// </summary>
        private void OnSnapCommand()
        {
            try
            {
                if (_isCleaned)
                {
                    return;
                }
                if (_selectedCamera != null)
                {
                    // Clearing the flag before the snap drops the "needs capture" tip even if the
                    // snap later throws.
                    NeedCaptureImage = false;
                    IImageData imageData = _selectedCamera?.Snap(SnapTimeout);
                    // The snap can block for up to SnapTimeout, so cleanup may have happened
                    // meanwhile; the frame is then discarded.
                    if (_isCleaned)
                    {
                        return;
                    }
                    MPARecordVM.Image = _imageService?.ImageDataToVPImage(imageData);
                }
                // The three SetData calls run even without a camera, refreshing image size, depth
                // and ROI values from the current settings.
                SetData(MPAUpdateDataType.Image);
                SetData(MPAUpdateDataType.ImageSize);
                SetData(MPAUpdateDataType.ImageDepth);
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(VPModule.MPA, "OnSnap", "0x00A00006", ex.ToString());
                // Rethrown after logging so the video loop in Snap can catch it and end.
                throw ex;
            }
        }

        /// <summary>
        /// Shared by the save action and the video loop so a file is never written while the loop
        /// replaces the image.
        /// </summary>
        private object _saveImageLocker = new object();

        private void OnSaveCommand()
        {
            try
            {
                string filter = "Bitmap(*.bmp)|*.bmp";
                // The default name is the desktop folder plus a timestamp formatted as
                // year-month-day_hour-minute-second.milliseconds with a .bmp extension.
                string fileName = System.IO.Path.Combine(
                    System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory),
                    System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss.fff") + ".bmp");
                lock (_saveImageLocker)
                {
                    if (MPARecordVM.Image == null)
                    {
                        return;
                    }
                    // The dialog receives the default name by reference and returns the name the
                    // user chose; nothing is saved if it is cancelled.
                    if (DialogUtilities.SaveFile(ref fileName, filter))
                    {
                        Bitmap bitmap = _imageService.VPImageToBitmap(MPARecordVM.Image).Control as Bitmap;
                        bitmap.Save(fileName, System.Drawing.Imaging.ImageFormat.Bmp);
                    }
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(VPModule.MPA, "OnSave", "0x00A00007", ex.ToString());
            }
        }
        #endregion

        #region 切换相机命令
        /// <summary>
        /// Switching cameras stops and detaches the old one, then reads exposure, gain and gamma
        /// back from the new device so the boxes and data control show its actual values.
        /// </summary>
        private void CamerasVM_SelectItemChanged(object sender, EventArgs e)
        {
            if (CamerasVM.SelectedItem is ElementStringVM vm)
            {
                if (_selectedCamera != null)
                {
                    UnregisterCameraEvent(_selectedCamera);
                    (_selectedCamera.Visitor as ICameraVisitor).StopGrabbing();
                    MPARecordVM.IsVideoOn = false;
                }
                // If the chosen id no longer resolves to a camera, _selectedCamera keeps the old,
                // already stopped camera and no values are read.
                if (_deviceService[vm.Value] is ICamera camera)
                {
                    _selectedCamera = camera;
                    RegisterCameraEvent(camera);
                    _adjustImageData.CameraSettings.DisplayName = camera.DisplayName;
                    _adjustImageData.CameraSettings.Id = camera.Id;
                    double value = 0;
                    camera.Visitor.GetParamValue(DeviceParameterEnum.Exposure, out value);
                    // Values from the device are rounded to Digits places before being shown, e.g.
                    // 1000.456 becomes 1000.46.
                    ExposureVM.Value = Math.Round(value, DALMELIO.Presentation.ViewModels.MPA.MPAAdjustImageDataViewModel.Digits);
                    SetData(MPAUpdateDataType.Exposure);

                    value = 0;
                    camera.Visitor.GetParamValue(DeviceParameterEnum.Gain, out value);
                    GainVM.Value = Math.Round(value, DALMELIO.Presentation.ViewModels.MPA.MPAAdjustImageDataViewModel.Digits);
                    SetData(MPAUpdateDataType.Gain);

                    value = 0;
                    camera.Visitor.GetParamValue(DeviceParameterEnum.Gamma, out value);
                    GammaVM.Value = Math.Round(value, DALMELIO.Presentation.ViewModels.MPA.MPAAdjustImageDataViewModel.Digits);
                    SetData(MPAUpdateDataType.Gamma);

                    // A camera switch always counts as a device change, so a new capture is
                    // requested.
                    DeviceModified = true;
                }
            }
        }
        #endregion

        #region 刷新数据控制实体类
        /// <summary>
        /// Refreshes the camera name, numeric values and the gray and definition lists. Unlike the
        /// Image branch of SetData it sets no IDs and leaves SimilarityList unchanged.
        /// </summary>
        private void UpdateControlData()
        {
            _dataControl.CameraName.Value = _selectedCamera == null ? string.Empty : _selectedCamera.DisplayName;
            _dataControl.Exposure.Value = ExposureVM.Value.ToString();
            _dataControl.Gain.Value = GainVM.Value.ToString();
            _dataControl.Gamma.Value = GammaVM.Value.ToString();
            int grayCounter = 0;
            int defCounter = 0;
            string grayName = "MPA.Gray".Translate();
            string definitionName = "MPA.Definition".Translate();
            // Labels are matched to list entries by position within their group. For example, 3
            // gray labels against 5 entries update the first 3, and the loop below removes the
            // last 2.
            foreach (KeyValuePair<Guid, LabelItem> keyValuePair in _adjustImageData.ImageViewSettings.Labels)
            {
                LabelItem labelItem = keyValuePair.Value;
                switch (labelItem.GroupType)
                {
                    case ROIGroupType.GrayScale:
                        {
                            grayCounter++;
                            if (_dataControl.GrayList.Count < grayCounter)
                            {
                                _dataControl.GrayList.Add(CreateDataControlItem(grayName, labelItem));
                            }
                            else
                            {
                                MPADataControlItem item = _dataControl.GrayList[grayCounter - 1];
                                item.No = labelItem.RegionNoLabel.Text;
                                item.DisplayName = grayName + item.No;
                                item.Value = labelItem.VPLabel.Text;
                            }
                            break;
                        }
                    case ROIGroupType.Sharpness:
                        {
                            defCounter++;
                            if (_dataControl.DefinitionList.Count < defCounter)
                            {
                                _dataControl.DefinitionList.Add(CreateDataControlItem(definitionName, labelItem));
                            }
                            else
                            {
                                MPADataControlItem item = _dataControl.DefinitionList[defCounter - 1];
                                item.No = labelItem.RegionNoLabel.Text;
                                item.DisplayName = definitionName + item.No;
                                item.Value = labelItem.VPLabel.Text;
                            }
                            break;
                        }
                }
            }
            // Trims entries beyond the number of labels found, removing from the end so earlier
            // indices stay valid.
            while (grayCounter < _dataControl.GrayList.Count)
            {
                _dataControl.GrayList.RemoveAt(_dataControl.GrayList.Count - 1);
            }
            while (defCounter < _dataControl.DefinitionList.Count)
            {
                _dataControl.DefinitionList.RemoveAt(_dataControl.DefinitionList.Count - 1);
            }
        }
        /// <summary>
        /// The display name is the translated prefix followed by the label's region number text, so
        /// region "2" gives prefix + "2".
        /// </summary>
        private MPADataControlItem CreateDataControlItem(string itemName, LabelItem labelItem)
        {
            return new MPADataControlItem()
            {
                DisplayName = itemName + labelItem.RegionNoLabel.Text,
                Value = labelItem.VPLabel.Text,
                No = labelItem.RegionNoLabel.Text
            };
        }
        #endregion

        #region 录像，拍照与摄像头事件
        /// <summary>
        /// Video loop body. It runs until cleanup or until the camera stops being opened, connected
        /// or grabbing, taking a snap on each pass.
        /// </summary>
        private uint Snap(object state)
        {
            var camera = _selectedCamera as CameraBase;
            while (!_isCleaned && camera != null && camera.Status == DeviceStatus.Opened && camera.Visitor.IsOpen && camera.Visitor.IsConnected && camera.Visitor.IsGrabbing)
            {
                lock (_saveImageLocker)
                {
                    try
                    {
                        OnSnapCommand();
                    }
                    catch (Exception)
                    {
                        // Already logged by OnSnapCommand; the loop ends and video is switched off.
                        break;
                    }
                    // Yields the rest of the time slice while still holding the lock, giving other
                    // threads a chance to run between frames.
                    Thread.Sleep(0);
                }
            }
            // Runs however the loop ended (grabbing stopped, device closed, cleanup or a snap
            // failure) so the view's video state matches the camera.
            MPARecordVM.IsVideoOn = false;
            return 0;
        }
        /// <summary>
        /// Frames pushed by the camera are shown only while video is on; otherwise they are
        /// ignored.
        /// </summary>
        private void Camera_ImageArrived(object sender, ImageArrivedEventArgs e)
        {
            if (MPARecordVM.IsVideoOn)
            {
                MPARecordVM.Image = _imageService.ImageDataToVPImage(e.ImageData);
            }
        }

        /// <summary>
        /// Removing first keeps a repeated registration of the same camera from attaching the
        /// handler twice.
        /// </summary>
        private void RegisterCameraEvent(ICamera camera)
        {
            UnregisterCameraEvent(camera);
            camera.ImageArrived += Camera_ImageArrived;
        }

        private void UnregisterCameraEvent(ICamera camera)
        {
            camera.ImageArrived -= Camera_ImageArrived;
        }
        #endregion

        #region 枚举采集软件
        /// <summary>
        /// Builds the camera choices as display name and id pairs. Devices is copied into a list
        /// first so the enumeration runs over a snapshot.
        /// </summary>
        private List<ElementStringVM> GetDeviceVM()
        {
            List<ElementStringVM> devices = new List<ElementStringVM>();

            var temp = new List<IDevice>(_deviceService.Devices);
            foreach (var item in temp)
            {
                if (item is ICamera)
                {
                    devices.Add(new ElementStringVM { Description = item.DisplayName, Value = item.Id });
                }
            }
            return devices;
        }
        #endregion

        #region 默认曝光采集软件

        /// <summary>
        /// Plain auto-property: assignments here raise no PropertyChanged.
        /// </summary>
        public bool IntensityValid { get; set; } = true;
        /// <summary>
        /// Rebuilds _data.LightSettings in device order. Existing settings are kept by Id, new ones
        /// are created for unknown controllers, and settings whose controller is absent are
        /// dropped. Duplicate Ids in the old list make ToDictionary throw.
        /// </summary>
        private ObservableCollection<MPALightSettingsViewModel> GetLightSettingsVM()
        {
            Dictionary<string, IMPALightSetting> settings = _data.LightSettings.ToDictionary(p => p.Id, p => p);
            _data.LightSettings.Clear();
            List<MPALightSettingsViewModel> lightSettings = new List<MPALightSettingsViewModel>();
            foreach (var item in _deviceService.Devices)
            {
                if (item is ILightController controller)
                {
                    IMPALightSetting setting;
                    if (settings.ContainsKey(controller.Id))
                    {
                        setting = settings[controller.Id];
                    }
                    else
                    {
                        setting = new MPALightSetting()
                        {
                            DisplayName = controller.DisplayName,
                            Id = controller.Id
                        };
                    }
                    _data.LightSettings.Add(setting);
                    // The setting stays in the data even when its view model cannot be built; that
                    // failure is logged and the controller is left out of the list.
                    try
                    {
                        lightSettings.Add(new MPALightSettingsViewModel(setting, controller, this));
                    }
                    catch (Exception ex)
                    {
                        RunningLog.WriteError(VPModule.MPA, "GetLightSettings", "0x00A00002", ex.ToString());
                    }
                }
            }
            settings.Clear();
            // Pushes the rebuilt channel values into the data control's light list and raises
            // UpdateData.
            SetData(MPAUpdateDataType.Light);
            return new ObservableCollection<MPALightSettingsViewModel>(lightSettings);
        }

        public ICommand AddLocationROICommand { get; set; }

        public ICommand AddSimilarityROICommand { get; set; }

        public ICommand AddGrayScaleROICommand { get; set; }

        public ICommand AddSharpnessROICommand { get; set; }

        public ICommand ClearROICommand { get; set; }

        public ICommand OpenRecipeCommand { get; set; }

        public ICommand SetToRecipeCommand { get; set; }

        public ICommand CheckedChannelCommand { get; set; }

        public ICommand UnCheckedChannelCommand { get; set; }

        public ButtonCommand OpenImageCommand { get; set; }

        public ICommand SavePatternCommand { get; set; }

        public ICommand OpenDeviceCommand { get; set; }

        public MPARecordViewModel MPARecordVM { get; set; }

        public IMPAAdjustImageData Data => _data;

        /// <summary>
        /// Queried from the device service on each access, so it reflects devices present at that
        /// moment.
        /// </summary>
        public IEnumerable<ICamera> Cameras => ServiceManager.Instance.GetService<IDeviceService>().Devices.Where(x => x is ICamera).Select(x => x as ICamera);

        public List<MPARecipeItemViewModel> RecipeItems { get; set; }

        private MPARecipeItemViewModel _selectedRecipeItem;

        /// <summary>
        /// Choosing an item marks the image settings modified and copies its template, instance and
        /// item ids into the data's recipe link; a null choice keeps the previously stored ids.
        /// </summary>
        public MPARecipeItemViewModel SelectedRecipeItem
        {
            get => _selectedRecipeItem;
            set
            {
                if (_selectedRecipeItem != value)
                {
                    _imageSettingModified = true;
                    _selectedRecipeItem = value;
                    RaisePropertyChanged("SelectedRecipeItem");
                    if (value != null)
                    {
                        _adjustImageData.RecipeItem.InstancesID = value.InstancesID;
                        _adjustImageData.RecipeItem.TemplateID = value.TemplateID;
                        _adjustImageData.RecipeItem.ItemID = value.ItemID;
                    }
                }
            }
        }

        private StepItemViewModel _selectedStepItem;

        public StepItemViewModel SelectedStepItem
        {
            get => _selectedStepItem;
            set
            {
                if (_selectedStepItem != value)
                {
                    _selectedStepItem = value;
                    RaisePropertyChanged("SelectedStepItem");
                }
            }
        }

        /// <summary>
        /// Collects every recipe item whose type is MPAAdjustImageData across all templates and
        /// instances, with the description "Template.Instance.Item". It then reselects the entry
        /// whose three ids match the data's stored link, or null if none does.
        /// </summary>
        private void GetRecipeItem()
        {
            RecipeItems = new List<MPARecipeItemViewModel>();
            foreach (var item in _recipeService.Templates)
            {
                foreach (var instance in item.Instances)
                {
                    foreach (var recipeItem in instance.Items)
                    {
                        if (recipeItem.Type == typeof(MPAAdjustImageData))
                        {
                            MPARecipeItemViewModel vm = new MPARecipeItemViewModel
                            {
                                TemplateID = item.Id,
                                InstancesID = instance.Id,
                                ItemID = recipeItem.Id,
                                Description = string.Format("{0}.{1}.{2}", item.Name, instance.Name, recipeItem.Name),
                                Item = recipeItem.Value as MPAAdjustImageData
                            };
                            RecipeItems.Add(vm);
                        }
                    }
                }
            }
            MPARecipeItem recipeData = _adjustImageData.RecipeItem;
            SelectedRecipeItem = RecipeItems.FirstOrDefault(p => p.TemplateID == recipeData.TemplateID && p.InstancesID == recipeData.InstancesID && p.ItemID == recipeData.ItemID);
        }

        /// <summary>
        /// After the device window returns, the light settings are rebuilt, since controllers may
        /// have been added or removed there.
        /// </summary>
        private void OnOpenDeviceCommand(object obj)
        {
            _windowPopupService.ShowDialogWindow(WindowType.Device);
            LightSettingList = GetLightSettingsVM();
            HideUnEnabledLightItem = _data.HideUnEnabledLightItem;
        }
        /// <summary>
        /// After the recipe window returns, the item list is rebuilt and the view is notified.
        /// </summary>
        private void OnOpenRecipeCommand(object obj)
        {
            _windowPopupService.ShowDialogWindow(WindowType.Recipe);
            GetRecipeItem();
            RaisePropertyChanged("RecipeItems");
        }

        /// <summary>
        /// Writes the result of Clone() on the edited data into the chosen recipe slot, logs the
        /// operation and confirms with a message box. Nothing happens when no recipe item is
        /// selected.
        /// </summary>
        private void OnSetToRecipeCommand(object obj)
        {
            if (SelectedRecipeItem != null)
            {
                SelectedRecipeItem.Item = (_adjustImageData.Clone()) as MPAAdjustImageData;
                _recipeService.SetValue(SelectedRecipeItem.TemplateID, SelectedRecipeItem.InstancesID, SelectedRecipeItem.ItemID, SelectedRecipeItem.Item);
                _logService.OperationLog.WriteLog($"MPA {Data?.DisplayName} -> {SelectedRecipeItem.Display}");
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox("MPA.SetToRecipe", "MPA.SetSuccess", MessageBoxButtonEnum.OK);
            }
        }

        /// <summary>
        /// The name sent has the form "Owner-DisplayName", the same key SetData uses for light
        /// entries, so listeners can find the entry to remove; it is empty when the parameter is
        /// not a channel.
        /// </summary>
        private void OnUnCheckedChannelCommand(object obj)
        {
            string value = string.Empty;
            if (obj is CommandParameterArgs args)
            {
                if (args.Parameter is MPAChannelViewModel channel)
                {
                    value = channel.Owner + "-" + channel.DisplayName;
                }
            }
            DeviceModified = true;
            SetData(MPAUpdateDataType.RemoveChannel, value);
        }

        /// <summary>
        /// Checking a channel re-runs the Light refresh, which adds or updates entries for the
        /// enabled channels.
        /// </summary>
        private void OnCheckedChannelCommand(object obj)
        {
            DeviceModified = true;
            SetData(MPAUpdateDataType.Light);
        }

        /// <summary>
        /// Loads a bitmap from disk as the shown image and refreshes the image and ROI data;
        /// failures are reported through RunningLog.ShowError.
        /// </summary>
        private void OnOpenImageCommand(object obj)
        {
            try
            {
                string filter = "Image(*.bmp)|*.bmp";
                string initialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory);
                if (DialogUtilities.OpenFile(filter, initialDirectory, out string fileName))
                {
                    IBitmap temp = _imageService.LoadBitmapFromFile(fileName, false);
                    MPARecordVM.Image = _imageService?.BitmapToVPImage(temp);
                    NeedCaptureImage = false;
                    SetData(MPAUpdateDataType.Image);
                    SetData(MPAUpdateDataType.ImageSize);
                    SetData(MPAUpdateDataType.ImageDepth);
                }
            }
            catch (Exception ex)
            {
                RunningLog.ShowError("0x00A00008", "OnOpenImage", ex.ToString());
            }
        }

        /// <summary>
        /// Saves the edited data into the default object via SavePattern, then confirms.
        /// </summary>
        private void OnSavePatternCommand(object obj)
        {
            SavePattern();
            ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox("Atom.SetPin.SavePattern", "SaveSuccess", MessageBoxButtonEnum.OK);
        }

        public void OpenSampleImage(IImageData imageData)
        {
            MPARecordVM.Image = _imageService.ImageDataToVPImage(imageData);
        }
        #endregion

        #region ViewModel回调参数
        public ElementChoiceHeaderViewModel CamerasVM { get; }
        public NumbericInputTextBoxHeaderViewModel<double> ExposureVM { get; }
        public NumbericInputTextBoxHeaderViewModel<double> GainVM { get; }
        public NumbericInputTextBoxHeaderViewModel<double> GammaVM { get; }
        public NumbericInputTextBoxHeaderViewModel<double> IntensityVM { get; }
        #endregion

        #region 视频命令时，关闭读取摄像头图片
        /// <summary>
        /// Only stops grabbing; the video loop then sees IsGrabbing false, exits and switches the
        /// record view's video off.
        /// </summary>
        public void CloseVideo()
        {
            try
            {
                if (_selectedCamera == null)
                {
                    return;
                }
                ICameraVisitor visitor = (_selectedCamera as CameraBase).Visitor;
                if (visitor.IsGrabbing)
                {
                    visitor.StopGrabbing();
                }
            }
            catch (Exception ex)
            {
                Core.Logger.WriteLineError($"CloseVideo Error:{ex.ToString()}");
            }
        }
        #endregion

        #region 更新ViewModel内容
        public void UpdateViewModel()
        {
            GetRecipeItem();
            RaisePropertyChanged("RecipeItems");
        }
        #endregion

        #region 标记为采图与采图完成的图片显示
        private bool _deviceModified;
        private bool _imageSettingModified;
        private bool _needCaptureImage;
        /// <summary>
        /// Setting true also sets NeedCaptureImage; setting false leaves NeedCaptureImage
        /// unchanged.
        /// </summary>
        public bool DeviceModified
        {
            get => _deviceModified;
            internal set
            {
                _deviceModified = value;
                if (value)
                    NeedCaptureImage = value;
            }
        }
        /// <summary>
        /// Every assignment raises PropertyChanged, updates the save tip (translated text when
        /// true, null when false) and raises CanEidtChanged.
        /// </summary>
        public bool NeedCaptureImage
        {
            get => _needCaptureImage;
            set
            {
                _needCaptureImage = value;
                RaisePropertyChanged("NeedCaptureImage");
                if (value)
                {
                    SaveButtonTips = "MPA.NeedCaptureImage".Translate();
                }
                else
                {
                    SaveButtonTips = null;
                }
                CanEidtChanged?.Invoke(null, null);
            }
        }
        public bool ImageSettingModified
        {
            get => _imageSettingModified;
            internal set => _imageSettingModified = value;
        }
        private string _saveButtonTips;
        public string SaveButtonTips
        {
            get => _saveButtonTips;
            set
            {
                _saveButtonTips = value;
                RaisePropertyChanged("SaveButtonTips");
            }
        }
        #endregion

        #region 默认参数操作
        private IMPAAdjustImageData _defaultData;
        /// <summary>
        /// Copies the edited data into the default object and clears both modified flags.
        /// NeedCaptureImage is left as it is, and in running mode both references hold the same
        /// object.
        /// </summary>
        public void SavePattern()
        {
            _defaultData.CopyForm(_data);
            DeviceModified = false;
            _imageSettingModified = false;
        }
        #endregion

        /// <summary>
        /// When true, disabled channels are hidden, and a controller is hidden when none of its
        /// channels is enabled; when false, all controllers and channels are shown again.
        /// </summary>
        public bool HideUnEnabledLightItem
        {
            get => _data.HideUnEnabledLightItem;
            set
            {
                _data.HideUnEnabledLightItem = value;
                RaisePropertyChanged("HideUnEnabledLightItem");
                if (value)
                {
                    foreach (var item in LightSettingList)
                    {
                        foreach (var channel in item.Channels)
                        {
                            channel.IsHiddenDisbledItem = !channel.IsEnabled;
                        }
                        item.IsHiddenDisbledItem = item.Channels.FirstOrDefault(p => p.IsEnabled) == null;
                    }
                }
                else
                {
                    foreach (var item in LightSettingList)
                    {
                        item.IsHiddenDisbledItem = false;
                        foreach (var channel in item.Channels)
                        {
                            channel.IsHiddenDisbledItem = false;
                        }
                    }
                }
            }
        }

        #region 局部数据刷新
        /// <summary>
        /// Refreshes only the data-control part matching dataType, then raises UpdateData. Types
        /// with no case here, such as RemoveChannel and ImageSize, only raise the event. Any
        /// exception is logged and swallowed, and then UpdateData is not raised.
        /// </summary>
        public void SetData(MPAUpdateDataType dataType, string name = null, object value = null)
        {
            try
            {
                switch (dataType)
                {
                    case MPAUpdateDataType.Exposure:
                        _dataControl.Exposure.Value = ExposureVM.Value.ToString();
                        break;
                    case MPAUpdateDataType.Gain:
                        _dataControl.Gain.Value = GainVM.Value.ToString();
                        break;
                    case MPAUpdateDataType.Gamma:
                        _dataControl.Gamma.Value = GammaVM.Value.ToString();
                        break;
                    case MPAUpdateDataType.Light:
                    case MPAUpdateDataType.AddChannel:
                        // 当光源名称相同时，需要跳过
                        Dictionary<string, MPADataControlItem> dict = new Dictionary<string, MPADataControlItem>();
                        foreach (var item in _dataControl.LightList)
                        {
                            if (!dict.ContainsKey(item.DisplayName))
                            {
                                dict.Add(item.DisplayName, item);
                            }
                        }
                        foreach (var item in _adjustImageData.LightSettings)
                        {
                            string lightName = item.DisplayName;
                            foreach (var subItem in item.ChannelInfos)
                            {
                                // Key example: light "L1" with channel "CH2" gives "L1-CH2", which
                                // is also the name OnUnCheckedChannelCommand sends.
                                string lightChannelName = lightName + "-" + subItem.DisplayName;
                                // Disabled channels are skipped but their existing entries are not
                                // removed here; removal is left to listeners of the RemoveChannel
                                // update.
                                if (subItem.IsEnable)
                                {
                                    if (dict.ContainsKey(lightChannelName))
                                    {
                                        MPADataControlItem dataItem = dict[lightChannelName];
                                        dataItem.Value = subItem.Value.ToString();
                                        dataItem.Upper = dataItem.Upper;
                                        dataItem.Lower = dataItem.Lower;
                                    }
                                    else
                                    {
                                        MPADataControlItem dataItem = new MPADataControlItem();
                                        dataItem.DisplayName = lightChannelName;
                                        dataItem.Value = subItem.Value.ToString();
                                        _dataControl.LightList.Add(dataItem);
                                    }
                                }
                            }
                        }
                        break;
                    // Any ROI change or a new image refreshes size, depth and all three ROI lists,
                    // because label values depend on both.
                    case MPAUpdateDataType.Image:
                    case MPAUpdateDataType.SimilarityROIChanged:
                    case MPAUpdateDataType.GrayScaleROIChanged:
                    case MPAUpdateDataType.SharpnessROIChanged:
                        _dataControl.ImageSize.Value = _adjustImageData.ImageViewSettings.ImageSize;
                        _dataControl.ImageDepth.Value = _adjustImageData.ImageViewSettings.ImageDepth;
                        // Same position-based matching as UpdateControlData, extended to
                        // similarity and recording each label's key as the entry ID.
                        int grayCounter = 0;
                        int defCounter = 0;
                        int similarityCounter = 0;
                        string grayName = "MPA.Gray".Translate();
                        string definitionName = "MPA.Definition".Translate();
                        string similarityName = "MPA.Similarity".Translate();

                        foreach (KeyValuePair<Guid, LabelItem> keyValuePair in _adjustImageData.ImageViewSettings.Labels)
                        {
                            LabelItem labelItem = keyValuePair.Value;
                            switch (labelItem.GroupType)
                            {
                                case ROIGroupType.GrayScale:
                                    {
                                        grayCounter++;
                                        if (_dataControl.GrayList.Count < grayCounter)
                                        {
                                            var newItem = CreateDataControlItem(grayName, labelItem);
                                            newItem.ID = keyValuePair.Key;
                                            _dataControl.GrayList.Add(newItem);
                                        }
                                        else
                                        {
                                            MPADataControlItem item = _dataControl.GrayList[grayCounter - 1];
                                            item.No = labelItem.RegionNoLabel.Text;
                                            item.DisplayName = grayName + item.No;
                                            item.Value = labelItem.VPLabel.Text;
                                            item.ID = keyValuePair.Key;
                                        }
                                        break;
                                    }
                                case ROIGroupType.Sharpness:
                                    {
                                        defCounter++;
                                        if (_dataControl.DefinitionList.Count < defCounter)
                                        {
                                            var newItem = CreateDataControlItem(definitionName, labelItem);
                                            newItem.ID = keyValuePair.Key;
                                            _dataControl.DefinitionList.Add(newItem);
                                        }
                                        else
                                        {
                                            MPADataControlItem item = _dataControl.DefinitionList[defCounter - 1];
                                            item.No = labelItem.RegionNoLabel.Text;
                                            item.DisplayName = definitionName + item.No;
                                            item.Value = labelItem.VPLabel.Text;
                                            item.ID = keyValuePair.Key;
                                        }
                                        break;
                                    }
                                case (ROIGroupType.Similarity):
                                    {
                                        similarityCounter++;
                                        if (_dataControl.SimilarityList.Count < similarityCounter)
                                        {
                                            var newItem = CreateDataControlItem(similarityName, labelItem);
                                            newItem.ID = keyValuePair.Key;
                                            _dataControl.SimilarityList.Add(newItem);
                                        }
                                        else
                                        {
                                            MPADataControlItem item = _dataControl.SimilarityList[similarityCounter - 1];
                                            item.No = labelItem.RegionNoLabel.Text;
                                            item.DisplayName = similarityName + item.No;
                                            item.Value = labelItem.VPLabel.Text;
                                            item.ID = keyValuePair.Key;
                                        }
                                        break;
                                    }
                            }
                        }
                        // Removes surplus entries from the end of each list until each list holds
                        // exactly one entry per label in its group.
                        while (grayCounter < _dataControl.GrayList.Count)
                        {
                            _dataControl.GrayList.RemoveAt(_dataControl.GrayList.Count - 1);
                        }
                        while (defCounter < _dataControl.DefinitionList.Count)
                        {
                            _dataControl.DefinitionList.RemoveAt(_dataControl.DefinitionList.Count - 1);
                        }
                        while (similarityCounter < _dataControl.SimilarityList.Count)
                        {
                            _dataControl.SimilarityList.RemoveAt(_dataControl.SimilarityList.Count - 1);
                        }
                        break;
                }
                UpdateData?.Invoke(this, new UpdateDataInfo { UpdateDataType = dataType, Name = name, Value = value });
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(VPModule.MPA, "SetData", "0x00A00000", ex.ToString());
            }
        }
        #endregion
    }
}
