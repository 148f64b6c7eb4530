/*
 * Backs an HMI tool that lets the user pick a camera and a light controller from the device
 * service, bind exposure, gain and brightness variables from the variable service, and preview
 * live video. InitializeSettingItems builds the device dictionaries, reads the tool's
 * HMIVisionControlerSetting and creates the choice view models, whose selection handlers write IDs
 * back into that setting. Device and variable change events keep the choices current until OnClean
 * detaches them. Opening video starts grabbing and a thread whose Snap loop hands each frame to
 * UpdateImage, which fills one shared image container on the main dispatcher. The setting's
 * ChannelSet is kept index-aligned with LightItems by the add, delete and selection handlers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Interfaces;
using DALMELIO.Core.Threads;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Variable;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Device.Camera;
using DALMELIO.Services.Zalnovio.Device.LightController;
using DALMELIO.Services.Zalnovio.HMI.Tools.Basic;
using DALMELIO.Windows.Infrastructure.WPFContainers;

namespace DALMELIO.Presentation.ViewModels.HMI.Basic
{
    /// <summary>
    /// 视觉控制工具视图模型
    /// </summary>
    public class HMIVisionControlerViewModel : HMIToolThumbnailViewModel
    {
        /// <summary>
        /// Held weakly, so this view model does not by itself keep the displayed image alive; the
        /// getter returns null once the target is collected or when nothing was set.
        /// </summary>
        private WeakReference<IImageSource>                        _originalImageSource;
        private ObservableCollection<LightInfo>                    _lightItems;
        private IDeviceService                                     _deviceService;
        private IVariableService                                   _variableService;
        private HMIVisionControlerSetting                          _setting;
        /// <summary>
        /// Keyed by device Id and rebuilt wholesale by InitializeDevice and UpdateCamerasList.
        /// GetCameras and FindIndex both enumerate this dictionary, so a camera's position among
        /// Values matches its position in the choice list.
        /// </summary>
        private IDictionary<string, CameraBase>                    _cameraDic;
        /// <summary>
        /// Same role for light controllers, rebuilt by InitializeDevice and UpdateLightsList and
        /// enumerated by GetLights.
        /// </summary>
        private IDictionary<string, LightControllerBase>           _lightDic;
        /// <summary>
        /// Stored in CameraID or LightID when the selection is cleared, unknown, or its device
        /// disappears.
        /// </summary>
        private const string SegNull = "-1";
        private CameraBase _currentCamera;
        private LightControllerBase _currentLight;
        private IImageService _imageService;
        private IModalActionService _modalActionService;
        /// <summary>
        /// Read directly by the capture thread's loop in Snap, so clearing it through IsVideoing
        /// ends the loop at its next check.
        /// </summary>
        private bool _isVideoing;
        private Thread _videoThread;
        /// <summary>
        /// A single container reused for every frame: UpdateImage refills it and reassigns it to
        /// OriginalImageSource, so the view keeps one object whose content changes.
        /// </summary>
        private IImageSource _tempImageSource;

        /// <summary>
        /// Set from the FactoryDebug settings in InitializeSettingItems; when true, frames are
        /// shrunk by _compressRatio before display.
        /// </summary>
        private bool _isCompress;
        private int _compressRatio;

        public HMIVisionControlerViewModel(IHMITool tool)
            : base(tool)
        {
            // OpenVideoCommand is not created here but in InitializeSettingItems, and the
            // IsVideoing setter dereferences it, so video can only be toggled after
            // initialization.
            AddCommand = new ButtonCommand("Add", OnAddCommandExecuted);
            DeleteCommand = new ButtonCommand("Delete", OnDeleteCommandExecuted);
            SetValueCommand = new Command("SetValue", OnSetValueCommandExecutor);
        }

        /// <summary>
        /// 所有灯条的通道集合
        /// </summary>
        public ObservableCollection<LightInfo> LightItems
        {
            get { return _lightItems; }
            set
            {
                if (_lightItems != value)
                {
                    _lightItems = value;
                    RaisePropertyChanged(nameof(LightItems));
                }
            }

        }

        public ButtonCommand AddCommand { get; }

        public ButtonCommand DeleteCommand { get; }

        public ICommand SetValueCommand { get; }

        /// <summary>
        /// 图像源
        /// </summary>
        public IImageSource OriginalImageSource
        {
            get
            {
                IImageSource imageSource = null;
                _originalImageSource?.TryGetTarget(out imageSource);
                return imageSource;
            }
            set
            {
                // Notification fires on every set, including when the same container is assigned
                // again, which is what happens on each frame.
                _originalImageSource = new WeakReference<IImageSource>(value);
                RaisePropertyChanged(nameof(OriginalImageSource));
            }
        }

        /// <summary>
        /// 打开视频指令
        /// </summary>
        public ButtonCommand OpenVideoCommand { get; private set; }

        /// <summary>
        /// 是否正在视频
        /// </summary>
        public bool IsVideoing
        {
            get { return _isVideoing; }
            private set
            {
                if (_isVideoing != value)
                {
                    _isVideoing = value;

                    OpenVideoCommand.Description = value ? TranslateHelper.Translate("Camera.CloseVideo") : TranslateHelper.Translate("Camera.OpenVideo");

                    RaisePropertyChanged(nameof(IsVideoing));
                }
            }
        }

        public DoubleTextBoxHeaderViewModel ExposureStringChoiceHeaderVM { get; private set; }

        public DoubleTextBoxHeaderViewModel GainStringChoiceHeaderVM { get; private set; }

        /// <summary>
        /// Detaches every handler attached in InitializeSettingItems and stops grabbing; Snap's
        /// loop also tests IsGrabbing, so stopping the grab lets the capture loop exit even though
        /// _isVideoing is not cleared here.
        /// </summary>
        protected override void OnClean()
        {
            _variableService.VariableChanged -= VariableService_OnVariableChanged;
            _deviceService.DevicesChanged -= DeviceService_DevicesChanged;
            CameraStringChoiceHeaderVM.SelectItemChanged -= CameraStringChoiceHeaderViewModel_SelectItemChanged;
            ExposureElementChoiceHeaderVM.SelectItemChanged -= ExposureElementChoiceHeaderViewModel_SelectItemChanged;
            GainElementChoiceHeaderVM.SelectItemChanged -= GainElementChoiceHeaderViewModel_SelectItemChanged;
            LightStringChoiceHeaderVM.SelectItemChanged -= LightStringChoiceHeaderViewModel_SelectItemChanged;
            BrightnessElementChoiceHeaderVM.SelectItemChanged -= BrightnessElementChoiceHeaderViewModel_SelectItemChanged;

            _currentCamera?.Visitor.StopGrabbing();
            // Light rows get their own handlers in CreateNewLightItem, so each is detached before
            // the list is emptied.
            foreach (LightInfo lightInfo in LightItems)
            {
                lightInfo.SelectedItemChanged -= LightInfo_SelectedItemChanged;
            }
            LightItems.Clear();
            base.OnClean();
        }

        /// <summary>
        /// Order matters: InitializeDevice must fill the dictionaries before the saved camera and
        /// light are located and their indexes computed, and _setting must be read before any
        /// choice view model is built from its IDs.
        /// </summary>
        protected override void InitializeSettingItems()
        {
            _modalActionService = ServiceManager.Instance.GetService<IModalActionService>();
            // Only the text "1" turns compression on; any other value, including the default "0",
            // leaves it off.
            _isCompress = ResourceManager.AppSettings("FactoryDebug", "IsHMIVisionCompress", "0") == "1";
            _compressRatio = ResourceManager.GetValue<int>("FactoryDebug", "HMIVisionCompressRatio", 10);
            // Created once and empty; each frame is copied into it rather than replacing it.
            _tempImageSource = new ImageSourceContainer(default(ImageSource));
            base.InitializeSettingItems();
            OpenVideoCommand = new ButtonCommand(TranslateHelper.Translate("Camera.OpenVideo"), OnOpenVideoCommandExecuted);
            _imageService = ServiceManager.Instance.GetService<IImageService>();
            _deviceService = ServiceManager.Instance.GetService<IDeviceService>();
            _deviceService.DevicesChanged += DeviceService_DevicesChanged;
            _variableService = ServiceManager.Instance.GetService<IVariableService>();
            _variableService.VariableChanged += VariableService_OnVariableChanged;
            InitializeDevice();
            _setting = HMITool.InputSetting as HMIVisionControlerSetting;
            // The saved IDs are looked up in the device service; if none matches, or the match is
            // not of the expected type, the current camera or light stays null and the commands
            // relying on it do nothing.
            _currentCamera = _deviceService.Devices.FirstOrDefault(p => p.Id == _setting.CameraID) as CameraBase;
            _currentLight = _deviceService.Devices.FirstOrDefault(p => p.Id == _setting.LightID) as LightControllerBase;
            // Only variables whose Type is exactly double are offered, and this one collection
            // instance is given to both the exposure and the gain choice.
            ObservableCollection<ElementStringVM> levelVariableItems = GetVariables(typeof(double));
            // The first delegate writes the value to the current camera and the second reads it
            // back; with no current camera the write is skipped and the read yields 0.
            ExposureStringChoiceHeaderVM = new DoubleTextBoxHeaderViewModel("Camera.Exposure", p =>
            {
                _currentCamera?.Visitor.SetParamValue(DeviceParameterEnum.Exposure, p);
            }, () =>
            {
                double value = 0;
                _currentCamera?.Visitor.GetParamValue(DeviceParameterEnum.Exposure, out value);

                return value;
            });
            ExposureStringChoiceHeaderVM.IsUpdateOnLostFocus = true;
            GainStringChoiceHeaderVM = new DoubleTextBoxHeaderViewModel("Camera.Gain", p =>
            {
                _currentCamera?.Visitor.SetParamValue(DeviceParameterEnum.Gain, p);
            }, () =>
            {
                double value = default(double);
                _currentCamera?.Visitor.GetParamValue(DeviceParameterEnum.Gain, out value);
                return value;
            });
            GainStringChoiceHeaderVM.IsUpdateOnLostFocus = true;

            GroupHeaderControlViewModel groupHeaderControlViewModel = new GroupHeaderControlViewModel("Atom.Snap.Camera");
            Items.Add(groupHeaderControlViewModel);
            // Stays -1 when there is no current camera; otherwise it is the camera's position
            // among _cameraDic.Values, the same order GetCameras lists them in.
            int value2 = -1;
            if (_currentCamera != null)
            {
                value2 = _cameraDic.Values.FindIndex(_currentCamera);
            }

            CameraStringChoiceHeaderVM = new ElementChoiceHeaderViewModel("Atom.Snap.Camera", value2, GetCameras());
            CameraStringChoiceHeaderVM.SelectItemChanged += CameraStringChoiceHeaderViewModel_SelectItemChanged;
            groupHeaderControlViewModel.Add(CameraStringChoiceHeaderVM);

            // GetIndexInVariables gives -1 when the saved exposure variable ID is not among the
            // double variables.
            ExposureElementChoiceHeaderVM = new ElementChoiceHeaderViewModel("Camera.Exposure", GetIndexInVariables(levelVariableItems, _setting.ExposureVariableID),
                levelVariableItems);
            ExposureElementChoiceHeaderVM.SelectItemChanged += ExposureElementChoiceHeaderViewModel_SelectItemChanged;
            groupHeaderControlViewModel.Add(ExposureElementChoiceHeaderVM);

            GainElementChoiceHeaderVM = new ElementChoiceHeaderViewModel("Camera.Gain"
                , GetIndexInVariables(levelVariableItems, _setting.GainVariableID), levelVariableItems);
            GainElementChoiceHeaderVM.SelectItemChanged += GainElementChoiceHeaderViewModel_SelectItemChanged;
            groupHeaderControlViewModel.Add(GainElementChoiceHeaderVM);

            GroupHeaderControlViewModel gs = new GroupHeaderControlViewModel("DevicesGroup.Light");
            Items.Add(gs);

            int value3 = -1;
            if (_currentLight != null)
                value3 = _lightDic.Values.FindIndex(_currentLight);
            LightStringChoiceHeaderVM = new ElementChoiceHeaderViewModel("Atom.LightSetup.LightSelect", value3, GetLights());
            LightStringChoiceHeaderVM.SelectItemChanged += LightStringChoiceHeaderViewModel_SelectItemChanged;
            gs.Add(LightStringChoiceHeaderVM);

            // Brightness binds to string variables because OnSetValueCommandExecutor writes the
            // channel list as text of "index:brightness" pairs.
            ObservableCollection<ElementStringVM> brightnessVariableItems = GetVariables(typeof(string));
            BrightnessElementChoiceHeaderVM = new ElementChoiceHeaderViewModel("Light.Intensity", GetIndexInVariables(brightnessVariableItems, _setting.LightVariableID),
                brightnessVariableItems);
            BrightnessElementChoiceHeaderVM.SelectItemChanged += BrightnessElementChoiceHeaderViewModel_SelectItemChanged;
            gs.Add(BrightnessElementChoiceHeaderVM);
            // Assigned to the field rather than the property, so no LightItems change notification
            // is raised here.
            _lightItems = new ObservableCollection<LightInfo>();

            // One row is created per saved channel name, in order, keeping rows and ChannelSet
            // aligned. ToList iterates a copy because setting SelectedItem can run
            // LightInfo_SelectedItemChanged, which writes ChannelSet during the loop; the row is
            // added before the selection so that handler's IndexOf finds it. A saved name that
            // matches no channel leaves SelectedItem null.
            if (_setting.ChannelSet != null)
            {
                foreach (var channel in _setting.ChannelSet.ToList())
                {
                    LightInfo lightInfo = CreateNewLightItem();
                    _lightItems.Add(lightInfo);
                    lightInfo.SelectedItem = lightInfo.Items.FirstOrDefault(p => p.Name == channel);
                }
            }
        }

        /// <summary>
        /// Builds the light text from rows with a selected channel; for example channels 1 and 3 at
        /// brightness 50 and 80 give "1:50;3:80;", and the trailing semicolon is then dropped to
        /// "1:50;3:80". Each variable is written only when the variable service contains its
        /// configured ID.
        /// </summary>
        private void OnSetValueCommandExecutor(object obj)
        {
            string value = string.Empty;

            foreach (LightInfo LightInfo in LightItems)
            {
                if (LightInfo.SelectedItem != null)
                    value += $"{LightInfo.SelectedItem.ChannelIndex}:{LightInfo.Brightness};";
            }

            // With no selected channels the text stays empty, and the light variable, if present,
            // is set to the empty string.
            if (value.Length > 0 && value.EndsWith(";"))
                value = value.Remove(value.Length - 1);

            if (_variableService.Contains(_setting.LightVariableID))
                _variableService.SetValue(_setting.LightVariableID, value, false);

            if (_variableService.Contains(_setting.ExposureVariableID))
                _variableService.SetValue(_setting.ExposureVariableID, ExposureStringChoiceHeaderVM.Value, false);

            if (_variableService.Contains(_setting.GainVariableID))
                _variableService.SetValue(_setting.GainVariableID, GainStringChoiceHeaderVM.Value, false);
        }

        /// <summary>
        /// The toggle runs through the modal action service, and a short UnsafeWait at background
        /// priority follows the start or stop.
        /// </summary>
        private void OnOpenVideoCommandExecuted(object obj)
        {
            if (_currentCamera == null)
            {
                return;
            }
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
                ServiceManager.MainDispatcher.UnsafeWait(0.15, VDispatcherPriority.Background, true);
            });
        }

        /// <summary>
        /// A capture thread is created only when the camera reports IsGrabbing after StartGrabbing;
        /// otherwise IsVideoing stays false and nothing runs.
        /// </summary>
        private void StartVideo()
        {
            if (IsVideoing)
            {
                return;
            }

            _currentCamera.Visitor.StartGrabbing();
            if (_currentCamera.Visitor.IsGrabbing)
            {
                // Snap is the thread body, run with the MTA apartment at below-normal priority.
                _videoThread = ThreadManager.Create("Camera.Videoing", Snap, null, ApartmentState.MTA, ThreadPriority.BelowNormal, true);
                IsVideoing = true;
            }
        }


        /// <summary>
        /// Clears the flag before stopping grabbing; Snap's loop tests both, so either one ends it.
        /// </summary>
        private void StopVideo()
        {
            if (IsVideoing)
            {
                IsVideoing = false;
                _currentCamera.Visitor.StopGrabbing();
            }
        }

        /// <summary>
        /// Runs on the capture thread. The loop ends as soon as video is switched off or the camera
        /// stops being opened, open, connected or grabbing. It returns 0 when it ends.
        /// </summary>
        private uint Snap(object state)
        {
            while (_isVideoing && _currentCamera.Status == DeviceStatus.Opened && _currentCamera.Visitor.IsOpen && _currentCamera.Visitor.IsConnected && _currentCamera.Visitor.IsGrabbing)
            {
                try
                {
                    // Waits with a timeout of 5000 for a frame; a null result is skipped and the
                    // loop tries again.
                    IImageData imageData = _currentCamera.Snap(5000);
                    if (imageData != null)
                    {
                        if (imageData.IsSuccess)
                        {
                            // Passes disposeImage as true, so the converted bitmap is disposed
                            // once copied into the shared container.
                            UpdateImage(_imageService.ImageDataToBitmap(imageData), true);
                        }
                        else
                        {
                            // A failed capture clears the displayed image instead of leaving the
                            // last frame.
                            OriginalImageSource = null;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged and the loop keeps running while its conditions hold.
                    Logger.WriteLineError(ex.ToString());
                }
            }
            return 0;
        }

        /// <summary>
        /// 更新图片
        /// </summary>
        /// <param name="bitmap"></param>
        /// <param name="disposeImage"></param>
        private void UpdateImage(IBitmap bitmap, bool disposeImage = true)
        {
            // A null bitmap or one without Control shows nothing; a non-null bitmap is still
            // disposed below.
            if (bitmap != null && bitmap.Control != null)
            {
                if (_isCompress)
                {
                    IDisposable bmp = null;
                    try
                    {
                        // Locks on bitmap.Control while the thumbnail is made, so other code
                        // locking that object cannot use it at the same time.
                        lock (bitmap.Control)
                        {
                            bmp = _imageService.CreateThumbnailImage(bitmap, _compressRatio);
                        }

                        // Invoke blocks the calling thread until the main dispatcher has filled
                        // the container, so the finally block cannot dispose the thumbnail before
                        // it is copied.
                        ServiceManager.MainDispatcher.Invoke(() =>
                        {
                            _imageService.FillWriteableBitmap(_tempImageSource, bmp);
                            OriginalImageSource = _tempImageSource;
                        });
                    }
                    finally
                    {
                        bmp?.Dispose();
                    }
                }
                else
                {
                    // Without compression, bitmap.Control itself is copied; the blocking Invoke
                    // completes before the bitmap is disposed below.
                    ServiceManager.MainDispatcher.Invoke(() =>
                    {
                        _imageService.FillWriteableBitmap(_tempImageSource, (IDisposable)bitmap.Control);
                        OriginalImageSource = _tempImageSource;
                    });
                }

            }
            // The frame has been copied into the shared container by now.
            if (disposeImage)
                bitmap?.Dispose();
        }

        /// <summary>
        /// Removed devices are handled before added ones; each call rebuilds whole lists from the
        /// device service, so a change with both kinds may rebuild a list twice.
        /// </summary>
        private void DeviceService_DevicesChanged(object sender, CollectionChangedArgs<IDevice> e)
        {
            if(e.RemovedItems.Any())
                UpdateDevice(e.RemovedItems);
            if(e.AddedItems.Any())
                UpdateDevice(e.AddedItems);
        }

        /// <summary>
        /// Stores the chosen string variable ID; a cleared selection leaves the previous
        /// LightVariableID in place.
        /// </summary>
        private void BrightnessElementChoiceHeaderViewModel_SelectItemChanged(object sender, EventArgs e)
        {
            ElementViewModelBase elementViewModelBase = BrightnessElementChoiceHeaderVM.SelectedItem;
            if (elementViewModelBase != null)
            {
                _setting.LightVariableID = elementViewModelBase.GetValue() as string;
            }
        }

        /// <summary>
        /// Unlike the variable handlers, a cleared or unknown light ID resets LightID to SegNull.
        /// </summary>
        private void LightStringChoiceHeaderViewModel_SelectItemChanged(object sender, EventArgs e)
        {
            var str = LightStringChoiceHeaderVM.SelectedItem?.GetValue() as string;
            if (str != null && _lightDic.ContainsKey(str))
            {
                _setting.LightID = str;
            }
            else
            {
                _setting.LightID = SegNull;
            }
        }

        /// <summary>
        /// Stores the chosen double variable ID for gain; a cleared selection keeps the previous
        /// ID.
        /// </summary>
        private void GainElementChoiceHeaderViewModel_SelectItemChanged(object sender, EventArgs e)
        {
            ElementViewModelBase elementViewModelBase = GainElementChoiceHeaderVM.SelectedItem;
            if (elementViewModelBase != null)
            {
                _setting.GainVariableID = elementViewModelBase.GetValue() as string;
            }
        }

        /// <summary>
        /// Stores the chosen double variable ID for exposure; a cleared selection keeps the
        /// previous ID.
        /// </summary>
        private void ExposureElementChoiceHeaderViewModel_SelectItemChanged(object sender, EventArgs e)
        {
            ElementViewModelBase elementViewModelBase = ExposureElementChoiceHeaderVM.SelectedItem;
            if (elementViewModelBase != null)
            {
                _setting.ExposureVariableID = elementViewModelBase.GetValue() as string;
            }
        }

        /// <summary>
        /// A key missing from _cameraDic, or no selection, resets CameraID to SegNull.
        /// </summary>
        private void CameraStringChoiceHeaderViewModel_SelectItemChanged(object sender, EventArgs e)
        {
            string key = CameraStringChoiceHeaderVM.SelectedItem?.GetValue() as string;

            if (key != null && _cameraDic.ContainsKey(key))
            {
                _setting.CameraID = key;
            }
            else
            {
                _setting.CameraID = SegNull;
            }
        }

        /// <summary>
        /// One variable change is offered to all three choice lists, each filtered by its own
        /// variable type.
        /// </summary>
        private void VariableService_OnVariableChanged(object sender, DataItemEventArgs e)
        {
            SetElementChoiceHeaderViewModel(e, ExposureElementChoiceHeaderVM, typeof(double));
            SetElementChoiceHeaderViewModel(e, GainElementChoiceHeaderVM, typeof(double));
            SetElementChoiceHeaderViewModel(e, BrightnessElementChoiceHeaderVM, typeof(string));
        }

        /// <summary>
        /// 设置元件过变
        /// </summary>
        /// <param name="e"></param>
        /// <param name="vm"></param>
        /// <param name="type"></param>
        private void SetElementChoiceHeaderViewModel(DataItemEventArgs e, ElementChoiceHeaderViewModel vm, Type type)
        {
            var item = e.Source;
            var targetItem = item as IVariableItem;
            if (targetItem != null)
            {
                if (e.ChangeMode == DataItemChangeMode.ValueChanged || e.ChangeMode == DataItemChangeMode.Renamed
                    || e.ChangeMode == DataItemChangeMode.Removed || e.ChangeMode == DataItemChangeMode.TypeChanged)
                {

                    // Entries are matched by comparing their value's text with the variable Id.
                    ElementViewModelBase ele = vm.Items.FirstOrDefault(i =>
                        i.GetValue().ToString().Equals(targetItem.Id));
                    if (ele != null)
                    {
                        if (e.ChangeMode == DataItemChangeMode.ValueChanged
                            || e.ChangeMode == DataItemChangeMode.ValueChanged)
                        {
                            return;
                        }
                        if (e.ChangeMode == DataItemChangeMode.Renamed)
                        {
                            ele.Description = targetItem.Name;
                            return;
                        }

                        if (e.ChangeMode == DataItemChangeMode.Removed)
                        {
                            vm.RemoveItem(ele);
                            return;
                        }
                        if (e.ChangeMode == DataItemChangeMode.TypeChanged && targetItem.Type != type)
                        {
                            vm.RemoveItem(ele);
                            return;
                        }
                        return;
                    }

                    if (e.ChangeMode == DataItemChangeMode.TypeChanged && targetItem.Type == type)
                    {
                        vm.AddItem(new ElementStringVM() { Description = targetItem.Name, Value = targetItem.Id });
                        return;
                    }
                }
                else if (e.ChangeMode == DataItemChangeMode.Added && targetItem.Type == type)
                {
                    vm.AddItem(new ElementStringVM() { Description = targetItem.Name, Value = targetItem.Id });
                }
            }
        }

        /// <summary>
        /// Appends the new row's channel name, null when nothing is selected, so ChannelSet stays
        /// aligned with LightItems.
        /// </summary>
        private void OnAddCommandExecuted(object obj)
        {
            LightInfo cInfo = CreateNewLightItem();
            LightItems.Add(cInfo);
            _setting.ChannelSet.Add(cInfo.SelectedItem?.Name);
        }

        /// <summary>
        /// The ChannelSet entry is removed first, because IndexOf needs the row still in LightItems
        /// to give its position.
        /// </summary>
        private void OnDeleteCommandExecuted(object obj)
        {
            LightInfo cInfo = obj as LightInfo;
            if (cInfo != null)
            {
                _setting.ChannelSet.RemoveAt(LightItems.IndexOf(cInfo));
                cInfo.SelectedItemChanged -= LightInfo_SelectedItemChanged;
                LightItems.Remove(cInfo);
            }
        }

        /// <summary>
        /// Each device lands in at most one dictionary, a camera being checked first;
        /// Dictionary.Add throws on a duplicate Id.
        /// </summary>
        private void InitializeDevice()
        {
            _cameraDic = new Dictionary<string, CameraBase>();
            _lightDic = new Dictionary<string, LightControllerBase>();
            if (_deviceService.Devices != null)
            {
                foreach (var _device in _deviceService.Devices)
                {
                    CameraBase camera = _device as CameraBase;
                    if (camera != null)
                    {
                        _cameraDic.Add(camera.Id, camera);
                    }
                    else
                    {
                        LightControllerBase lightController = _device as LightControllerBase;
                        if (lightController != null)
                        {
                            _lightDic.Add(lightController.Id, lightController);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Matches Type exactly, so derived types are excluded; entries keep the variable service's
        /// order, each valued by variable Id.
        /// </summary>
        private ObservableCollection<ElementStringVM> GetVariables(Type type)
        {
            ObservableCollection<ElementStringVM> levelVariableItems = new ObservableCollection<ElementStringVM>();
            foreach (IVariableItem variableItem in _variableService.Items)
            {
                if (variableItem.Type == type)
                {
                    levelVariableItems.Add(new ElementStringVM() { Description = variableItem.Name, Value = variableItem.Id });
                }
            }

            return levelVariableItems;
        }

        /// <summary>
        /// Entry values are device Ids, which the camera selection handler checks against
        /// _cameraDic.
        /// </summary>
        private ObservableCollection<ElementStringVM> GetCameras()
        {
            ObservableCollection<ElementStringVM> cameras = new ObservableCollection<ElementStringVM>();
            foreach (var item in _cameraDic)
            {
                cameras.Add(new ElementStringVM() { Description = item.Value.DisplayName, Value = item.Value.Id });
            }

            return cameras;
        }

        private ObservableCollection<ElementStringVM> GetLights()
        {
            ObservableCollection<ElementStringVM> lights = new ObservableCollection<ElementStringVM>();
            foreach (var item in _lightDic)
            {
                lights.Add(new ElementStringVM() { Description = item.Value.DisplayName, Value = item.Value.Id });
            }

            return lights;
        }

        /// <summary>
        /// 创建新光源
        /// </summary>
        /// <returns></returns>
        private LightInfo CreateNewLightItem()
        {
            LightInfo lightInfo

                = new LightInfo(_currentLight);
            if (_currentLight != null)
            {
                lightInfo.SelectedItemChanged += LightInfo_SelectedItemChanged;
                lightInfo.Brightness = 0;
            }

            return lightInfo;
        }

        /// <summary>
        /// Writes the chosen channel name into ChannelSet at the row's position, relying on the two
        /// lists being aligned; a selection not among the row's Items is ignored.
        /// </summary>
        private void LightInfo_SelectedItemChanged(object sender, EventArgs e)
        {
            LightInfo lightInfo = sender as LightInfo;
            if (lightInfo.SelectedItem != null && lightInfo.Items.Contains(lightInfo.SelectedItem))
            {
                int index = LightItems.IndexOf(lightInfo);
                _setting.ChannelSet[index] = lightInfo.SelectedItem.Name;
            }
        }

        /// <summary>
        /// Rebuilds from the full device list and refreshes the choices; if the saved camera ID is
        /// gone, CameraID becomes SegNull and the current camera is cleared, otherwise the current
        /// camera object is kept.
        /// </summary>
        private void UpdateCamerasList()
        {
            _cameraDic = new Dictionary<string, CameraBase>();

            foreach (var _device in _deviceService.Devices)
            {
                CameraBase camera = _device as CameraBase;
                if (camera != null)
                {
                    _cameraDic.Add(camera.Id, camera);
                }
            }
            CameraStringChoiceHeaderVM.UpdateItems(GetCameras());
            if (!_cameraDic.ContainsKey(_setting.CameraID))
            {
                _setting.CameraID = SegNull;
                _currentCamera = null;
            }
        }

        /// <summary>
        /// Same as UpdateCamerasList for light controllers: a vanished LightID becomes SegNull and
        /// the current light is cleared.
        /// </summary>
        private void UpdateLightsList()
        {
            _lightDic = new Dictionary<string, LightControllerBase>();
            foreach (var _device in _deviceService.Devices)
            {
                LightControllerBase lc = _device as LightControllerBase;
                if (lc != null)
                {
                    _lightDic.Add(lc.Id, lc);
                }
            }
            LightStringChoiceHeaderVM.UpdateItems(GetLights());
            if (!_lightDic.ContainsKey(_setting.LightID))
            {
                _setting.LightID = SegNull;
                _currentLight = null;
            }
        }

        /// <summary>
        /// A single camera or light controller among the changed devices is enough to rebuild that
        /// whole list.
        /// </summary>
        private void UpdateDevice(IList<IDevice> devices)
        {
            if (devices.FirstOrDefault(p => p is CameraBase) != null)
            {
                UpdateCamerasList();
            }
            if (devices.FirstOrDefault(p => p is LightControllerBase) != null)
            {
                UpdateLightsList();
            }
        }

        /// <summary>
        /// Returns the position of the first entry whose Value equals id, or -1 when none does.
        /// </summary>
        private int GetIndexInVariables(ObservableCollection<ElementStringVM> variables, string id)
        {
            int count = -1;
            ElementStringVM c = variables.FirstOrDefault(p => p.Value == id);
            if (c != null)
            {
                count = variables.IndexOf(c);
            }
            return count;
        }
        /// <summary>
        /// These choice view models are created in InitializeSettingItems and their handlers are
        /// detached in OnClean.
        /// </summary>
        private ElementChoiceHeaderViewModel CameraStringChoiceHeaderVM { get; set; }
        private ElementChoiceHeaderViewModel ExposureElementChoiceHeaderVM { get; set; }
        private ElementChoiceHeaderViewModel GainElementChoiceHeaderVM { get; set; }

        private ElementChoiceHeaderViewModel LightStringChoiceHeaderVM { get; set; }

        private ElementChoiceHeaderViewModel BrightnessElementChoiceHeaderVM { get; set; }

    }
}
