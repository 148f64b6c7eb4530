/*
 * Builds the settings and capture page for a 3D camera: IP selection and refresh, batch point,
 * sampling cycle, reconnect limits, and capture, save and clear of height-map data. A capture goes
 * from the modal action service to a loading wizard and then to a background task, which reads a
 * ZMap and renders height and intensity bitmaps. A completion callback on the main dispatcher then
 * re-enables the buttons. The last ZMap and its two bitmaps are shared state: the display mode
 * picks which bitmap is shown, and Save and Clear depend on the ZMap. Batch-point and
 * sampling-cycle writes are suppressed while a LockOnLoadingParam handle is held.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Interfaces;
using DALMELIO.Core.Times;
using DALMELIO.Core.UtilityService;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.IO;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Utilities;
using DALMELIO.Presentation.ViewModels.AtomSetting.ImageAcq;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Device.Camera3D;

namespace DALMELIO.Presentation.ViewModels.Device.Camera3D
{
    public class Camera3DViewModelBase : DeviceViewModelBase
    {
        private readonly IImageService _imageService;
        private readonly IModalActionService _modalActionService;
        private readonly IWizardManager _wizardManager;
        private readonly ITaskManager _taskManager;
        private readonly IImage3DService _image3DService;
        private readonly IMessageBoxService _messageService;
        private readonly IImageStorageService _imageStorageService;

        /// <summary>
        /// True while a handle returned by LockOnLoadingParam is undisposed; the batch-point and
        /// sampling-cycle setters check it and return without writing.
        /// </summary>
        public bool IsLoadingParam => _loadParam.Paused;
        /// <summary>
        /// Backing store for the IP, batch point, sampling cycle and reconnect values shown by the
        /// header controls; each getter and setter below reads or writes it directly.
        /// </summary>
        private Camera3DSettingBase _setting;
        private readonly ICamera3D _3dDevice;
        protected IModalActionService ModalActionService => _modalActionService;
        protected IWizardManager WizardService => _wizardManager;

        public IpTextBoxHeaderViewModel IP { get; }

        public ButtonCommand StartDataAcq { get; }
        public ButtonCommand SaveData { get; }
        public ButtonCommand ClearData { get; }
        public ImageDisplayViewModel ImageDisplayVm { get; }
        public EnumChoiceHeaderViewModel DisplayMode { get; }


        /// <summary>
        /// Number of lines in the last capture, taken from IZMapData.DataHeight after a successful
        /// read; it is reset to 0 when a capture starts and when data is cleared.
        /// </summary>
        private int _acqDataLength;
        public int AcqDataLength
        {
            get { return _acqDataLength; }
            set
            {
                if (_acqDataLength != value)
                {
                    _acqDataLength = value;
                    RaisePropertyChanged(nameof(AcqDataLength));
                }
            }
        }



        public IntTextBoxHeaderViewModel BatchPoint { get; }

        public DoubleTextBoxHeaderViewModel SamplingCycle { get; }



        public StringChoiceHeaderViewModel IPChoice { get; }
        public ButtonWithHeaderContentViewModel IPRefresh { get; }
        public ButtonCommand RefreshIPCommand { get; }






        public IntTextBoxHeaderViewModel ReConnectInterval { get; }

        public IntTextBoxHeaderViewModel ReConnectTimes { get; }

        public GroupHeaderControlViewModel ReConnectGroup { get; }



        /// <summary>
        /// Pause token behind IsLoadingParam and LockOnLoadingParam.
        /// </summary>
        private ProcessingBreaker _loadParam;
        /// <summary>
        /// Holds the last successful capture and gates Save and Clear; the two bitmaps below are
        /// its rendered views, and this class disposes them whenever they are replaced or cleared.
        /// </summary>
        private IZMapData _zMapData;
        private IBitmap _heightBmp;
        private IBitmap _intensityBmp;

        /// <summary>
        /// Wires each header control to its getter and setter pair so the controls read from and
        /// write to _setting. It also groups the two reconnect fields and subscribes display-mode
        /// changes to a redraw.
        /// </summary>
        public Camera3DViewModelBase(ICamera3D deviceEntity) : base(deviceEntity)
        {
            _3dDevice = deviceEntity;
            _setting = _3dDevice.Setting as Camera3DSettingBase;
            _loadParam = new ProcessingBreaker();
            _imageService = ServiceManager.Instance.GetService<IImageService>();
            _modalActionService = ServiceManager.Instance.GetService<IModalActionService>();
            _wizardManager = ServiceManager.Instance.GetService<IWizardManager>();
            _taskManager = ServiceManager.Instance.GetService<ITaskManager>();
            _image3DService = ServiceManager.Instance.GetService<IImage3DService>();
            _messageService = ServiceManager.Instance.GetService<IMessageBoxService>();
            _imageStorageService = ServiceManager.Instance.GetService<IImageStorageService>();


            ImageDisplayVm = new ImageDisplayViewModel();

            IPChoice = new StringChoiceHeaderViewModel("Camera3D.IP");
            RefreshIPCommand = new ButtonCommand("Camera.Refresh", OnRefreshIPExecuted)
            {
                Icon = IconEnum.RefreshCameraStyle
            };
            // Pairs the refresh button with the IP drop-down under one header; its enabled state
            // is copied from IPChoice in UpdateControlState.
            IPRefresh = new ButtonWithHeaderContentViewModel("Camera3D.IP", RefreshIPCommand, IPChoice);


            StartDataAcq = new ButtonCommand("Camera3D.StartDataAcq", OnStartDataAcqExecuted)
            {
                IsShowText = true,
                Icon = IconEnum.AcqData,
            };
            SaveData = new ButtonCommand("Camera3D.SaveData", OnSaveDataExecuted, OnCanSaveDataExecuted)
            {
                Description = "Save",
                IsShowText = true,
                Icon = IconEnum.Save,
            };
            ClearData = new ButtonCommand("Camera3D.Clear", OnClearDataExecuted, OnCanClearDataExecuted)
            {
                Description = "Clear",
                IsShowText = false,
                Icon = IconEnum.Clean,
            };
            IP = new IpTextBoxHeaderViewModel("Camera3D.IP", OnSetIP, OnGetIP);
            BatchPoint = new IntTextBoxHeaderViewModel("Camera3D.BatchPoint", OnSetBatchPoint, OnGetBatchPoint);
            SamplingCycle = new DoubleTextBoxHeaderViewModel("Camera3D.SamplingCycle", OnSetSamplingCycle, OnGetSamplingCycle);


            DisplayMode = new EnumChoiceHeaderViewModel("Atom.Snap3D.ImageDisplay", typeof(Image3DDisplayEnum),
                Image3DDisplayEnum.Height);


            ReConnectTimes = new IntTextBoxHeaderViewModel("Camera3D.ReConnectTimes", SetReConnectTimes, GetReConnectTimes)
            {
                InputControl = NumbericInputControlEnum.NumbericInput,
            };
            ReConnectInterval = new IntTextBoxHeaderViewModel("Camera3D.ReConnectInterval", SetReConnectInterval, GetReConnectInterval)
            {
                InputControl = NumbericInputControlEnum.NumbericInput
            };
            ReConnectGroup = new GroupHeaderControlViewModel("Camera3D.ReConnectGroup");
            ReConnectGroup.Add(ReConnectTimes);
            ReConnectGroup.Add(ReConnectInterval);

            // Limits come from the Camera resource section, and the literal applies when an entry
            // is absent, giving 0 to 100 attempts and an interval of 0 to 60000.
            ReConnectTimes.MinValue = ResourceManager.GetValue("Camera", "MinReConnectTimes", 0);
            ReConnectTimes.MaxValue = ResourceManager.GetValue("Camera", "MaxReConnectTimes", 100);

            ReConnectInterval.MinValue = ResourceManager.GetValue("Camera", "MinReConnectInterval", 0);
            ReConnectInterval.MaxValue = ResourceManager.GetValue("Camera", "MaxReConnectInterval", 60000);

            DisplayMode.SelectItemChanged += DisplayMode_SelectItemChanged;

            Items.Add(DisplayName);
        }

        private void DisplayMode_SelectItemChanged(object sender, EventArgs e)
        {
            UpdateImageDisplay();
        }

        /// <summary>
        /// Picks which cached bitmap to show, using Height when nothing is selected. A mode other
        /// than Height or Intensity leaves the current image unchanged, and after Clear the chosen
        /// bitmap is null, so null is passed to the display.
        /// </summary>
        private void UpdateImageDisplay()
        {
            var mode = Image3DDisplayEnum.Height;

            if (DisplayMode.SelectedItem != null)
            {
                mode = (Image3DDisplayEnum)DisplayMode.SelectedItem.GetValue();
            }


            switch (mode)
            {
                case Image3DDisplayEnum.Height:
                    ImageDisplayVm.UpdateImage(_heightBmp);
                    break;

                case Image3DDisplayEnum.Intensity:
                    ImageDisplayVm.UpdateImage(_intensityBmp);
                    break;
            }
        }

        protected virtual int GetReConnectInterval()
        {
            return _setting.ReConnectInterval;
        }

        /// <summary>
        /// The callback stores the value read back through GetParamValue rather than the callback
        /// argument, so _setting mirrors the parameter store.
        /// </summary>
        protected virtual void SetReConnectInterval(int interval)
        {
            SetParamValue(DeviceParameterEnum.ReConnectInterval, interval, x =>
            {
                _setting.ReConnectInterval = GetParamValue<int>(DeviceParameterEnum.ReConnectInterval);
            });
        }

        protected virtual int GetReConnectTimes()
        {
            return _setting.ReConnecTimes;
        }

        /// <summary>
        /// Uses the same read-back pattern as SetReConnectInterval and has no IsLoadingParam check,
        /// unlike the batch-point and sampling-cycle setters.
        /// </summary>
        protected virtual void SetReConnectTimes(int times)
        {
            SetParamValue(DeviceParameterEnum.ReConnecTimes, times, x =>
            {
                _setting.ReConnecTimes = GetParamValue<int>(DeviceParameterEnum.ReConnecTimes);
            });
        }

        protected virtual double OnGetSamplingCycle()
        {
            return _setting.SamplingCycle;
        }

        /// <summary>
        /// Returns early while a LockOnLoadingParam handle is open, so values pushed into the
        /// control during a reload are not written back. Otherwise the callback stores its argument
        /// x directly in _setting.
        /// </summary>
        protected virtual void OnSetSamplingCycle(double cycle)
        {
            if (IsLoadingParam)
            {
                return;
            }
            SetParamValue(DeviceParameterEnum.Camera3DSamplingCycle, cycle, x =>
            {
                _setting.SamplingCycle = x;
            });
        }

        protected virtual int OnGetBatchPoint()
        {
            return _setting.BatchPoint;
        }

        /// <summary>
        /// Uses the same guard and direct store as OnSetSamplingCycle; the value set here is what
        /// the next capture passes to ReadZMap.
        /// </summary>
        protected virtual void OnSetBatchPoint(int batchPoint)
        {
            if (IsLoadingParam)
            {
                return;
            }
            SetParamValue(DeviceParameterEnum.Camera3DBatchPoint, batchPoint, x =>
            {
                _setting.BatchPoint = x;
            });
        }

        /// <summary>
        /// Both predicates depend only on a capture being held. Capture completion raises
        /// CanExecuteChanged for SaveData only, and UpdateControlState sets IsEnabled on both
        /// buttons separately.
        /// </summary>
        protected virtual bool OnCanSaveDataExecuted(object arg)
        {
            return _zMapData != null;
        }
        protected virtual bool OnCanClearDataExecuted(object arg)
        {
            return _zMapData != null;
        }

        protected virtual void OnSaveDataExecuted(object obj)
        {
            // The default name is the desktop folder plus the device display name, an underscore
            // and a yyyyMMdd_HHmmss timestamp.
            var defaultImageName = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory),
                $"{_3dDevice.DisplayName}_{DateTime.Now:yyyyMMdd_HHmmss}");
            var result = DialogUtilities.SaveFile2(defaultImageName, "ZMapData|.zmap|bmp|.bmp", null);
            if (result.Result)
            {
                var path = result.FileName;
                // A .bmp choice, matched case-insensitively, saves whichever bitmap is currently
                // displayed (height or intensity per DisplayMode) through the image storage
                // service. Any other extension, including .zmap, goes to IZMapData.Save in
                // BitmapFormat mode.
                if (System.IO.Path.GetExtension(path)?.ToLower() == ".bmp")
                {
                    _imageStorageService.Save(new ImageInfo()
                    {
                        FilePath = path,
                        ImageFormat = ImageFormat.Unknown,
                        Bitmap = ImageDisplayVm.Bitmap,
                    }, true);
                    return;
                }
                _zMapData.Save(path, ZMapDataSaveMode.BitmapFormat);
            }
        }

        protected virtual void OnClearDataExecuted(object obj)
        {
            // The bitmaps are disposed before their references are dropped, and the redraw then
            // passes null to the display.
            _zMapData = null;
            AcqDataLength = 0;
            _heightBmp?.Dispose();
            _intensityBmp?.Dispose();

            _heightBmp = null;
            _intensityBmp = null;

            UpdateImageDisplay();
        }

        protected virtual void OnStartDataAcqExecuted(object obj)
        {
            // The buttons are disabled before the wizard starts and are re-enabled only by the
            // task completion in InnerStartDataAcq, so a second capture cannot be started from
            // them while one runs.
            _modalActionService.DoModalAction(() =>
            {
                StartDataAcq.IsEnabled = false;
                SaveData.IsEnabled = false;
                ClearData.IsEnabled = false;
                AcqDataLength = 0;
                _wizardManager.Startup("Loading", "Camera3D.StartDataAcqing".Translate(),
                    InnerStartDataAcq,
                    double.NaN, WizardButtonEnum.Close, true);
            });
        }

        private void InnerStartDataAcq()
        {
            // Written on the task thread and read in the completion callback; it stays false when
            // the read fails or throws, so AcqDataLength keeps the 0 set at start.
            var success = false;
            _taskManager.StartNewTaskProxy($"{_3dDevice.DisplayName} Start DataAcq",
                () =>
                {
                    try
                    {
                        // Uses the BatchPoint currently held in _setting, so a value typed while a
                        // LockOnLoadingParam handle was open is not used here.
                        var result = _3dDevice.ReadZMap(_setting.BatchPoint, 20001);
                        if (!result.IsSuccess)
                        {

                           // On failure the old bitmaps are released and the display is
                           // emptied, but _zMapData keeps the previous capture, so Save and Clear
                           // can still act on it.
                           _heightBmp?.Dispose();
                            _intensityBmp?.Dispose();

                            _heightBmp = null;
                            _intensityBmp = null;
                            UpdateImageDisplay();

                            _messageService.ShowMessageBox("Tips", "Camera3D.DataAcqFailed", MessageBoxButtonEnum.OK);
                        }
                        else
                        {
                            success = true;
                            _zMapData = result.Result;
                            // The old bitmaps are disposed only after the new ones exist, and the
                            // display then switches to the new image for the current mode.
                            ConvertZMapToIBitmap(result.Result, out var heightBmp, out var intensityBmp);
                            _heightBmp?.Dispose();
                            _intensityBmp?.Dispose();
                            _heightBmp = heightBmp;
                            _intensityBmp = intensityBmp;
                            UpdateImageDisplay();
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception leaves _zMapData and both bitmaps as they were and is
                        // reported to the view's message area and to the running log.
                        UpdateMessage(ex.Message, MessageLevel.Error);
                        RunningLog.WriteError(VPModule.Unknown, "Camera3D", $"{IP}", "0x00700017", $"{_3dDevice.DisplayName} Read Zmap Data Error.Ex" + ex.Message);
                    }
                    finally
                    {
                        // Closing in finally ends the loading wizard on every path, including
                        // exceptions.
                        _wizardManager.Close();
                    }
                }, a =>
                {
                    // This work is marshalled to the main dispatcher because it touches UI-facing
                    // properties; the buttons are re-enabled whether or not the read succeeded.
                    ServiceManager.MainDispatcher.Invoke(() =>
                    {
                        if (success)
                        {
                            //空间长度
                            AcqDataLength = _zMapData.DataHeight;
                        }
                        StartDataAcq.IsEnabled = true;
                        SaveData.IsEnabled = true;
                        ClearData.IsEnabled = true;
                        SaveData.RaiseCanExecuteChanged();
                    });
                });
        }

        /// <summary>
        /// Renders only when an array is long enough for the grid. For example, DataWidth 2000 and
        /// DataHeight 500 need at least 1,000,000 entries, and a shorter or empty array leaves that
        /// output null. Height is rendered as a color image and intensity as 8-bit grey; a null
        /// zmap yields two nulls.
        /// </summary>
        protected virtual void ConvertZMapToIBitmap(IZMapData zmapData, out IBitmap heightBmp, out IBitmap intensityBmp)
        {
            heightBmp = null;
            intensityBmp = null;
            if (zmapData == null)
            {
                return;
            }
            var height = zmapData.Data;
            var intensity = zmapData.Intensity;
            var width = zmapData.DataWidth;
            var datalength = zmapData.DataHeight;
            if (height != null && height.Length != 0 && height.Length >= width * datalength)
            {
                heightBmp = _image3DService.ToColorImage(zmapData.Data, zmapData.DataWidth, zmapData.DataHeight);
            }
            if (intensity != null && intensity.Length != 0 && intensity.Length >= width * datalength)
            {
                intensityBmp = _image3DService.ToGrey8Image(intensity, width, datalength);
            }
        }

        protected virtual string OnGetIP()
        {
            return _setting.NetSettings.IP;
        }

        protected virtual void OnSetIP(string obj)
        {
            _setting.NetSettings.IP = obj;
        }

        /// <summary>
        /// Here "state" means the device is open: address selection is allowed only while it is
        /// not open, while capture, save, clear and the display tools need the device open,
        /// outside runtime and not already acquiring.
        /// </summary>
        public override void UpdateControlState()
        {
            var state = Device.Status == DeviceStatus.Opened;
            IP.IsEnabled = !state;
            var runtime = IsRuntime;
            StartDataAcq.IsEnabled = state
                && !runtime
                && !_3dDevice.IsAcqDataOngoing;
            SaveData.IsEnabled = state
                && !runtime
                && !_3dDevice.IsAcqDataOngoing;
            // Clear additionally requires a height bitmap, so it stays disabled until a capture
            // has rendered one.
            ClearData.IsEnabled = state
                && !runtime
                && _heightBmp != null
                && !_3dDevice.IsAcqDataOngoing;
            BatchPoint.IsEnabled = state;
            SamplingCycle.IsEnabled = state;

            ImageDisplayVm.ShowCrossCommand.IsEnabled = state
                && !runtime;
            ImageDisplayVm.ShowMouseLocationCommand.IsEnabled = state
                && !runtime;
            ImageDisplayVm.ResetSizeCommand.IsEnabled = state
                && !runtime;
            ImageDisplayVm.FitContainerCommand.IsEnabled = state
                && !runtime;
            ImageDisplayVm.FitScreenCommand.IsEnabled = state
                && !runtime;




            // The drop-down follows the IP text box rule, while refresh also needs to be outside
            // runtime; IPRefresh copies the drop-down's state.
            IPChoice.IsEnabled = !state;
            RefreshIPCommand.IsEnabled = !state
                && !runtime;
            IPRefresh.IsEnabled = IPChoice.IsEnabled;
            base.UpdateControlState();
        }



        /// <summary>
        /// Disposing the returned handle ends the pause; until then IsLoadingParam is true.
        /// </summary>
        protected IDisposable LockOnLoadingParam()
        {
            return _loadParam.PauseProcessing();
        }

        protected override void OnPostResetParams()
        {
            base.OnPostResetParams();
        }

        protected override void DoMount()
        {
            // Refreshes the IP list, which also updates control state, before base mounting and
            // restoring the image view layout.
            UpdateIP();
            base.DoMount();
            ImageDisplayVm.RestoreLayout();
        }

        protected virtual void OnRefreshIPExecuted(object obj)
        {
            ModalActionService.DoModalAction(() => WizardService.Startup("Loading",
                "Camera.LoadingEnumerateDevices".Translate(),
                InnerRefreshIP,
                double.NaN, WizardButtonEnum.Close, true));
        }

        private void InnerRefreshIP()
        {
            // Runs on a task: it enumerates cameras through the visitor and sleeps when the
            // computed delay exceeds 10 ms, and the wizard is closed in finally. Exceptions from
            // enumeration are discarded, and UpdateIP is still posted to the main dispatcher at
            // Loaded priority.
            ServiceManager.Instance.GetService<ITaskManager>().StartNewTaskProxy("RefreshCameraSN", () =>
            {
                var lastTick = CpuClock.Now;
                try
                {
                    (Visitor as ICamera3DVisitor).UpdateCameras();
                    var delay = (int)(800 - lastTick.TotalMilliSeconds);
                    if (delay > 10)
                    {
                        Thread.Sleep(delay);
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    WizardService.Close();
                }
                ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Loaded, UpdateIP);
            });
        }

        protected void UpdateIP()
        {
            // Rebuilds IPChoice only when the parameter list differs from the current items in
            // order or value; the same addresses in the same order leave the control untouched. A
            // null list empties the items without detaching the handler.
            var currentIp = GetCurrentIp();
            var ips = GetIpList();
            var ctrl = IPChoice;
            if (ips != null)
            {
                if (ctrl.Items == null || !ips.SequenceEqual(ctrl.Items))
                {
                    // The handler is detached so that UpdateItems and restoring the saved IP do
                    // not write back into _setting or set IsFirstConnect.
                    ctrl.SelectItemChanged -= OnIPSelectItemChanged;
                    ctrl.UpdateItems(ips);
                    // The saved IP is re-selected only if it is still in the list; otherwise the
                    // selection is whatever UpdateItems leaves.
                    if (!string.IsNullOrEmpty(currentIp) && ips.Contains(currentIp))
                    {
                        ctrl.SelectedItem = currentIp;
                    }
                    ctrl.SelectItemChanged += OnIPSelectItemChanged;
                }
            }
            else
            {
                ctrl.UpdateItems(Array.Empty<string>());
            }
            UpdateControlState();
        }

        protected virtual string GetCurrentIp()
        {
            return _setting.NetSettings.IP;
        }

        protected virtual string[] GetIpList()
        {
            return GetParamValue<string[]>(DeviceParameterEnum.IPList);
        }

        private void OnIPSelectItemChanged(object sender, EventArgs e)
        {
            OnIPSelectItemChanged();
        }

        /// <summary>
        /// Any change of IP sets IsFirstConnect to true, and it is never cleared here; selecting
        /// the current IP only rewrites the same value.
        /// </summary>
        protected virtual void OnIPSelectItemChanged()
        {
            var newScn = IPChoice.SelectedItem;
            if (_setting.NetSettings.IP != newScn && !_setting.IsFirstConnect)
            {
                _setting.IsFirstConnect = true;
            }
            _setting.NetSettings.IP = newScn;
        }
    }
}
