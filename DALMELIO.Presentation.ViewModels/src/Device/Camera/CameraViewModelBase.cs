/*
 * Backs a camera's settings panel and live view: it builds header view models for every camera
 * parameter, keeps them in step with the device through the camera visitor, and shows grabbed
 * frames as a bitmap. Each parameter box reads from the shared CameraSettingBase, and its setter
 * sends the value to the device through SetParamValue, then usually reads the accepted value back
 * into the settings. Choosing a serial number opens or closes the camera, then refreshes feature
 * visibility, ranges and values in a fixed order. Frames arrive either from the snap loop on a
 * video thread, from single snaps, or from the camera's ImageArrived event, and all of them pass
 * through UpdateImageData. UpdateControlState recomputes which controls are enabled after nearly
 * every state change.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Interfaces;
using DALMELIO.Core.Log;
using DALMELIO.Core.Threads;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.IO;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Device.Camera;

namespace DALMELIO.Presentation.ViewModels.Device.Camera
{
	public class CameraViewModelBase : DeviceViewModelBase
    {
        /// <summary>
        /// Read once, when the type is first used, from the "Camera" resource section; it falls
        /// back to 10 and sets the sleep between frames in the video loop, where 0 or less means no
        /// sleep.
        /// </summary>
        protected static readonly int GrabVideoInterval = ResourceManager.GetValue<int>("Camera", "GrabVideoInterval", 10);

        /// <summary>
        /// Hidden until UpdateGrabImageInfo receives a non-empty message.
        /// </summary>
        public ElementStringVM GrabImageInfo { get; } = new ElementStringVM() { IsVisible = false };

        /// <summary>
        /// Starts as Closed, so the first change to Opened counts as a transition and pushes the
        /// saved crop region to the camera.
        /// </summary>
        private DeviceStatus _lastDeviceStatus = DeviceStatus.Closed;

        private readonly IImageService _imageService;
        private readonly IModalActionService _modalActionService;
        private readonly IWizardManager _wizardManager;
        /// <summary>
        /// Read directly by the video loop on its own thread, and cleared by StopVideo to end that
        /// loop.
        /// </summary>
        private bool _isVideoing;
        private Thread _videoThread;

        private IImageSource _image;
        private IImageSource _tempImageSource;

        private IBitmap _bitmap;
        private ZoomMode _zoomMode;
        private double _translateX;
        private double _translateY;
        /// <summary>
        /// Starts at 1.
        /// </summary>
        private double _zoom = 1;
        /// <summary>
        /// Comes from Device.Setting through an "as" cast in the constructor, so it is null when
        /// the device setting is not a CameraSettingBase; nearly every member here reads it.
        /// </summary>
        protected readonly CameraSettingBase _setting;

        private ulong _imageOKNumber;
        private ulong _imageNGNumber;

        public IBitmap Bitmap
        {
            get => _bitmap;
            // Only UpdateImage sets this, and only on the main dispatcher thread, so the change
            // notification is raised on the UI thread.
            private set
            {
                if (_bitmap != value)
                {
                    _bitmap = value;
                    RaisePropertyChanged(nameof(Bitmap));
                }
            }
        }

        public IImageSource Image
        {
            get => _image;
            private set
            {
                if (_image != value)
                {
                    _image = value;
                    RaisePropertyChanged(nameof(Image));
                }
            }
        }

        public bool IsVideoing
        {
            get => _isVideoing;
            // The setter also switches the video button's text key, so the button reads "close"
            // while video runs and "open" otherwise.
            private set
            {
                if (_isVideoing != value)
                {
                    _isVideoing = value;
                    OpenVideoCommand.Description = value ? "Camera.CloseVideo" : "Camera.OpenVideo";

                    RaisePropertyChanged(nameof(IsVideoing));
                }
            }
        }

        public ButtonCommand OpenVideoCommand { get; }

        public ButtonCommand SnapImageCommand { get; }

        public ButtonCommand SaveImageCommand { get; }

        public ButtonCommand RefreshSNCommand { get; }

        private void OnOpenVideoCommandExecuted(object obj)
        {
            // One command toggles video: it stops when video is running and starts otherwise,
            // inside a modal action.
            _modalActionService.DoModalAction(() =>
            {
                if (IsVideoing)
                {
                    StopVideo();
                }
                else
                {
                    StartVideo();
                }

                // Every command handler here ends its modal action with this same dispatcher wait.
                ServiceManager.MainDispatcher.UnsafeWait(0.15d, VDispatcherPriority.Background, true);
            });
        }

        protected virtual void OnCloseVideoCommandExecuted(object obj) { }

        private void OnSnapImageCommand(object obj)
        {
            _modalActionService.DoModalAction(() =>
            {
                // Grabs a single frame using the exposure-based timeout in Snap().
                Snap();

                ServiceManager.MainDispatcher.UnsafeWait(0.15d, VDispatcherPriority.Background, true);
            });

            // Runs after the modal action so that SaveImageCommand, which needs a non-null bitmap,
            // becomes enabled once the first frame is shown.
            UpdateControlState();
        }

        private void OnSaveImageCommandExecuted(object obj)
        {
            _modalActionService.DoModalAction(() =>
            {
                Save();

                ServiceManager.MainDispatcher.UnsafeWait(0.15d, VDispatcherPriority.Background, true);
            });
        }

        private void OnRefreshSnExecuted(object obj)
        {
            _modalActionService.DoModalAction(() =>
            {
                // Shows a loading wizard and starts InnerRefreshSN as its action; the wizard is
                // closed by that task, not here.
                _wizardManager.Startup("Loading", TranslateHelper.Translate("Camera.LoadingEnumerateDevices"), () => InnerRefreshSN(), double.NaN, WizardButtonEnum.Ok, true);
            });
        }

        private void InnerRefreshSN()
        {
            // The enumeration runs as a named task so that the wizard on the main thread can keep
            // showing while the device list is rebuilt.
            ServiceManager.Instance.GetService<Core.UtilityService.ITaskManager>().StartNewTaskProxy("RefreshCameraSN", () =>
            {
                var stopwatch = Core.Times.CpuClock.Now;

                try
                {
                    Visitor.UpdateCameras();

                    // Keeps the wizard up for about 800 ms in all: if TotalMilliSeconds is 300 the
                    // task sleeps 500; at 795 the remainder is 5, which is not above 10, so it
                    // does not sleep; past 800 the value is negative and it does not sleep.
                    var remainingTime = (int)(800 - stopwatch.TotalMilliSeconds);
                    if (remainingTime > 10)
                    {
                        Thread.Sleep(remainingTime);
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    // In finally so that the wizard closes even when UpdateCameras throws.
                    _wizardManager.Close();
                }

                // UpdateSn touches view models, so it is posted to the main dispatcher instead of
                // running on the task's thread; it runs even when enumeration failed.
                ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Normal, new Action(this.UpdateSn));
            });
        }

        protected override void DoMount()
        {
            base.DoMount();

            // Fills the serial number list before anything else, so the saved serial number can be
            // selected again.
            UpdateSn();

            // Removing before adding keeps a single subscription if the view model is mounted more
            // than once.
            Camera.ImageArrived -= Camera_ImageArrived;
            Camera.ImageArrived += Camera_ImageArrived;

            // Pulls exposure, gain and gamma from the device only when it is already open.
            if (Camera.Status == DeviceStatus.Opened)
            {
                LoadParamFromDevice();
            }

            // Sets ZoomMode to Fill so the image fits its container each time the view is mounted.
            RestoreLayout();
        }

        protected override void DoUnmount()
        {
            base.DoUnmount();

            // Video has to stop before the view goes away, because the loop thread would otherwise
            // keep snapping into an unmounted view model.
            if (IsVideoing)
            {
                StopVideo();
            }

            Camera.ImageArrived -= Camera_ImageArrived;

            BackupLayout();
        }

        /// <summary>
        /// Overwrites the saved exposure, gain and gamma with the values the open camera reports,
        /// then refreshes their three boxes; when the visitor is not open nothing changes.
        /// </summary>
        private void LoadParamFromDevice()
        {
            // 使用相机实际参数
            if (Visitor.IsOpen)
            {
                _setting.Exposure = GetParamValue<double>(DeviceParameterEnum.Exposure);
                _setting.Gain = GetParamValue<double>(DeviceParameterEnum.Gain);
                _setting.Gamma = GetParamValue<double>(DeviceParameterEnum.Gamma);

                Exposure.RaiseValue();
                Gain.RaiseValue();
                Gamma.RaiseValue();
            }
        }

        protected void UpdateSn()
        {
            // Captured first because the selection handler, if it fired during the list update,
            // could rewrite _setting.SN.
            var sn = _setting.SN;
            // A null array means the device list could not be read, which clears the list below;
            // an empty array means no camera was found.
            var cameraInfos = GetParamValue<IVPCameraInfo[]>(DeviceParameterEnum.AllCameraInfo);
            if (cameraInfos != null)
            {
                // Unhooked while the list is rebuilt so that repopulating and reselecting items
                // does not open or close the camera.
                SN.SelectItemChanged -= OnSNSelectItemChanged;

                // The saved serial number is reselected only when UpdateCameraInfos returns true
                // and a serial number is stored.
                if (SN.UpdateCameraInfos(cameraInfos) && !string.IsNullOrEmpty(sn))
                {
                    SN.SelectedCameraItem(sn);
                }

                SN.SelectItemChanged += OnSNSelectItemChanged;

                // With no cameras found, the handler is called by hand so the saved serial number
                // becomes empty and the visitor is closed, since no selection event would do it.
                if (cameraInfos.Length == 0)
                {
                    OnSNSelectItemChanged(null, null);
                }
            }
            else
            {
                SN.UpdateItems(Array.Empty<ElementViewModelBase>());
            }

            // Runs on both paths so that SN, refresh and the other controls match the new list.
            UpdateControlState();
        }

        /// <summary>
        /// Rebuilds the pixel format list only when the open camera supports pixel formats and its
        /// list differs from the one shown; an unchanged list leaves the selection alone.
        /// </summary>
        protected void UpdatePixelFormats()
        {
            var cameraFeatures = Visitor.CameraFeatures;
            if (Visitor.IsOpen && cameraFeatures.PixelFormat.IsSupported)
            {
                var pixelFormat = _setting.Format;
                var items = cameraFeatures.PixelFormat.Values.ToArray();
                if (PixelFormat.Items == null || !items.SequenceEqual(PixelFormat.Items))
                {
                    PixelFormat.UpdateItems(items);
                    // Prefers the saved format when the camera offers it; otherwise it shows the
                    // camera's current format, and if that is empty too the selection is not set.
                    if (!string.IsNullOrEmpty(pixelFormat) && items.Contains(pixelFormat))
                    {
                        PixelFormat.SelectedItem = pixelFormat;
                    }
                    else
                    {
                        var value = GetParamValue<string>(DeviceParameterEnum.CurrentFormat);
                        if (!string.IsNullOrEmpty(value))
                        {
                            PixelFormat.SelectedItem = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs when the user picks a serial number: it stores the choice, opens or closes the
        /// camera, and refreshes every control from the device.
        /// </summary>
        private void OnSNSelectItemChanged(object sender, EventArgs e)
        {
            var cameraInfo = SN.SelectedItem?.GetValue() as IVPCameraInfo;
            var sn = cameraInfo?.SN;

            // A different serial number marks the setting as a first connect; the flag is only
            // ever set to true here, never cleared.
            if (_setting.SN != sn)
            {
                if (!_setting.IsFirstConnect)
                {
                    _setting.IsFirstConnect = true;
                }
            }

            // A null serial number, from an empty selection, is stored as an empty string.
            _setting.SN = sn ?? string.Empty;

            if (!string.IsNullOrEmpty(sn))
            {
                // When opening fails, the device's last error message is shown, or "Open Failed"
                // if it has none, and the method returns early, so visibility, ranges and values
                // keep their earlier state.
                if (!Visitor.Open(sn))
                {
                    Visitor.GetParamValue(DeviceParameterEnum.LastErrorMessgae, out string message);
                    if (!string.IsNullOrEmpty(message))
                    {
                        if (RunningLog.IsDebugEnable)
                        {
                            RunningLog.WriteDebug(VPModule.Presentation, DisplayName.Value ?? "", nameof(UpdateMessage), message);
                        }

                        UpdateMessage(message, MessageLevel.Error);
                    }
                    else
                    {
                        UpdateMessage("Open Failed", MessageLevel.Error);
                    }

                    return;
                }
            }
            else
            {
                // An empty selection closes the visitor, and the refresh below then runs against a
                // closed camera.
                Visitor.Close();
            }

            // Visibility comes first, then the pixel format list and choice selections, then the
            // values, ranges and the saved transform, and finally control state.
            UpdateCameraFeatureControlVisible();

            UpdatePixelFormats();

            UpdateChoiceSelectedItem();

            RaiseAllValues();

            LoadParamRange();

            SetTransform(_setting.CropRegion.Transform);

            UpdateControlState();
        }

        /// <summary>
        /// Stores the chosen format in the settings whether or not the device accepts it; ranges
        /// are reloaded only when the device reports success.
        /// </summary>
        private void OnPixelFormatsSelectItemChanged(object sender, EventArgs e)
        {
            var value = PixelFormat.SelectedItem;
            _setting.Format = value;

            if (!string.IsNullOrEmpty(value) && Visitor.SetParamValue(DeviceParameterEnum.CurrentFormat, value) == ParamResultEnum.Success)
            {
                LoadParamRange();
            }
        }

        /// <summary>
        /// Does nothing while video is already running; otherwise it starts grabbing and launches
        /// the loop thread only if the visitor reports that it is grabbing.
        /// </summary>
        protected virtual void StartVideo()
        {
            if (IsVideoing)
            {
                return;
            }

            Visitor.StartGrabbing();

            if (Visitor.IsGrabbing)
            {
                // Set before the thread is created because the loop runs only while _isVideoing is
                // true; in the other order the thread could end at once.
                IsVideoing = true;
                _videoThread = ThreadManager.Create("Camera.Videoing", Snap);

                UpdateMessage("", MessageLevel.Information);
            }
            else
            {
                // Failure is reported at Information level and leaves IsVideoing false.
                UpdateMessage("OpenVideo Failed", MessageLevel.Information);
            }

            UpdateControlState();
        }

        /// <summary>
        /// Clearing IsVideoing first makes the loop thread leave on its next check, then grabbing
        /// is stopped; the call does not wait for the thread to end.
        /// </summary>
        protected virtual void StopVideo()
        {
            if (IsVideoing)
            {
                IsVideoing = false;
                Visitor.StopGrabbing();
            }

            UpdateControlState();
        }

        /// <summary>
        /// Loop run by the video thread: every pass checks device status, open, connected and
        /// grabbing in that order, logs the first failed check and stops, otherwise snaps one frame
        /// and sleeps GrabVideoInterval. It always returns 0.
        /// </summary>
        protected uint Snap(object state)
        {
            // Reads the field, not the property, and sees StopVideo or OnDeviceStatusChanged clear
            // it.
            while (_isVideoing)
            {
                if (Device.Status != DeviceStatus.Opened)
                {
                    RunningLog.WriteError(VPModule.Presentation, "ViewModel", "Camera", "0x0070003A", $"[Camera][Video]{Device.DisplayName} Status={Device.Status}");
                    break;
                }
                else if (!Visitor.IsOpen)
                {
                    RunningLog.WriteError(VPModule.Presentation, "ViewModel", "Camera", "0x0070003A", $"[Camera][Video]{Device.DisplayName} Visitor IsOpen={Visitor.IsOpen}");
                    break;
                }
                else if (!Visitor.IsConnected)
                {
                    RunningLog.WriteError(VPModule.Presentation, "ViewModel", "Camera", "0x0070003A", $"[Camera][Video]{Device.DisplayName} Visitor IsConnected={Visitor.IsConnected}");
                    break;
                }
                else if (!Visitor.IsGrabbing)
                {
                    RunningLog.WriteError(VPModule.Presentation, "ViewModel", "Camera", "0x0070003A", $"[Camera][Video]{Device.DisplayName} Visitor IsGrabbing={Visitor.IsGrabbing}");
                    break;
                }

                Snap();

                if (GrabVideoInterval > 0)
                {
                    Thread.Sleep(GrabVideoInterval);
                }
            }

            return 0;
        }

        /// <summary>
        /// Grabs one frame and passes it on. The argument is the saved exposure divided by 1e3,
        /// truncated to uint, plus 5000; for an exposure of 20000 that is 20 + 5000 = 5020, and for
        /// 1500.7 it is 1 + 5000 = 5001.
        /// </summary>
        protected virtual void Snap()
        {
            var imageData = Camera.Snap((uint)(_setting.Exposure / 1e3) + 5000);
            UpdateImageData(imageData);
        }

        protected virtual void Save()
        {
            // Does nothing when no frame has been shown yet.
            if (_bitmap != null)
            {
                // The dialog starts at the desktop folder, and SaveFile writes the chosen path
                // back into folderPath through ref.
                var folderPath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                // Mono8 bitmaps get the 8-bit gray BMP filter and all other formats the 24-bit RGB
                // one.
                if (DialogUtilities.SaveFile(ref folderPath, _bitmap.Format == Core.PixelFormat.Mono8 ? "8Gray(*.bmp)|*.bmp" : "24RGB(*.bmp)|*.bmp", null))
                {
                    var imageStorageService = ServiceManager.Instance.GetService<IImageStorageService>();
                    {
                        var imageFormat = ImageFormat.Bitmap;
                        var imageInfo = new ImageInfo()
                        {
                            FilePath = folderPath,
                            ImageFormat = imageFormat,
                            Bitmap = _bitmap,
                            CanDisposeBitmap = false
                        };
                        imageStorageService.Save(imageInfo, true);
                    }
                }
            }
        }

        /// <summary>
        /// Counts good and lost frames: a frame is good only when the grab succeeded and it
        /// converted to a bitmap; a failed grab or a null conversion both count as lost.
        /// </summary>
        protected virtual void UpdateImageData(IImageData imageData, bool disposeImage = true)
        {
            if (imageData.IsSuccess)
            {
                var bitmap = IImageDataToIBitmap(imageData);
                if (bitmap != null)
                {
                    UpdateImage(bitmap, disposeImage);
                    // The counters are never reset here, so they keep running across video
                    // sessions for the life of this view model.
                    this._imageOKNumber++;
                }
                else
                {
                    this._imageNGNumber++;
                }
            }
            else
            {
                this._imageNGNumber++;
            }

            // Three good frames and one failure show "OK:3Lost:1".
            UpdateGrabImageInfo($"OK:{this._imageOKNumber}Lost:{this._imageNGNumber}");
        }

        /// <summary>
        /// Only BayerRG8 data is converted here; every other type returns null and so counts as
        /// lost, unless a subclass overrides this.
        /// </summary>
        protected virtual IBitmap IImageDataToIBitmap(IImageData imageData)
        {
            if (imageData.Type == ImageType.BayerRG8)
            {
                return _imageService.ImageDataToBitmap(imageData);
            }

            return null;
        }

        protected virtual void UpdateGrabImageInfo(string message)
        {
            // Invoke, not BeginInvoke, so the loop thread waits until the label has been updated.
            ServiceManager.MainDispatcher.Invoke(() =>
            {

                GrabImageInfo.IsVisible = !string.IsNullOrEmpty(message);
                GrabImageInfo.Description = message;
            });
        }

        /// <summary>
        /// Frames arriving while the visitor is disconnected are dropped.
        /// </summary>
        protected void UpdateImage(IBitmap bitmap, bool disposeImage = true)
        {
            if (!Visitor.IsConnected)
            {
                return;
            }

            // Already on the UI thread, the bitmap is assigned directly; otherwise the method
            // calls itself through the main dispatcher, and that second call takes this branch.
            if (ServiceManager.MainDispatcher.CheckAccess())
            {
                Bitmap = bitmap;
                return;
            }

            ServiceManager.MainDispatcher.Invoke<IBitmap, bool>(this.UpdateImage, bitmap, disposeImage);
        }

        #region update control state

        /// <summary>
        /// Recomputes every control's enabled state from the visitor's open, connected,
        /// reconnecting and grabbing flags, the three trigger flags in the settings, IsRuntime and
        /// whether a bitmap exists, then lets the base class finish.
        /// </summary>
        public override void UpdateControlState()
        {
            var isOpen = Visitor.IsOpen;
            var isConnected = Visitor.IsConnected;
            var isReconnecting = Visitor.IsReconnecting;
            var isGrabbing = Visitor.IsGrabbing;
            var isHardTrigger = _setting.IsHardTrigger;
            var isAcquisitionStart = _setting.IsAcquisitionStart;
            var isLineStart = _setting.IsLineStart;
            // Any one of hard trigger, acquisition start or line start counts as trigger mode.
            var isTriggerMode = isHardTrigger | isAcquisitionStart | isLineStart;

            // The serial number can only change while the camera is neither connected nor
            // reconnecting.
            SN.IsEnabled = !isConnected && !isReconnecting;
            PixelFormat.IsEnabled = isConnected && !isGrabbing;

            // Exposure is editable only while auto exposure is Off.
            Exposure.IsEnabled = isConnected && _setting.AutoExposureType == CameraExposureAutoEnum.Off;
            Gain.IsEnabled = isConnected;
            Gamma.IsEnabled = isConnected;
            TargetBrightness.IsEnabled = isConnected;
            GrabberInterval.IsEnabled = isOpen;
            // Crop values and transform are locked while grabbing or in any trigger mode.
            CropX.IsEnabled = isConnected && !isGrabbing && !isTriggerMode;
            CropY.IsEnabled = isConnected && !isGrabbing && !isTriggerMode;
            CropWidth.IsEnabled = isConnected && !isGrabbing && !isTriggerMode;
            CropHeight.IsEnabled = isConnected && !isGrabbing && !isTriggerMode;
            Transform.IsEnabled = isConnected && !isGrabbing && !isTriggerMode;
            IsHardTrigger.IsEnabled = isConnected;
            HardImageNum.IsEnabled = isConnected;
            HardTriggerActivation.IsEnabled = isConnected;
            HardTriggerSource.IsEnabled = isConnected;
            HardTriggerDelay.IsEnabled = isConnected;
            LineDebouncerTime.IsEnabled = isConnected;
            IsLineStart.IsEnabled = isConnected;
            IsStroboscopicPhoto.IsEnabled = isConnected;
            IsAcquisitionStart.IsEnabled = isConnected;
            AcquisitionFrequency.IsEnabled = isAcquisitionStart && isConnected;
            StroboscopicOutput.IsEnabled = isConnected;
            AutoExposureType.IsEnabled = isConnected;
            IsWhiteBalance.IsEnabled = isConnected;
            AOIX.IsEnabled = isConnected && !isGrabbing;
            AOIY.IsEnabled = isConnected && !isGrabbing;
            AOIWidth.IsEnabled = isConnected && !isGrabbing;
            AOIHeight.IsEnabled = isConnected && !isGrabbing;

            // Manual video, snap and save are blocked in trigger mode and at runtime; snap and
            // save also need grabbing to be stopped, and save needs a shown frame.
            OpenVideoCommand.IsEnabled = !isTriggerMode && isConnected && !IsRuntime;
            SnapImageCommand.IsEnabled = !isTriggerMode && isConnected && !isGrabbing && !IsRuntime;
            SaveImageCommand.IsEnabled = !isTriggerMode && isConnected && !isGrabbing && !IsRuntime && _bitmap != null;

            ShowCrossCommand.IsEnabled = isConnected && !IsRuntime;
            ShowMouseLocationCommand.IsEnabled = isConnected && !IsRuntime;
            ResetSizeCommand.IsEnabled = isConnected && !IsRuntime;
            FitContainerCommand.IsEnabled = isConnected && !IsRuntime;
            FitScreenCommand.IsEnabled = isConnected && !IsRuntime;

            RefreshSNCommand.IsEnabled = !isConnected && !IsRuntime;
            // The refresh button next to the list is enabled only when both the refresh command
            // and the serial number list are enabled.
            SnRefresh.IsEnabled = RefreshSNCommand.IsEnabled && SN.IsEnabled;

            ReConnectInterval.IsEnabled = !IsRuntime;
            ReConnectTimes.IsEnabled = !IsRuntime;

            base.UpdateControlState();
        }

        protected override void OnDeviceStatusChanged()
        {
            base.OnDeviceStatusChanged();

            UpdateCameraFeatureControlVisible();
            LoadParamRange();
            UpdatePixelFormats();
            // The saved crop region is pushed to the camera only on the change into Opened, not on
            // every status event while it stays open.
            if (Device.Status == DeviceStatus.Opened && _lastDeviceStatus != DeviceStatus.Opened)
            {
                SetCropToCamera();
            }
            UpdateControlState();
            RaiseAllValues();

            // When the device stops grabbing on its own, IsVideoing is cleared, which also ends
            // the loop thread and resets the video button's text.
            if (IsVideoing && !Visitor.IsGrabbing)
            {
                IsVideoing = false;
            }

            // Recorded last so the transition check above compares against the previous status.
            _lastDeviceStatus = Device.Status;
        }

        protected override void OnPreDisconnected()
        {
            base.OnPreDisconnected();

            // Video stops before the base class disconnects, so the loop does not snap from a
            // camera that is going away.
            if (IsVideoing)
            {
                StopVideo();
            }
        }

        private void Camera_ImageArrived(object sender, ImageArrivedEventArgs e)
        {
            // Event frames are passed with disposeImage false, unlike the snap path, which uses
            // the default of true.
            UpdateImageData(e.ImageData, false);
        }

        /// <summary>
        /// Matches each enum choice to the saved setting by comparing item values; the stroboscopic
        /// output list compares the items themselves. With no match, FirstOrDefault leaves the
        /// selection null.
        /// </summary>
        private void UpdateChoiceSelectedItem()
        {
            HardTriggerSource.SelectedItem = HardTriggerSource.Items.FirstOrDefault(x => x.Value.Equals(_setting.HardTriggerSource));
            HardTriggerActivation.SelectedItem = HardTriggerActivation.Items.FirstOrDefault(x => x.Value.Equals(_setting.HardTriggerActivation));
            AutoExposureType.SelectedItem = AutoExposureType.Items.FirstOrDefault(x => x.Value.Equals(_setting.AutoExposureType));
            StroboscopicOutput.SelectedItem = StroboscopicOutput.Items.FirstOrDefault(x => x.Equals(_setting.StroboscopicOutput));
        }
        #endregion

        #region show cross command

        public double TranslateX
        {
            get => _translateX;
            set
            {
                if (_translateX != value)
                {
                    _translateX = value;
                    RaisePropertyChanged(nameof(TranslateX));
                }
            }
        }

        public double TranslateY
        {
            get => _translateY;
            set
            {
                if (_translateY != value)
                {
                    _translateY = value;
                    RaisePropertyChanged(nameof(TranslateY));
                }
            }
        }

        public double Zoom
        {
            get => _zoom;
            set
            {
                if (_zoom != value)
                {
                    _zoom = value;
                    RaisePropertyChanged(nameof(Zoom));
                }
            }
        }

        public ZoomMode ZoomMode
        {
            get => _zoomMode;
            // Unlike the other view properties, this raises a change even for the same value, so
            // setting Fill again still reaches the view.
            set
            {
                _zoomMode = value;
                RaisePropertyChanged(nameof(ZoomMode));
            }
        }

        public ToggleCommand ShowMouseLocationCommand { get; }

        public ToggleCommand ShowCrossCommand { get; }

        public ButtonCommand FitContainerCommand { get; }

        public ButtonCommand ResetSizeCommand { get; }
        public ButtonCommand FitScreenCommand { get; }

        protected virtual void OnFitScreenCommandExecuted(object obj) { }

        protected virtual void OnResetSizeCommandExecuted(object obj)
        {
            // Original zoom mode.
            ZoomMode = ZoomMode.Original;
        }

        protected virtual void OnFitContainerCommandExecuted(object obj)
        {
            // Fill zoom mode.
            ZoomMode = ZoomMode.Fill;
        }

        protected virtual void OnShowCrossCommandExecuted(object obj) { }

        protected virtual void OnShowMouseLocationCommandExecuted(object obj) { }

        public void BackupLayout()
        {
        }

        public void RestoreLayout()
        {
            // Sets Fill on every mount.
            ZoomMode = ZoomMode.Fill;
        }
        #endregion

        #region sn
        /// <summary>
        /// The constructor takes an ICamera, so this cast matches the device that was passed in.
        /// </summary>
        public ICamera Camera => (ICamera)Device;
        protected CameraSettingBase Setting => _setting;
        /// <summary>
        /// Hides the base Visitor with a cast to ICameraVisitor; the cast throws if the base
        /// visitor is of another type.
        /// </summary>
        public ICameraVisitor Visitor => (ICameraVisitor)base.Visitor;

        public CameraSNChoiceHeaderViewModel SN { get; }

        public ButtonWithHeaderContentViewModel SnRefresh { get; }
        public StringChoiceHeaderViewModel PixelFormat { get; }
        #endregion

        #region general parameters

        public DoubleTextBoxHeaderViewModel Exposure { get; }

        public DoubleTextBoxHeaderViewModel Gain { get; }

        public DoubleTextBoxHeaderViewModel Gamma { get; }

        public DoubleTextBoxHeaderViewModel TargetBrightness { get; }

        public IntTextBoxHeaderViewModel GrabberInterval { get; }

        public CheckBoxHeaderViewModel IsWhiteBalance { get; }

        public DoubleTextBoxHeaderViewModel LineDebouncerTime { get; }
        #endregion

        #region crop parameters
        public IntTextBoxHeaderViewModel CropX { get; }
        public IntTextBoxHeaderViewModel CropY { get; }
        public IntTextBoxHeaderViewModel CropWidth { get; }
        public IntTextBoxHeaderViewModel CropHeight { get; }
        public EnumSettableChoiceHeaderViewModel Transform { get; }
        public IntTextBoxHeaderViewModel AOIX { get; }
        public IntTextBoxHeaderViewModel AOIY { get; }
        public IntTextBoxHeaderViewModel AOIWidth { get; }
        public IntTextBoxHeaderViewModel AOIHeight { get; }
        #endregion

        #region auto exposure

        public EnumSettableChoiceHeaderViewModel AutoExposureType { get; }
        #endregion

        #region hard trigger

        public CheckBoxHeaderViewModel IsHardTrigger { get; }
        public IntTextBoxHeaderViewModel HardImageNum { get; }
        public DoubleTextBoxHeaderViewModel HardTriggerDelay { get; }
        public EnumSettableChoiceHeaderViewModel HardTriggerSource { get; }
        public EnumSettableChoiceHeaderViewModel HardTriggerActivation { get; }
        #endregion

        #region acquisition start

        public CheckBoxHeaderViewModel IsAcquisitionStart { get; }
        public DoubleTextBoxHeaderViewModel AcquisitionFrequency { get; }
        #endregion

        #region line trigger

        public CheckBoxHeaderViewModel IsLineStart { get; }
        #endregion

        #region stroboscopic photo

        public CheckBoxHeaderViewModel IsStroboscopicPhoto { get; }
        public StringSettableChoiceHeaderViewModel StroboscopicOutput { get; }
        #endregion

        #region reconnect

        public IntTextBoxHeaderViewModel ReConnectInterval { get; }

        public IntTextBoxHeaderViewModel ReConnectTimes { get; }
        #endregion

        #region group

        public GroupHeaderControlViewModel GeneralGroup { get; }
        public GroupHeaderControlViewModel HardTriggerGroup { get; }
        public GroupHeaderControlViewModel ReConnectGroup { get; }
        public GroupHeaderControlViewModel StroboscopicPhotoGroup { get; }
        public GroupHeaderControlViewModel CropGroup { get; }
        public GroupHeaderControlViewModel AutoExposureGroup { get; }
        #endregion

        #region trigger

        public HeaderPanelViewModel TriggerSelector { get; }
        #endregion

        public CameraViewModelBase(ICamera deviceEntity) : base(deviceEntity)
        {
            // Services are fetched once here, and the members below depend on them and on
            // _setting.
            _setting = Device.Setting as CameraSettingBase;
            _imageService = ServiceManager.Instance.GetService<IImageService>();
            _modalActionService = ServiceManager.Instance.GetService<IModalActionService>();
            _wizardManager = ServiceManager.Instance.GetService<IWizardManager>();

            // The image source is created from the image service with a null argument.
            _tempImageSource = _imageService.CreateImageSource(null);

            OpenVideoCommand = new ButtonCommand("Camera.OpenVideo", OnOpenVideoCommandExecuted);
            SnapImageCommand = new ButtonCommand("Camera.SnapImage", OnSnapImageCommand);
            SaveImageCommand = new ButtonCommand("Camera.SaveImage", OnSaveImageCommandExecuted);
            RefreshSNCommand = new ButtonCommand("Camera.Refresh", OnRefreshSnExecuted)
            {
                Icon = IconEnum.REFRESH
            };

            ShowMouseLocationCommand = new ToggleCommand("Camera.ShowMouseLocation", OnShowMouseLocationCommandExecuted);
            ShowCrossCommand = new ToggleCommand("Camera.ShowCross", OnShowCrossCommandExecuted);
            FitContainerCommand = new ButtonCommand("Camera.FitContainer", OnFitContainerCommandExecuted);
            FitScreenCommand = new ButtonCommand("Camera.FitScreen", OnFitScreenCommandExecuted);
            ResetSizeCommand = new ButtonCommand("Camera.OriginalSize", OnResetSizeCommandExecuted);

            #region create view models

            SN = new CameraSNChoiceHeaderViewModel("Camera.SN");
            // SnRefresh wraps the SN list together with the refresh command, so the list and its
            // button are shown as a single row.
            SnRefresh = new ButtonWithHeaderContentViewModel("Camera.SN", RefreshSNCommand, SN);

            PixelFormat = new StringChoiceHeaderViewModel("Camera.PixelFormats");
            // Each parameter box gets a setter that writes to the device and a getter that reads
            // from _setting, so what is shown is always the saved setting.
            Exposure = new DoubleTextBoxHeaderViewModel("Camera.Exposure", SetExposure, GetExposure) { InputControl = NumbericInputControlEnum.NumbericInput, NumberOfDigits = 2 };
            Gain = new DoubleTextBoxHeaderViewModel("Camera.Gain", SetGain, GetGain) { InputControl = NumbericInputControlEnum.NumbericInput, NumberOfDigits = 2 };
            Gamma = new DoubleTextBoxHeaderViewModel("Camera.Gamma", SetGamma, GetGamma) { InputControl = NumbericInputControlEnum.NumbericInput, NumberOfDigits = 2 };
            TargetBrightness = new DoubleTextBoxHeaderViewModel("Camera.Brightness", SetBrightness, GetBrightness) { InputControl = NumbericInputControlEnum.NumbericInput, NumberOfDigits = 1 };

            GrabberInterval = new IntTextBoxHeaderViewModel("Camera.GrabberInterval", SetGrabberInterval, GetGrabberInterval) { InputControl = NumbericInputControlEnum.NumbericInput };
            CropX = new IntTextBoxHeaderViewModel("Camera.CropX", SetCropX, GetCropX) { InputControl = NumbericInputControlEnum.NumbericInput };
            CropY = new IntTextBoxHeaderViewModel("Camera.CropY", SetCropY, GetCropY) { InputControl = NumbericInputControlEnum.NumbericInput };
            CropWidth = new IntTextBoxHeaderViewModel("Camera.CropWidth", SetCropWidth, GetCropWidth) { InputControl = NumbericInputControlEnum.NumbericInput };
            CropHeight = new IntTextBoxHeaderViewModel("Camera.CropHeight", SetCropHeight, GetCropHeight) { InputControl = NumbericInputControlEnum.NumbericInput };
            Transform = new EnumSettableChoiceHeaderViewModel("Camera.Transform", typeof(CameraTransformEnum), SetTransform, GetTransform);
            // The three trigger modes use check boxes with content and are grouped under
            // TriggerSelector below.
            IsHardTrigger = new CheckBoxWithContentHeaderViewModel("Camera.IsHardTrigger", SetIsHardTrigger, GetIsHardTrigger);
            HardImageNum = new IntTextBoxHeaderViewModel("Camera.HardTriggerNum", SetHardImageNum, GetHardImageNum) { InputControl = NumbericInputControlEnum.NumbericInput };
            HardTriggerSource = new EnumSettableChoiceHeaderViewModel("Camera.TriggerSource", typeof(CameraTriggerSourceEnum), SetTriggerSource, GetTriggerSource);
            HardTriggerActivation = new EnumSettableChoiceHeaderViewModel("Camera.TriggerMode", typeof(CameraTriggerActivationEnum), SetTriggerActivation, GetTriggerActivation);
            HardTriggerDelay = new DoubleTextBoxHeaderViewModel("Camera.HardTriggerDelay", SetHardTriggerDelay, GetHardTriggerDelay) { InputControl = NumbericInputControlEnum.NumbericInput, NumberOfDigits = 1 };
            IsWhiteBalance = new CheckBoxHeaderViewModel("Camera.IsWhiteBalance", SetIsWhiteBalance, GetIsWhiteBalance);
            LineDebouncerTime = new DoubleTextBoxHeaderViewModel("Camera.FilterWidth", SetLineDebouncerTime, GetLineDebouncerTime) { InputControl = NumbericInputControlEnum.NumbericInput, NumberOfDigits = 1 };
            AOIX = new IntTextBoxHeaderViewModel("Camera.AOIX", SetAOIX, GetAOIX) { InputControl = NumbericInputControlEnum.NumbericInput };
            AOIY = new IntTextBoxHeaderViewModel("Camera.AOIY", SetAOIY, GetAOIY) { InputControl = NumbericInputControlEnum.NumbericInput };
            AOIWidth = new IntTextBoxHeaderViewModel("Camera.AOIWidth", SetAOIWidth, GetAOIWidth) { InputControl = NumbericInputControlEnum.NumbericInput };
            AOIHeight = new IntTextBoxHeaderViewModel("Camera.AOIHeight", SetAOIHeight, GetAOIHeight) { InputControl = NumbericInputControlEnum.NumbericInput };
            AutoExposureType = new EnumSettableChoiceHeaderViewModel("Camera.AutoExposureType", typeof(CameraExposureAutoEnum), SetAutoExposureType, GetAutoExposureType);
            IsAcquisitionStart = new CheckBoxWithContentHeaderViewModel("Camera.IsAcquisitionStart", SetIsAcquisitionStart, GetIsAcquisitionStart);
            AcquisitionFrequency = new DoubleTextBoxHeaderViewModel("Camera.AcquisitionFrequency", SetAcquisitionFrequency, GetAcquisitionFrequency) { InputControl = NumbericInputControlEnum.NumbericInput, NumberOfDigits = 1 };
            IsLineStart = new CheckBoxWithContentHeaderViewModel("Camera.IsLineStart", SetIsLineStart, GetIsLineStart);
            IsStroboscopicPhoto = new CheckBoxHeaderViewModel("Camera.IsStroboscopicPhoto", SetIsStroboscopicPhoto, GetIsStroboscopicPhoto);
            // Starts empty; LoadParamRange fills the list from the camera's stroboscopic feature
            // once the camera is open.
            StroboscopicOutput = new StringSettableChoiceHeaderViewModel("Camera.StroboscopicOutput", Array.Empty<string>(), SetStroboscopicOutput, GetStroboscopicOutput);
            ReConnectTimes = new IntTextBoxHeaderViewModel("Camera.ReConnectTimes", SetReConnectTimes, GetReConnectTimes) { InputControl = NumbericInputControlEnum.NumbericInput };

            ReConnectInterval = new IntTextBoxHeaderViewModel("Camera.ReConnectInterval", SetReConnectInterval, GetReConnectInterval) { InputControl = NumbericInputControlEnum.NumbericInput };
            #endregion

            GeneralGroup = new GroupHeaderControlViewModel("Camera.GeneralGroup") { IsExpanded = true };
            HardTriggerGroup = new GroupHeaderControlViewModel("Camera.HardTriggerGroup");
            ReConnectGroup = new GroupHeaderControlViewModel("Camera.ReConnectGroup");
            StroboscopicPhotoGroup = new GroupHeaderControlViewModel("Camera.StroboscopicPhotoGroup");
            CropGroup = new GroupHeaderControlViewModel("Camera.CropGroup");
            AutoExposureGroup = new GroupHeaderControlViewModel("Camera.AutoExposureGroup");
            TriggerSelector = new HeaderPanelViewModel("Camera.TriggerSelector");

            // Subscribed only after all boxes exist, because the handler uses most of them.
            SN.SelectItemChanged += OnSNSelectItemChanged;
            PixelFormat.SelectItemChanged += OnPixelFormatsSelectItemChanged;

            #region create group

            // The order of the Add calls sets the order in which controls appear in each group.
            GeneralGroup.Add(DisplayName);
            GeneralGroup.Add(SnRefresh);
            GeneralGroup.Add(PixelFormat);
            GeneralGroup.Add(Exposure);
            GeneralGroup.Add(Gain);
            GeneralGroup.Add(Gamma);
            GeneralGroup.Add(GrabberInterval);

            TriggerSelector.Add(IsHardTrigger);
            TriggerSelector.Add(IsAcquisitionStart);
            TriggerSelector.Add(IsLineStart);
            HardTriggerGroup.Add(TriggerSelector);
            HardTriggerGroup.Add(HardImageNum);
            HardTriggerGroup.Add(HardTriggerSource);
            HardTriggerGroup.Add(HardTriggerActivation);
            HardTriggerGroup.Add(HardTriggerDelay);
            HardTriggerGroup.Add(LineDebouncerTime);
            HardTriggerGroup.Add(AcquisitionFrequency);

            ReConnectGroup.Add(ReConnectTimes);
            ReConnectGroup.Add(ReConnectInterval);

            StroboscopicPhotoGroup.Add(IsStroboscopicPhoto);
            StroboscopicPhotoGroup.Add(StroboscopicOutput);

            CropGroup.Add(CropX);
            CropGroup.Add(CropY);
            CropGroup.Add(CropWidth);
            CropGroup.Add(CropHeight);
            CropGroup.Add(Transform);

            AutoExposureGroup.Add(AutoExposureType);
            AutoExposureGroup.Add(AOIX);
            AutoExposureGroup.Add(AOIY);
            AutoExposureGroup.Add(AOIWidth);
            AutoExposureGroup.Add(AOIHeight);
            AutoExposureGroup.Add(IsWhiteBalance);
            // The auto exposure group is created and filled but starts hidden.
            AutoExposureGroup.IsVisible = false;

            // The groups are added to Items in the order they are shown.
            Items.Add(GeneralGroup);
            Items.Add(HardTriggerGroup);
            Items.Add(ReConnectGroup);
            Items.Add(StroboscopicPhotoGroup);
            Items.Add(CropGroup);
            Items.Add(AutoExposureGroup);
            #endregion

            // update ranges
            GrabberInterval.MinValue = ResourceManager.GetValue<int>("Camera", "MinGrabberInterval", 0);
            // These ranges come from the "Camera" resource section with defaults of 0 to 1024, 0
            // to 100 and 0 to 60000; they do not depend on the camera's features.
            GrabberInterval.MaxValue = ResourceManager.GetValue<int>("Camera", "MaxGrabberInterval", 1024);
            ReConnectTimes.MinValue = ResourceManager.GetValue<int>("Camera", "MinReConnectTimes", 0);
            ReConnectTimes.MaxValue = ResourceManager.GetValue<int>("Camera", "MaxReConnectTimes", 100);
            ReConnectInterval.MinValue = ResourceManager.GetValue<int>("Camera", "MinReConnectInterval", 0);
            ReConnectInterval.MaxValue = ResourceManager.GetValue<int>("Camera", "MaxReConnectInterval", 60000);

            // The second argument marks these three as supported, so their tooltips can show the
            // configured ranges.
            UpdateToolTips(GrabberInterval, true);
            UpdateToolTips(ReConnectTimes, true);
            UpdateToolTips(ReConnectInterval, true);

            DebugVm.IsVisible = false;

            // Sends the saved transform to the device once at construction.
            SetTransform(_setting.CropRegion.Transform);
        }

        #region parameter control

        protected virtual void SetBrightness(double brightness)
        {
            // The brightness that is saved is read back from the device, so a value the camera
            // adjusts is stored as adjusted.
            SetParamValue(DeviceParameterEnum.TargetBrightness, brightness, _ =>
              {
                  _setting.TargetBrightness = GetParamValue<double>(DeviceParameterEnum.TargetBrightness);
              });
        }

        protected virtual double GetBrightness()
        {
            return _setting.TargetBrightness;
        }

        protected virtual void SetExposure(double exposure)
        {
            // Here, as for gain and gamma, the callback's argument is saved rather than a value
            // read back from the device.
            SetParamValue(DeviceParameterEnum.Exposure, exposure, x =>
            {
                _setting.Exposure = x;
            });
        }

        protected virtual double GetExposure()
        {
            return _setting.Exposure;
        }

        protected virtual void SetGain(double gain)
        {
            SetParamValue(DeviceParameterEnum.Gain, gain, x =>
            {
                _setting.Gain = x;
            });
        }

        protected virtual double GetGain()
        {
            return _setting.Gain;
        }

        protected virtual void SetGamma(double gamma)
        {
            SetParamValue(DeviceParameterEnum.Gamma, gamma, x =>
            {
                _setting.Gamma = x;
            });
        }

        protected virtual double GetGamma()
        {
            return _setting.Gamma;
        }

        /// <summary>
        /// When the device takes the new X, the other three values are read back from the device
        /// and all four are saved together; the three other crop setters work the same way.
        /// </summary>
        protected virtual void SetCropX(int cropX)
        {
            SetParamValue(DeviceParameterEnum.CropX, cropX, x =>
            {
                var y = GetParamValue<int>(DeviceParameterEnum.CropY);
                var w = GetParamValue<int>(DeviceParameterEnum.CropWidth);
                var h = GetParamValue<int>(DeviceParameterEnum.CropHeight);
                UpdateCropValues(x, y, w, h);
            });
        }

        protected virtual int GetCropX()
        {
            return _setting.CropRegion.X;
        }

        protected virtual void SetCropY(int cropY)
        {
            SetParamValue(DeviceParameterEnum.CropY, cropY, x =>
            {
                var cropX = GetParamValue<int>(DeviceParameterEnum.CropX);
                var w = GetParamValue<int>(DeviceParameterEnum.CropWidth);
                var h = GetParamValue<int>(DeviceParameterEnum.CropHeight);
                UpdateCropValues(cropX, x, w, h);
            });
        }

        protected virtual int GetCropY()
        {
            return _setting.CropRegion.Y;
        }

        protected virtual void SetCropWidth(int cropWidth)
        {
            SetParamValue(DeviceParameterEnum.CropWidth, cropWidth, x =>
            {
                var cropX = GetParamValue<int>(DeviceParameterEnum.CropX);
                var cropY = GetParamValue<int>(DeviceParameterEnum.CropY);
                var h = GetParamValue<int>(DeviceParameterEnum.CropHeight);
                UpdateCropValues(cropX, cropY, x, h);
            });
        }

        protected virtual int GetCropWidth()
        {
            return _setting.CropRegion.Width;
        }

        protected virtual void SetCropHeight(int cropHeight)
        {
            SetParamValue(DeviceParameterEnum.CropHeight, cropHeight, x =>
            {
                var cropX = GetParamValue<int>(DeviceParameterEnum.CropX);
                var cropY = GetParamValue<int>(DeviceParameterEnum.CropY);
                var cropWidth = GetParamValue<int>(DeviceParameterEnum.CropWidth);
                UpdateCropValues(cropX, cropY, cropWidth, x);

            });
        }

        protected virtual int GetCropHeight()
        {
            return _setting.CropRegion.Height;
        }

        /// <summary>
        /// Writes all four values into the saved crop region, refreshes the four boxes, and reloads
        /// the crop ranges so the boxes take the limits the device now reports.
        /// </summary>
        protected void UpdateCropValues(int x, int y, int w, int h)
        {
            var cropRegion = _setting.CropRegion;

            cropRegion.X = x;
            cropRegion.Y = y;
            cropRegion.Width = w;
            cropRegion.Height = h;

            CropX.RaiseValue();
            CropY.RaiseValue();
            CropWidth.RaiseValue();
            CropHeight.RaiseValue();

            LoadCropRange();
        }

        /// <summary>
        /// Pushes the saved X, Y, width and height to the camera in that order; only the last step
        /// reads all four back and saves them, so the settings end up with what the device
        /// accepted.
        /// </summary>
        protected void SetCropToCamera()
        {
            var cropRegion = _setting.CropRegion;

            SetParamValue(DeviceParameterEnum.CropX, cropRegion.X, _ =>
            {

            });

            SetParamValue(DeviceParameterEnum.CropY, cropRegion.Y, _ =>
            {

            });

            SetParamValue(DeviceParameterEnum.CropWidth, cropRegion.Width, _ =>
            {

            });

            SetParamValue(DeviceParameterEnum.CropHeight, cropRegion.Height, _ =>
            {
                var x = GetParamValue<int>(DeviceParameterEnum.CropX);
                var y = GetParamValue<int>(DeviceParameterEnum.CropY);
                var w = GetParamValue<int>(DeviceParameterEnum.CropWidth);
                var h = GetParamValue<int>(DeviceParameterEnum.CropHeight);
                UpdateCropValues(x, y, w, h);
            });

            // Reloads the ranges even if the height step did not run its callback.
            LoadCropRange();
        }

        /// <summary>
        /// The argument is cast to CameraTransformEnum, so it must be a value of that enum; the
        /// callback saves the transform the device reports afterwards.
        /// </summary>
        protected virtual void SetTransform(System.Enum transform)
        {
            SetParamValue(DeviceParameterEnum.Transform, (CameraTransformEnum)transform, _ =>
            {
                _setting.CropRegion.Transform = GetParamValue<CameraTransformEnum>(DeviceParameterEnum.Transform);
            });
        }

        protected virtual System.Enum GetTransform()
        {
            return _setting.CropRegion.Transform;
        }

        /// <summary>
        /// Stops video first, since trigger mode disables manual video, and sends the saved trigger
        /// source again when one is set before switching the mode.
        /// </summary>
        protected virtual void SetIsHardTrigger(bool isHardTrigger)
        {
            StopVideo();

            if (_setting.HardTriggerSource != CameraTriggerSourceEnum.None)
            {
                SetTriggerSource(_setting.HardTriggerSource);
            }

            // This call has no callback, so nothing is saved here; UpdateTriggerSelector reads the
            // device's state afterwards.
            SetParamValue(DeviceParameterEnum.HardTrigger, isHardTrigger);

            // All three trigger flags are read back, not just this one, so the three check boxes
            // show what the device actually reports.
            UpdateTriggerSelector();

            UpdateControlState();
        }

        protected virtual bool GetIsHardTrigger()
        {
            return _setting.IsHardTrigger;
        }

        protected virtual void SetHardImageNum(int hardTriggerNum)
        {
            SetParamValue(DeviceParameterEnum.HardImageNum, hardTriggerNum, x =>
            {
                _setting.HardImageNum = GetParamValue<int>(DeviceParameterEnum.HardImageNum);
            });
        }

        protected virtual int GetHardImageNum()
        {
            return _setting.HardImageNum;
        }

        protected virtual void SetTriggerSource(System.Enum triggerSourceEnum)
        {
            var triggerSource = (CameraTriggerSourceEnum)triggerSourceEnum;

            SetParamValue(DeviceParameterEnum.HardTriggerSource, triggerSource, x =>
            {
                _setting.HardTriggerSource = GetParamValue<CameraTriggerSourceEnum>(DeviceParameterEnum.HardTriggerSource);
            });
        }

        protected virtual System.Enum GetTriggerSource()
        {
            return _setting.HardTriggerSource;
        }

        protected virtual void SetTriggerActivation(System.Enum triggerModeEnum)
        {
            var triggerMode = (CameraTriggerActivationEnum)triggerModeEnum;

            SetParamValue(DeviceParameterEnum.HardTriggerActivation, triggerMode, x =>
            {
                _setting.HardTriggerActivation = GetParamValue<CameraTriggerActivationEnum>(DeviceParameterEnum.HardTriggerActivation);
            });
        }

        protected virtual System.Enum GetTriggerActivation()
        {
            return _setting.HardTriggerActivation;
        }

        protected virtual void SetHardTriggerDelay(double delay)
        {
            SetParamValue(DeviceParameterEnum.HardTriggerDelay, delay, x =>
            {
                _setting.HardTriggerDelay = GetParamValue<double>(DeviceParameterEnum.HardTriggerDelay);
            });
        }

        protected virtual double GetHardTriggerDelay()
        {
            return _setting.HardTriggerDelay;
        }

        protected virtual void SetGrabberInterval(int interval)
        {
            SetParamValue(DeviceParameterEnum.GrabberInterval, interval, x =>
            {
                _setting.GrabberInterval = GetParamValue<int>(DeviceParameterEnum.GrabberInterval);
            });
        }

        protected virtual int GetGrabberInterval()
        {
            return _setting.GrabberInterval;
        }

        #region stroboscopic output
        protected virtual bool GetIsStroboscopicPhoto()
        {
            return _setting.IsStroboscopicPhoto;
        }

        protected virtual void SetIsStroboscopicPhoto(bool isStroboscopicPhoto)
        {
            SetParamValue(DeviceParameterEnum.IsStroboscopicPhoto, isStroboscopicPhoto, x =>
            {
                _setting.IsStroboscopicPhoto = GetParamValue<bool>(DeviceParameterEnum.IsStroboscopicPhoto);
            });
        }
        #endregion

        /// <summary>
        /// Follows the same steps as SetIsHardTrigger for the line start flag.
        /// </summary>
        protected virtual void SetIsLineStart(bool isLineStart)
        {
            StopVideo();

            if (_setting.HardTriggerSource != CameraTriggerSourceEnum.None)
            {
                SetTriggerSource(_setting.HardTriggerSource);
            }

            SetParamValue(DeviceParameterEnum.IsLineStart, isLineStart);

            UpdateTriggerSelector();
            UpdateControlState();
        }

        protected virtual bool GetIsLineStart()
        {
            return _setting.IsLineStart;
        }

        protected virtual void SetAcquisitionFrequency(double acquisitionFrequency)
        {
            SetParamValue(DeviceParameterEnum.AcquisitionFrequency, acquisitionFrequency, x =>
            {
                _setting.AcquisitionFrequency = GetParamValue<double>(DeviceParameterEnum.AcquisitionFrequency);
            });
        }

        protected virtual double GetAcquisitionFrequency()
        {
            return _setting.AcquisitionFrequency;
        }

        /// <summary>
        /// Follows the same steps as SetIsHardTrigger for the acquisition start flag;
        /// AcquisitionFrequency is enabled only while this flag is set.
        /// </summary>
        private void SetIsAcquisitionStart(bool isAcquisitionStart)
        {
            StopVideo();

            if (_setting.HardTriggerSource != CameraTriggerSourceEnum.None)
            {
                SetTriggerSource(_setting.HardTriggerSource);
            }

            SetParamValue(DeviceParameterEnum.IsAcquisitionStart, isAcquisitionStart);
            UpdateTriggerSelector();

            UpdateControlState();
        }

        /// <summary>
        /// Copies the device's hard trigger, acquisition start and line start flags into the
        /// settings and refreshes their check boxes; UpdateControlState reads these settings to
        /// decide trigger mode.
        /// </summary>
        protected void UpdateTriggerSelector()
        {
            _setting.IsHardTrigger = GetParamValue<bool>(DeviceParameterEnum.HardTrigger);
            _setting.IsAcquisitionStart = GetParamValue<bool>(DeviceParameterEnum.IsAcquisitionStart);
            _setting.IsLineStart = GetParamValue<bool>(DeviceParameterEnum.IsLineStart);

            IsHardTrigger.RaiseValue();
            IsAcquisitionStart.RaiseValue();
            IsLineStart.RaiseValue();
        }

        protected virtual bool GetIsAcquisitionStart()
        {
            return _setting.IsAcquisitionStart;
        }

        protected virtual System.Enum GetAutoExposureType()
        {
            return _setting.AutoExposureType;
        }

        protected virtual void SetAutoExposureType(System.Enum enumValue)
        {
            var autoExposureType = (CameraExposureAutoEnum)enumValue;

            // After the device takes the new mode, the saved auto exposure type is read back and
            // the saved exposure is sent again.
            SetParamValue(DeviceParameterEnum.AutoExposureType, autoExposureType, x =>
            {
                _setting.AutoExposureType = GetParamValue<CameraExposureAutoEnum>(DeviceParameterEnum.AutoExposureType);
                SetExposure(_setting.Exposure);
            });

            // Control state is recomputed here because the Exposure box is enabled only while auto
            // exposure is Off.
            UpdateControlState();
        }

        protected virtual int GetAOIWidth()
        {
            return _setting.AOIRegion.Width;
        }

        /// <summary>
        /// Each AOI setter works like the crop setters, but reads all four values back through
        /// UpdateAOIValues.
        /// </summary>
        protected virtual void SetAOIWidth(int width)
        {
            SetParamValue(DeviceParameterEnum.AutoAOIWidth, width, x =>
            {
                UpdateAOIValues();
            });
        }

        protected virtual void SetAOIHeight(int height)
        {
            SetParamValue(DeviceParameterEnum.AutoAOIHeight, height, x =>
            {
                UpdateAOIValues();
            });
        }

        protected virtual int GetAOIHeight()
        {
            return _setting.AOIRegion.Height;
        }

        protected virtual void SetAOIY(int y)
        {
            SetParamValue(DeviceParameterEnum.AutoAOIOffsetY, y, _ =>
            {
                UpdateAOIValues();
            });
        }

        protected virtual int GetAOIY()
        {
            return _setting.AOIRegion.Y;
        }

        protected virtual void SetAOIX(int x)
        {
            SetParamValue(DeviceParameterEnum.AutoAOIOffsetX, x, _ =>
            {
                UpdateAOIValues();
            });
        }

        protected virtual int GetAOIX()
        {
            return _setting.AOIRegion.X;
        }

        /// <summary>
        /// Reads all four AOI values from the device into the saved AOI region, refreshes their
        /// boxes and reloads the AOI ranges.
        /// </summary>
        protected void UpdateAOIValues()
        {
            var aoiRegion = _setting.AOIRegion;

            aoiRegion.X = GetParamValue<int>(DeviceParameterEnum.AutoAOIOffsetX);
            aoiRegion.Y = GetParamValue<int>(DeviceParameterEnum.AutoAOIOffsetY);
            aoiRegion.Width = GetParamValue<int>(DeviceParameterEnum.AutoAOIWidth);
            aoiRegion.Height = GetParamValue<int>(DeviceParameterEnum.AutoAOIHeight);

            AOIX.RaiseValue();
            AOIY.RaiseValue();
            AOIWidth.RaiseValue();
            AOIHeight.RaiseValue();

            LoadAOIRange();
        }

        protected virtual void SetLineDebouncerTime(double lineDebouncerTime)
        {
            SetParamValue(DeviceParameterEnum.LineDebouncerTime, lineDebouncerTime, x =>
            {
                _setting.LineDebouncerTime = GetParamValue<double>(DeviceParameterEnum.LineDebouncerTime);
            });
        }

        protected virtual double GetLineDebouncerTime()
        {
            return _setting.LineDebouncerTime;
        }

        protected virtual void SetIsWhiteBalance(bool whiteBalance)
        {
            SetParamValue(DeviceParameterEnum.WhiteBalance, whiteBalance, x =>
            {
                _setting.IsWhiteBalance = GetParamValue<bool>(DeviceParameterEnum.WhiteBalance);
            });
        }

        protected virtual bool GetIsWhiteBalance()
        {
            return _setting.IsWhiteBalance;
        }

        protected virtual int GetReConnectInterval()
        {
            return _setting.ReConnectInterval;
        }

        protected virtual void SetReConnectInterval(int interval)
        {
            SetParamValue(DeviceParameterEnum.ReConnectInterval, interval,
                _ =>
                {
                    _setting.ReConnectInterval = GetParamValue<int>(DeviceParameterEnum.ReConnectInterval);
                });
        }

        protected virtual int GetReConnectTimes()
        {
            return _setting.ReConnecTimes;
        }

        protected virtual void SetReConnectTimes(int times)
        {
            // The retry count goes through SetParamValue like the camera parameters, and the value
            // the device reports is saved.
            SetParamValue(DeviceParameterEnum.ReConnecTimes, times,
                _ =>
                {
                    _setting.ReConnecTimes = GetParamValue<int>(DeviceParameterEnum.ReConnecTimes);
                });
        }

        protected virtual string GetStroboscopicOutput()
        {
            return _setting.StroboscopicOutput;
        }

        protected virtual void SetStroboscopicOutput(string output)
        {
            // Null or empty output names are ignored, so an empty or cleared list never sends an
            // empty line name to the device.
            if (string.IsNullOrEmpty(output))
            {
                return;
            }

            SetParamValue(DeviceParameterEnum.StroboscopicOutputLine, output, _ =>
                {
                    _setting.StroboscopicOutput = GetParamValue<string>(DeviceParameterEnum.StroboscopicOutputLine);
                });
        }

        #endregion
        #region parameter helper

        /// <summary>
        /// Copies minimum, maximum and increment from the camera's features into every numeric box
        /// and fills the stroboscopic output list; does nothing while the visitor is closed.
        /// </summary>
        protected void LoadParamRange()
        {
            if (!Visitor.IsOpen)
            {
                return;
            }

            var cameraFeatures = Visitor.CameraFeatures;

            LoadParamRange(Exposure, cameraFeatures.Exposure);
            LoadParamRange(Gain, cameraFeatures.Gain);
            LoadParamRange(Gamma, cameraFeatures.Gamma);
            LoadParamRange(TargetBrightness, cameraFeatures.AutoTargetValue);

            LoadParamRange(LineDebouncerTime, cameraFeatures.LineDebouncerTime);

            LoadCropRange();
            LoadAOIRange();

            LoadParamRange(HardImageNum, cameraFeatures.HardTriggerNum);
            LoadParamRange(HardTriggerDelay, cameraFeatures.HardTriggerDelay);

            LoadParamRange(AcquisitionFrequency, cameraFeatures.AcquisitionFrequency);

            LoadParamEnumValues(StroboscopicOutput, cameraFeatures.StroboscopicPhoto, _setting.StroboscopicOutput);
        }

        /// <summary>
        /// Returns early while the visitor is closed, like the AOI version below.
        /// </summary>
        protected void LoadCropRange()
        {
            if (!Visitor.IsOpen)
            {
                return;
            }

            var cameraFeatures = Visitor.CameraFeatures;

            LoadParamRange(CropX, cameraFeatures.CropX);
            LoadParamRange(CropY, cameraFeatures.CropY);
            LoadParamRange(CropWidth, cameraFeatures.CropWidth);
            LoadParamRange(CropHeight, cameraFeatures.CropHeight);
        }

        protected void LoadAOIRange()
        {
            if (!Visitor.IsOpen)
            {
                return;
            }

            var cameraFeatures = Visitor.CameraFeatures;

            LoadParamRange(AOIX, cameraFeatures.AutoAOIOffsetX);
            LoadParamRange(AOIY, cameraFeatures.AutoAOIOffsetY);
            LoadParamRange(AOIWidth, cameraFeatures.AutoAOIWidth);
            LoadParamRange(AOIHeight, cameraFeatures.AutoAOIHeight);
        }

        /// <summary>
        /// Sets MinValue before MaxValue, then the increment; tooltips are updated only for boxes
        /// that implement IToolTipViewModel and use the feature's support flag.
        /// </summary>
        protected void LoadParamRange(INumbericInputTextBoxViewModel vm, CameraRangeFeature feature)
        {
            vm.MinValue = feature.MinValue;
            vm.MaxValue = feature.MaxValue;
            vm.Increasement = feature.Increment;

            if (vm is IToolTipViewModel)
            {
                UpdateToolTips(vm, feature.IsSupported);
            }
        }

        /// <summary>
        /// Reselects the default only when the new list contains it; otherwise the selection is
        /// whatever UpdateItems leaves.
        /// </summary>
        protected virtual void LoadParamEnumValues(StringChoiceHeaderViewModel vm, CameraEnumFeature feature, string defaultValue)
        {
            vm.UpdateItems(feature.Values);
            if (!string.IsNullOrEmpty(defaultValue) && feature.Values.Contains(defaultValue))
            {
                vm.SelectedItem = defaultValue;
            }
        }

        /// <summary>
        /// Shows each control only when the camera supports its feature; crop and AOI boxes also
        /// need the crop or AOI selector feature.
        /// </summary>
        protected virtual void UpdateCameraFeatureControlVisible()
        {
            var cameraFeatures = Visitor.CameraFeatures;

            UpdateFetureControlVisible(PixelFormat, cameraFeatures.PixelFormat);
            UpdateFetureControlVisible(Exposure, cameraFeatures.Exposure);
            UpdateFetureControlVisible(Gain, cameraFeatures.Gain);
            UpdateFetureControlVisible(Gamma, cameraFeatures.Gamma);
            UpdateFetureControlVisible(TargetBrightness, cameraFeatures.AutoTargetValue);
            UpdateFetureControlVisible(IsWhiteBalance, cameraFeatures.AutoAOIUsageWhiteBalance);
            UpdateFetureControlVisible(LineDebouncerTime, cameraFeatures.LineDebouncerTime);

            UpdateFetureControlVisible(CropX, cameraFeatures.CropX, cameraFeatures.Crop);
            UpdateFetureControlVisible(CropY, cameraFeatures.CropY, cameraFeatures.Crop);
            UpdateFetureControlVisible(CropWidth, cameraFeatures.CropWidth, cameraFeatures.Crop);
            UpdateFetureControlVisible(CropHeight, cameraFeatures.CropHeight, cameraFeatures.Crop);

            UpdateFetureControlVisible(AOIX, cameraFeatures.AutoAOIOffsetX, cameraFeatures.AutoAOISelector);
            UpdateFetureControlVisible(AOIY, cameraFeatures.AutoAOIOffsetY, cameraFeatures.AutoAOISelector);
            UpdateFetureControlVisible(AOIWidth, cameraFeatures.AutoAOIWidth, cameraFeatures.AutoAOISelector);
            UpdateFetureControlVisible(AOIHeight, cameraFeatures.AutoAOIHeight, cameraFeatures.AutoAOISelector);

            // Once shown, auto exposure type and exposure stay visible even when the feature check
            // would hide them, and they are also shown whenever the visitor is open.
            AutoExposureType.IsVisible = AutoExposureType.IsVisible || Visitor.IsOpen;
            Exposure.IsVisible = Exposure.IsVisible || Visitor.IsOpen;
            // Must come after the crop lines, because the transform choice follows the crop height
            // box's visibility.
            Transform.IsVisible = CropHeight.IsVisible;
            UpdateFetureControlVisible(IsHardTrigger, cameraFeatures.HardTrigger);
            UpdateFetureControlVisible(HardImageNum, cameraFeatures.HardTriggerNum);
            UpdateFetureControlVisible(HardTriggerSource, cameraFeatures.HardTriggerSource);
            UpdateFetureControlVisible(HardTriggerActivation, cameraFeatures.HardTriggerActivation);
            UpdateFetureControlVisible(HardTriggerDelay, cameraFeatures.HardTriggerDelay);

            UpdateFetureControlVisible(IsAcquisitionStart, cameraFeatures.AcquisitionStart);
            UpdateFetureControlVisible(AcquisitionFrequency, cameraFeatures.AcquisitionFrequency);

            UpdateFetureControlVisible(IsLineStart, cameraFeatures.LineStart);

            UpdateFetureControlVisible(IsStroboscopicPhoto, cameraFeatures.StroboscopicPhoto);
            UpdateFetureControlVisible(StroboscopicOutput, cameraFeatures.StroboscopicPhoto);
            UpdateFetureControlVisible(StroboscopicPhotoGroup, cameraFeatures.StroboscopicPhoto);

            // Ends by sending the saved transform to the device again.
            SetTransform(_setting.CropRegion.Transform);
        }

        /// <summary>
        /// With a second feature, the control is visible only when both features are supported.
        /// </summary>
        protected void UpdateFetureControlVisible(ViewModel vm, CameraFeature feature, CameraFeature addtionFerature = null)
        {
            if (addtionFerature != null)
            {
                vm.IsVisible = feature.IsSupported && addtionFerature.IsSupported;
            }
            else
            {
                vm.IsVisible = feature.IsSupported;
            }
        }

        /// <summary>
        /// Asks every parameter box to re-read its getter, so the view shows the current values in
        /// the settings.
        /// </summary>
        protected virtual void RaiseAllValues()
        {
            PixelFormat.RaiseValue();
            Exposure.RaiseValue();
            Gain.RaiseValue();
            Gamma.RaiseValue();
            TargetBrightness.RaiseValue();

            GrabberInterval.RaiseValue();
            IsWhiteBalance.RaiseValue();
            LineDebouncerTime.RaiseValue();
            AOIX.RaiseValue();
            AOIY.RaiseValue();
            AOIWidth.RaiseValue();
            AOIHeight.RaiseValue();
            CropX.RaiseValue();
            CropY.RaiseValue();
            CropWidth.RaiseValue();
            CropHeight.RaiseValue();
            AutoExposureType.RaiseValue();
            IsHardTrigger.RaiseValue();
            HardImageNum.RaiseValue();
            HardTriggerDelay.RaiseValue();
            HardTriggerActivation.RaiseValue();
            HardTriggerSource.RaiseValue();

            IsAcquisitionStart.RaiseValue();
            AcquisitionFrequency.RaiseValue();

            IsLineStart.RaiseValue();

            IsStroboscopicPhoto.RaiseValue();
            StroboscopicOutput.RaiseValue();
        }
        #endregion

        /// <summary>
        /// Reselects the three enum choices from the reset settings before the base class finishes
        /// the reset.
        /// </summary>
        protected override void OnPostResetParams()
        {
            AutoExposureType.SetSelectedItem(_setting.AutoExposureType);
            HardTriggerSource.SetSelectedItem(_setting.HardTriggerSource);
            HardTriggerActivation.SetSelectedItem(_setting.HardTriggerActivation);

            base.OnPostResetParams();
        }

        protected override bool CanDoConnet()
        {
            // Connecting needs both a selected list item and a stored serial number; if either is
            // missing, a warning is shown and the connect is refused.
            if (SN.SelectedIndex == -1 || string.IsNullOrEmpty(_setting.SN))
            {
                UpdateMessage("Camera.SelectSN", MessageLevel.Warning);
                return false;
            }

            return base.CanDoConnet();
        }
    }
}
