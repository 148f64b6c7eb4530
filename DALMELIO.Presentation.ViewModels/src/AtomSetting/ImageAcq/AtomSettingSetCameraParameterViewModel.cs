/*
 * Lets the user edit the setting of a camera-parameter atom. Every property reads and writes
 * straight into `_setting`, so edits land in the atom's input setting object with no separate save
 * step. `InitializeSettingItems` builds the child view models: two enum radio selectors for camera
 * type and work mode, an MPA reference picker, and several value editors. Each value editor is
 * wrapped in a checkbox header whose callbacks route to a matching `NeedSet*` property. Each
 * `NeedSet*` setter stores the flag, enables or disables the wrapped editor, calls
 * `UpdateControlStatus` and raises change. The ref-changed handlers keep `SelectedMpa` and
 * `ExposureEnum3D.CustomValue` in step with the chosen references, and `OnClean` tears the
 * children down.
 */
namespace DALMELIO.Presentation.ViewModels.AtomSetting.ImageAcq
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using DALMELIO.Core;
    using DALMELIO.Core.CustomEventArgs;
    using DALMELIO.Infrastructure.Utilities;
    using DALMELIO.Models.Base.Specific;
    using DALMELIO.Models.Base.Specific.Device;
    using DALMELIO.Models.Base.Specific.MPA;
    using DALMELIO.Models.Base.Specific.Procedure;
    using DALMELIO.Presentation.ViewModels.Common.Reference;
    using DALMELIO.Presentation.ViewModels.Property;
    using DALMELIO.Services.Zalnovio;
    using DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq;

    public partial class AtomSettingSetCameraParameterViewModel : AtomSettingViewModelBase
    {
        #region Member Variables

        /// <summary>
        /// Key suffixes for the editor captions, which `Translate` expands under the
        /// "Atom.SetCameraParameter." prefix; for example `SegOutputGain` looks up
        /// "Atom.SetCameraParameter.Gain".
        /// </summary>
        private const string SegOutputExposure = "Exposure";
        private const string SegOutputGain = "Gain";
        private const string SegOutputGamma = "Gamma";
        private const string SegOutputBrightness = "Brightness";
        private const string SegOutputExposure3D = "Exposure3D";
        private const string SegOutputExposureEnum3D = "ExposureEnum3D";
        private const string SegOutputExposureNumber = "ExposureNumber3D";
        private const string SegOutputExposure2 = "Exposure2";
        private const string SegOutputExposure3 = "Exposure3";
        private const string SegOutputSamplingCycle = "SamplingCycle";
        private const string SegOutputProgramNo = "ProgramNo";

        /// <summary>
        /// Typed view of `Atom`, set by an as-cast in `InitializeSettingItems`, so it is null when
        /// the atom is some other type.
        /// </summary>
        private AtomSetCameraParameter _atomSetParameter;

        /// <summary>
        /// Editors kept as fields. The Exposure2, Exposure3, SamplingCycle and ProgramNo editors
        /// are locals and stay reachable only as `Content` of their checkbox wrappers.
        /// </summary>
        private AtomRefItemControlViewModel _refExposureVM;
        private AtomRefItemControlViewModel _refGainVM;
        private AtomRefItemControlViewModel _refGammaVM;
        private AtomRefItemControlViewModel _refBrightnessVM;
        private AtomRefItemControlViewModel _refExposure3DVM;
        private AtomEnumRefItemControlViewModel _refExposureEnumVM;

        /// <summary>
        /// Backing fields for the 3D camera selector start false, while the 2D selector fields
        /// start true.
        /// </summary>
        private bool _selectCamera3DEnable;
        private bool _selectCamera3DVisible;

        /// <summary>
        /// Fetched from `ServiceManager` during initialisation; `Cameras` and `Cameras3D` query it
        /// each time they are read, so they are unusable before `InitializeSettingItems` runs.
        /// </summary>
        private IDeviceService _deviceService;

        #endregion
        /// <summary>
        /// Only passes the atom to the base; `_setting`, the device service and all child view
        /// models stay null until `InitializeSettingItems` runs.
        /// </summary>
        public AtomSettingSetCameraParameterViewModel(IAtom atom)
           : base(atom)
        {
        }

        #region Properties

        /// <inheritdoc/>
        public override AtomSettingWindowSize WindowSize => AtomSettingWindowSize.Medium;

        /// <summary>
        /// The atom's input setting cast to its concrete type; null if `InputSetting` is not an
        /// `AtomSetCameraParameterSetting`, in which case no child view model is built.
        /// </summary>
        private AtomSetCameraParameterSetting _setting { get; set; }

        // 添加属性用于设备指定模式
        public EnumSettableRadiosHeaderViewModel CameraTypeSelectViewModel { get; set; }

        // 添加属性用于换型方式指定
        public EnumSettableRadiosHeaderViewModel ModeSelectViewModel { get; set; }

        // 添加属性用于MPA结果指定
        public RefItemControlViewModel MpaVM { get; set; }

        public string CameraId
        {
            get
            {
                return _setting.CameraId;
            }

            set
            {
                // Assigning the current id again returns here, so it neither re-runs
                // `UpdateControlStatus` nor raises `PropertyChanged`.
                if (_setting.CameraId == value)
                {
                    return;
                }
                _setting.CameraId = value;
                // Runs after the new id is stored and before listeners are notified, so anything
                // it derives from `_setting` already sees the new camera.
                this.UpdateControlStatus();
                RaisePropertyChanged(nameof(CameraId));
            }
        }
        public string Camera3DId
        {
            get
            {
                return _setting.Camera3DId;
            }

            set
            {
                // Same early return as `CameraId`, applied to the 3D camera id.
                if (_setting.Camera3DId == value)
                {
                    return;
                }
                _setting.Camera3DId = value;
                this.UpdateControlStatus();
                RaisePropertyChanged(nameof(Camera3DId));
            }
        }
        private bool _isRVCCamera;
        /// <summary>
        /// Pure view state, not stored in `_setting`. It has no equality check, so every assignment
        /// raises `PropertyChanged`, even when the value is unchanged.
        /// </summary>
        public bool IsRVCCamera
        {
            get
            {
                return _isRVCCamera;

            }
            set
            {
                _isRVCCamera = value;
                RaisePropertyChanged(nameof(IsRVCCamera));
            }
        }
        /// <summary>
        /// Each wrapper shows a checkbox header over an editor held in `Content`. Toggling the
        /// checkbox calls the setter lambda passed at construction, which writes the matching
        /// `NeedSet*` property.
        /// </summary>
        public CheckBoxWithHeaderContentHeaderViewModel ExposureVM { get; set; }

        public CheckBoxWithHeaderContentHeaderViewModel GainVM { get; set; }

        public CheckBoxWithHeaderContentHeaderViewModel BrightnessVM { get; set; }

        public CheckBoxWithHeaderContentHeaderViewModel GammaVM { get; set; }

        // 添加光度相机3DexposureVM
        public CheckBoxWithHeaderContentHeaderViewModel Exposure3DVM { get; set; }

        public CheckBoxWithHeaderContentHeaderViewModel ExposureEnumVM { get; set; }

        // 添加光度相机exponumVM
        public RefItemControlViewModel ExposureNumberValueVM { get; set; }

        /// <summary>
        /// Wraps `ExposureNumberValueVM`, which is also exposed separately so that `OnClean` can
        /// detach `ExposureNumber_RefItemChanged` from it.
        /// </summary>
        public CheckBoxWithHeaderContentHeaderViewModel ExposureNumberVM { get; set; }

        // 添加光度相机2dexpo2VM
        public CheckBoxWithHeaderContentHeaderViewModel Exposure2VM { get; set; }

        // 添加光度相机2dexpo3VM
        public CheckBoxWithHeaderContentHeaderViewModel Exposure3VM { get; set; }

        // 添加光度相机samplingcycle
        public CheckBoxWithHeaderContentHeaderViewModel SamplingCycleVM { get; set; }

        // 添加光度相机programno
        public CheckBoxWithHeaderContentHeaderViewModel ProgramNoVM { get; set; }

        /// <summary>
        /// Computed from `_setting` with no backing field, so it only notifies when `SetCameraType`
        /// raises it explicitly.
        /// </summary>
        public bool Is2DCamera => _setting.CameraType == CameraType.AtomCameraType_2D;

        /// <summary>
        /// Computed like `Is2DCamera`; `SetCameraWorkMode` raises its change notification by hand.
        /// </summary>
        public bool IsDirectlySetupMode => _setting.CameraWorkMode == CameraWorkMode.AtomCameraMode_DirectlySetup;

        /// <summary>
        /// Starts true, so the 2D camera selector is shown and enabled before any status update.
        /// </summary>
        private bool _selectCameraVisible = true;

        public bool SelectCameraVisible
        {
            get => _selectCameraVisible;
            set
            {
                _selectCameraVisible = value;
                RaisePropertyChanged(nameof(SelectCameraVisible));
            }
        }



        private bool _selectCameraEnable = true;

        public bool SelectCameraEnable
        {
            get => _selectCameraEnable;
            set
            {
                _selectCameraEnable = value;
                RaisePropertyChanged(nameof(SelectCameraEnable));
            }
        }

        /// <summary>
        /// Deferred LINQ over the device list, evaluated on each enumeration. It yields every
        /// device that implements `ICamera`, in the device service's order.
        /// </summary>
        public IEnumerable<ICamera> Cameras => _deviceService.Devices.Where(x => x is ICamera).Select(x => x as ICamera);

        //是否使用Exposure
        public bool NeedSetExposure
        {
            get
            {
                return _setting.NeedSetExposure;
            }
            // Ticking or unticking the Exposure checkbox arrives here through the wrapper's
            // lambda. For example, false stores `NeedSetExposure = false`, disables
            // `ExposureVM.Content` so the value cannot be edited, then calls `UpdateControlStatus`
            // and notifies. The other `NeedSet*` setters follow the same sequence for their own
            // wrappers.
            set
            {
                if (_setting.NeedSetExposure == value)
                {
                    return;
                }

                _setting.NeedSetExposure = value;
                this.ExposureVM.Content.IsEnabled = value;
                UpdateControlStatus();
                RaisePropertyChanged(nameof(NeedSetExposure));
            }
        }

        // 是否使用Gain
        public bool NeedSetGain
        {
            get
            {
                return _setting.NeedSetGain;
            }
            set
            {
                if (_setting.NeedSetGain == value)
                {
                    return;
                }

                _setting.NeedSetGain = value;
                this.GainVM.Content.IsEnabled = value;
                UpdateControlStatus();
                RaisePropertyChanged(nameof(NeedSetGain));
            }
        }

        //是否使用Brightness
        public bool NeedSetBrightness
        {
            get
            {
                return _setting.NeedSetBrightness;
            }
            set
            {
                if (_setting.NeedSetBrightness == value)
                {
                    return;
                }

                _setting.NeedSetBrightness = value;
                this.BrightnessVM.Content.IsEnabled = value;
                UpdateControlStatus();
                RaisePropertyChanged(nameof(NeedSetBrightness));
            }
        }

        // 是否使用Gamma 
        public bool NeedSetGamma
        {
            get
            {
                return (InputSetting as AtomSetCameraParameterSetting).NeedSetGamma;
            }
            // The change check and the write both go through `_setting`, and the wrapped Gamma
            // editor is enabled or disabled to match the new flag.
            set
            {
                if (_setting.NeedSetGamma == value)
                {
                    return;
                }

                _setting.NeedSetGamma = value;
                this.GammaVM.Content.IsEnabled = value;
                UpdateControlStatus();
                RaisePropertyChanged(nameof(NeedSetGamma));
            }
        }

        //是否使用Exposure 3D曝光
        public bool NeedSetExposure3D
        {
            get { return _setting.NeedSetExposure3D; }
            set
            {
                if (_setting.NeedSetExposure3D == value)
                {
                    return;
                }
                _setting.NeedSetExposure3D = value;
                this.Exposure3DVM.Content.IsEnabled = value;
                UpdateControlStatus();
                RaisePropertyChanged(nameof(NeedSetExposure3D));
            }
        }

        //是否使用Exposure Enum回调
        public bool NeedSetExposureEnum3D
        {
            get { return _setting.NeedSetExposureEnum3D; }
            // Enables or disables the exposure enum editor along with the flag. That editor's
            // value is kept in `CustomValue` by `ExposureEnum_RefItemChanged`.
            set
            {
                if (_setting.NeedSetExposureEnum3D == value)
                {
                    return;
                }
                _setting.NeedSetExposureEnum3D = value;
                this.ExposureEnumVM.Content.IsEnabled = value;
                UpdateControlStatus();
                RaisePropertyChanged(nameof(NeedSetExposureEnum3D));
            }
        }

        //是否使用Exposure Number回调
        public bool NeedSetExposureNumber
        {
            get { return _setting.NeedSetExposureNumber; }
            // Gates the exposure-number editor, whose changes also re-run `UpdateControlStatus`
            // through `ExposureNumber_RefItemChanged`.
            set
            {
                if (_setting.NeedSetExposureNumber == value)
                {
                    return;
                }
                _setting.NeedSetExposureNumber = value;
                this.ExposureNumberVM.Content.IsEnabled = value;
                UpdateControlStatus();
                RaisePropertyChanged(nameof(NeedSetExposureNumber));
            }
        }

        //是否使用2dexposure2回调
        public bool NeedSetExposure2
        {
            get { return _setting.NeedSetExposure2; }
            set
            {
                if (_setting.NeedSetExposure2 == value)
                {
                    return;
                }
                _setting.NeedSetExposure2 = value;
                this.Exposure2VM.Content.IsEnabled = value;
                UpdateControlStatus();
                RaisePropertyChanged(nameof(NeedSetExposure2));
            }
        }

        //是否使用2dexposure3回调
        public bool NeedSetExposure3
        {
            get { return _setting.NeedSetExposure3; }
            set
            {
                if (_setting.NeedSetExposure3 == value)
                {
                    return;
                }
                _setting.NeedSetExposure3 = value;
                this.Exposure3VM.Content.IsEnabled = value;
                UpdateControlStatus();
                RaisePropertyChanged(nameof(NeedSetExposure3));
            }
        }

        //是否使用SamplingCycle回调
        public bool NeedSetSamplingCycle
        {
            get { return _setting.NeedSetSamplingCycle; }
            set
            {
                if (_setting.NeedSetSamplingCycle == value)
                {
                    return;
                }
                _setting.NeedSetSamplingCycle = value;
                this.SamplingCycleVM.Content.IsEnabled = value;
                UpdateControlStatus();
                RaisePropertyChanged(nameof(NeedSetSamplingCycle));
            }
        }

        //是否使用ProgramNo回调
        public bool NeedSetProgramNo
        {
            get { return _setting.NeedSetProgramNo; }
            set
            {
                if (_setting.NeedSetProgramNo == value)
                {
                    return;
                }
                _setting.NeedSetProgramNo = value;
                this.ProgramNoVM.Content.IsEnabled = value;
                UpdateControlStatus();
                RaisePropertyChanged(nameof(NeedSetProgramNo));
            }
        }

        /// <summary>
        /// No equality check, so every assignment raises `PropertyChanged`.
        /// </summary>
        public bool SelectCamera3DVisible
        {
            get => _selectCamera3DVisible;
            set
            {
                _selectCamera3DVisible = value;
                RaisePropertyChanged(nameof(SelectCamera3DVisible));
            }
        }

        public bool SelectCamera3DEnable
        {
            get => _selectCamera3DEnable;
            set
            {
                _selectCamera3DEnable = value;
                RaisePropertyChanged(nameof(SelectCamera3DEnable));
            }
        }

        /// <summary>
        /// Same deferred filter as `Cameras`, but for devices that implement `ICamera3D`.
        /// </summary>
        public IEnumerable<ICamera3D> Cameras3D => _deviceService.Devices.Where(x => x is ICamera3D).Select(x => x as ICamera3D);
        #endregion

        #region Private Methods

        #region Overrides of AtomSettingViewModelBase

        /// <inheritdoc/>
        protected override void InitializeSettingItems()
        {
            // Both as-casts yield null on a type mismatch rather than throwing; only `_setting` is
            // checked below.
            _atomSetParameter = Atom as AtomSetCameraParameter;
            _setting = InputSetting as AtomSetCameraParameterSetting;
            
            _deviceService = ServiceManager.Instance.GetService<IDeviceService>();
            // With no usable setting, none of the child view models is created, so every wrapper
            // property stays null.
            if (_setting != null)
            {
                // 初始化设备指定模式ViewModel
                CameraTypeSelectViewModel = new EnumSettableRadiosHeaderViewModel(
                    Translate("CameraTypeSelect"),
                    typeof(CameraType),
                    SetCameraType,
                    GetCameraType);
                
                // 初始化换型模式ViewModel
                ModeSelectViewModel = new EnumSettableRadiosHeaderViewModel(
                    Translate("ModeSelect"),
                    typeof(CameraWorkMode),
                    SetCameraWorkMode,
                    GetCameraWorkMode);

                // 初始化MPA结果引用ViewModel
                MpaVM = new AtomRefItemControlViewModel(Atom, _setting, _setting.MpaDisplayName)
                {
                    Description = Translate("UseMpa"),
                    CompatibleTypes = new List<Type> { typeof(IMPAAdjustImageData) },
                    DataSourceFilter = DataSource.Recipe,

                };
                // Removing before adding leaves exactly one subscription of this handler on the
                // new `MpaVM`.
                MpaVM.RefItemChanged -= MpaVM_RefItemChanged;
                MpaVM.RefItemChanged += MpaVM_RefItemChanged;
                // Restores `SelectedMpa` from a reference saved earlier, using the same type test
                // as `MpaVM_RefItemChanged`. Unlike that handler, it leaves `SelectedMpa`
                // untouched when no reference exists.
                if (_setting.ContainsReference(_setting.MpaDisplayName))
                {

                    Type referenceType = _setting.GetReferencedType(_setting.MpaDisplayName);
                    // `SelectedMpa` is only set when the referenced type can be treated as
                    // `IMPAAdjustImageData`; the as-cast still yields null if the data itself is
                    // not one.
                    if (typeof(IMPAAdjustImageData).IsAssignableFrom(referenceType))
                    {
                        // 获取引用的数据
                        IMPAAdjustImageData mpaLens = _setting.GetReferencedData((RefItemBase)_setting.MpaDisplayName) as IMPAAdjustImageData;
                        _setting.SelectedMpa = mpaLens;

                    }

                }
                // Exposure accepts a manual number or a reference to a double or int source, with
                // a minimum of 0 and no decimal digits.
                _refExposureVM = new AtomRefItemControlViewModel(Atom, Atom.Setting, _setting.Exposure)
                {
                    Description = Translate(SegOutputExposure),
                    MinValue = 0,
                    DecimalDigit = 0,
                    CompatibleTypes = new List<Type> { typeof(double), typeof(int) }
                };
                // The header text reuses the editor's translated description. The getter and
                // setter lambdas bind the checkbox to `NeedSetExposure`.
                ExposureVM = new CheckBoxWithHeaderContentHeaderViewModel(
                    _refExposureVM.Description,
                    _refExposureVM,
                    (value) => this.NeedSetExposure = value,
                    () => this.NeedSetExposure);
                // Set directly because the `NeedSet*` setter only acts on a change, so it never
                // runs for the value loaded from the setting.
                ExposureVM.Content.IsEnabled = this.NeedSetExposure;


                // Gain, like Gamma below, is edited with three decimal digits and a minimum of 0.
                _refGainVM = new AtomRefItemControlViewModel(Atom, Atom.Setting, _setting.Gain)
                {
                    Description = Translate(SegOutputGain),
                    MinValue = 0,
                    DecimalDigit = 3,
                    CompatibleTypes = new List<Type> { typeof(double), typeof(int) }
                };
                GainVM = new CheckBoxWithHeaderContentHeaderViewModel(
                    _refGainVM.Description,
                    _refGainVM,
                    (value) => this.NeedSetGain = value,
                    () => this.NeedSetGain);
                GainVM.Content.IsEnabled = this.NeedSetGain;


                _refGammaVM = new AtomRefItemControlViewModel(Atom, Atom.Setting, _setting.Gamma)
                {
                    Description = Translate(SegOutputGamma),
                    MinValue = 0,
                    DecimalDigit = 3,
                    CompatibleTypes = new List<Type> { typeof(double), typeof(int) }
                };
                GammaVM = new CheckBoxWithHeaderContentHeaderViewModel(
                    _refGammaVM.Description,
                    _refGammaVM,
                    (value) => this.NeedSetGamma = value,
                    () => this.NeedSetGamma);
                GammaVM.Content.IsEnabled = this.NeedSetGamma;

                // Brightness uses a minimum of 0 and whole numbers.
                _refBrightnessVM = new AtomRefItemControlViewModel(Atom, Atom.Setting, _setting.Brightness)
                {
                    Description = Translate(SegOutputBrightness),
                    MinValue = 0,
                    DecimalDigit = 0,
                    CompatibleTypes = new List<Type> { typeof(double), typeof(int) }
                };
                BrightnessVM = new CheckBoxWithHeaderContentHeaderViewModel(
                    _refBrightnessVM.Description,
                    _refBrightnessVM,
                    (value) => this.NeedSetBrightness = value,
                    () => this.NeedSetBrightness);
                BrightnessVM.Content.IsEnabled = this.NeedSetBrightness;


                // 初始化Exposure 3D文本框
                _refExposure3DVM = new AtomRefItemControlViewModel(Atom, Atom.Setting, _setting.Exposure3D)
                {
                    Description = Translate(SegOutputExposure),
                    MinValue = 0,
                    DecimalDigit = 0,
                    CompatibleTypes = new List<Type> { typeof(double), typeof(int) }
                };
                Exposure3DVM = new CheckBoxWithHeaderContentHeaderViewModel(
                    _refExposure3DVM.Description,
                    _refExposure3DVM,
                    (value) => this.NeedSetExposure3D = value,
                    () => this.NeedSetExposure3D);
                Exposure3DVM.Content.IsEnabled = this.NeedSetExposure3D;
                // Starting visibility differs by item: Exposure3D and SamplingCycle start shown,
                // while ExposureEnum, ExposureNumber, Exposure2, Exposure3 and ProgramNo start
                // hidden.
                Exposure3DVM.IsVisible = true;

                //初始化Exposure Enum回调
                _refExposureEnumVM = new AtomEnumRefItemControlViewModel(Atom, Atom.Setting, _setting.ExposureEnum3D)
                {
                    Description = Translate(SegOutputExposure),
                    ManualContent = new EnumChoiceRefItemManualContentViewModel(this.GetExposureList(), (PhoskeyExposureEnum)_setting.ExposureEnum3D.CustomValue),
                    CompatibleTypes = new List<Type> { typeof(Enum), typeof(int) },
                    DataSourceFilter = DataSource.Manual | DataSource.Atom | DataSource.Variable | DataSource.Recipe,
                    IsReferenceMode = _setting.ExposureEnum3D.IsReferenceMode,
                    IsForceRef = true

                };
                // The enum editor built above lists every `PhoskeyExposureEnum` value as a manual
                // choice. It preselects the stored int `CustomValue` cast to that enum, forces
                // reference mode and accepts Enum or int sources from the manual, atom, variable
                // and recipe data sources. This handler copies each change into `CustomValue`.
                _refExposureEnumVM.RefItemChanged -= ExposureEnum_RefItemChanged;
                _refExposureEnumVM.RefItemChanged += ExposureEnum_RefItemChanged;


                ExposureEnumVM = new CheckBoxWithHeaderContentHeaderViewModel(
                    _refExposureEnumVM.Description,
                    _refExposureEnumVM,
                    (value) => this.NeedSetExposureEnum3D = value,
                    () => this.NeedSetExposureEnum3D);
                ExposureEnumVM.Content.IsEnabled = this.NeedSetExposureEnum3D;
                ExposureEnumVM.IsVisible = false;


                // 初始化Exposure Number文本框
                ExposureNumberValueVM = new AtomRefItemControlViewModel(Atom, Atom.Setting, _setting.ExposureNumber)
                {
                    Description = Translate("ExposureNumber"),
                    MinValue = 1,
                    MaxValue = 3,
                    DecimalDigit = 1,
                    CompatibleTypes = new List<Type> { typeof(double), typeof(int) },

                };
                // The exposure-number editor allows values from 1 to 3 with one decimal digit;
                // this handler re-runs `UpdateControlStatus` on every change of it.
                ExposureNumberValueVM.RefItemChanged -= ExposureNumber_RefItemChanged;
                ExposureNumberValueVM.RefItemChanged += ExposureNumber_RefItemChanged;
                ExposureNumberVM = new CheckBoxWithHeaderContentHeaderViewModel(
                    ExposureNumberValueVM.Description,
                    ExposureNumberValueVM,
                    (value) => this.NeedSetExposureNumber = value,
                    () => this.NeedSetExposureNumber);
                ExposureNumberVM.Content.IsEnabled = this.NeedSetExposureNumber;
                ExposureNumberVM.IsVisible = false;

                // 初始化exposure2文本框
                var refExposure2VM = new AtomRefItemControlViewModel(Atom, Atom.Setting, _setting.Exposure2)
                {
                    Description = Translate(SegOutputExposure2),
                    MinValue = 0,
                    DecimalDigit = 0,
                    CompatibleTypes = new List<Type> { typeof(double), typeof(int) }
                };
                // The Exposure2 and Exposure3 editors below follow the Exposure pattern: a minimum
                // of 0 and whole numbers.
                Exposure2VM = new CheckBoxWithHeaderContentHeaderViewModel(
                    refExposure2VM.Description,
                    refExposure2VM,
                    (value) => this.NeedSetExposure2 = value,
                    () => this.NeedSetExposure2);
                Exposure2VM.IsVisible = false;

                // 初始化exposure3文本框
                var refExposure3VM = new AtomRefItemControlViewModel(Atom, Atom.Setting, _setting.Exposure3)
                {
                    Description = Translate(SegOutputExposure3),
                    MinValue = 0,
                    DecimalDigit = 0,
                    CompatibleTypes = new List<Type> { typeof(double), typeof(int) }
                };
                Exposure3VM = new CheckBoxWithHeaderContentHeaderViewModel(
                    refExposure3VM.Description,
                    refExposure3VM,
                    (value) => this.NeedSetExposure3 = value,
                    () => this.NeedSetExposure3);
                Exposure3VM.IsVisible = false;

                // 初始化samplingcycle文本框
                var refSamplingCycleVM = new AtomRefItemControlViewModel(Atom, Atom.Setting, _setting.SamplingCycle)
                {
                    Description = Translate(SegOutputSamplingCycle),
                    MinValue = 2,
                    DecimalDigit = 1,
                    CompatibleTypes = new List<Type> { typeof(double), typeof(int) },
                };
                // SamplingCycle has a minimum of 2 and one decimal digit.
                SamplingCycleVM = new CheckBoxWithHeaderContentHeaderViewModel(
                    refSamplingCycleVM.Description,
                    refSamplingCycleVM,
                    (value) => this.NeedSetSamplingCycle = value,
                    () => this.NeedSetSamplingCycle);
                SamplingCycleVM.Content.IsEnabled = this.NeedSetSamplingCycle;
                SamplingCycleVM.IsVisible = true;


                // 初始化ProgramNo文本框
                var refProgramNoVM = new AtomRefItemControlViewModel(Atom, Atom.Setting, _setting.ProgramNo)
                {
                    Description = Translate(SegOutputProgramNo),
                    MinValue = 0,
                    DecimalDigit = 1,
                    CompatibleTypes = new List<Type> { typeof(double), typeof(int) }
                };
                // ProgramNo has a minimum of 0 and one decimal digit.
                ProgramNoVM = new CheckBoxWithHeaderContentHeaderViewModel(
                    refProgramNoVM.Description,
                    refProgramNoVM,
                    (value) => this.NeedSetProgramNo = value,
                    () => this.NeedSetProgramNo);
                ProgramNoVM.Content.IsEnabled = this.NeedSetProgramNo;
                ProgramNoVM.IsVisible = false;

                // A single status update once every wrapper exists. The enabled states above were
                // assigned without going through the `NeedSet*` setters, so this is the call that
                // covers the loaded state.
                this.UpdateControlStatus();

            }
        }
        /// <summary>
        /// Only acts on reference changes; value-mode edits are ignored. A compatible reference
        /// sets `SelectedMpa` to the referenced data, and removing the reference sets it to null. A
        /// reference of any other type leaves the previous `SelectedMpa` in place.
        /// </summary>
        private void MpaVM_RefItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            if(mode== RefChangeMode.Ref)
            {
                if (_setting.ContainsReference(_setting.MpaDisplayName))
                {

                    Type referenceType = _setting.GetReferencedType(_setting.MpaDisplayName);
                    if (typeof(IMPAAdjustImageData).IsAssignableFrom(referenceType))
                    {
                        // 获取引用的数据
                        IMPAAdjustImageData mpaLens = _setting.GetReferencedData((RefItemBase)_setting.MpaDisplayName) as IMPAAdjustImageData;
                        _setting.SelectedMpa = mpaLens;

                    }

                }
                else
                {
                    // 没有引用时将selectedmpa设为null
                    _setting.SelectedMpa = null;
                }
            }
         
        }
        /// <summary>
        /// Re-runs `UpdateControlStatus` on every change of the exposure-number editor, whatever
        /// its mode.
        /// </summary>
        private void ExposureNumber_RefItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            this.UpdateControlStatus();
        }
        /// <summary>
        /// Keeps the stored int `CustomValue` of `ExposureEnum3D` equal to what the editor shows,
        /// after first re-running `UpdateControlStatus` for every change.
        /// </summary>
        private void ExposureEnum_RefItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {

            this.UpdateControlStatus();
            if (mode == RefChangeMode.Ref)
            {
                if (_setting.ContainsReference(_setting.ExposureEnum3D))
                {

                    Type referenceType = _setting.GetReferencedType(_setting.ExposureEnum3D);
                    // Only an exactly int-typed reference passes this test. For example, a
                    // reference to a double variable leaves `CustomValue` at its previous number.
                    if (typeof(int).IsAssignableFrom(referenceType))
                    {
                        // 获取引用的数据
                        int exposureEnum3DReferenceValue = _setting.GetReferencedData(_setting.ExposureEnum3D);
                        _setting.ExposureEnum3D.CustomValue = exposureEnum3DReferenceValue;

                    }

                }
                else
                {
                    // 没有引用时将exposureenum3dvalue设为0
                    _setting.ExposureEnum3D.CustomValue = 0;
                    return;
                }
            }
            else if (mode == RefChangeMode.Value)
            {
                // A manual pick stores the chosen value as an int; the manual choices come from
                // `PhoskeyExposureEnum`.
                _setting.ExposureEnum3D.CustomValue = (int)e.NewValue;
            }

        }
        /// <summary>
        /// Getter callback that lets the camera-type radio list show the current selection.
        /// </summary>
        private Enum GetCameraType()
        {
            return _setting.CameraType;
        }
        
        /// <summary>
        /// The radio list is built from `typeof(CameraType)`, so the `Enum` it passes back casts to
        /// `CameraType`.
        /// </summary>
        private void SetCameraType(Enum @enum)
        {

            _setting.CameraType = (CameraType)@enum;
           

            // 更新控件可见性
            this.UpdateControlStatus();
            // Raised by hand because `Is2DCamera` is computed from `_setting` and has no setter of
            // its own.
            RaisePropertyChanged(nameof(Is2DCamera));
        }
        /// <summary>
        /// Getter callback that lets the work-mode radio list show the current selection.
        /// </summary>
        private Enum GetCameraWorkMode()
        {
            return _setting.CameraWorkMode;
        }
        
        /// <summary>
        /// Mirrors `SetCameraType` for the work-mode radio list built from
        /// `typeof(CameraWorkMode)`.
        /// </summary>
        private void SetCameraWorkMode(Enum @enum)
        {
            
            _setting.CameraWorkMode = (CameraWorkMode)@enum;

            // 更新控件可见性
            this.UpdateControlStatus();
            
            // Raised by hand because `IsDirectlySetupMode` is computed from `CameraWorkMode`.
            RaisePropertyChanged(nameof(IsDirectlySetupMode));
        }
        /// <inheritdoc/>
        protected override void OnClean()
        {
            // Cleans the base first and then each child in turn, nulling each property after its
            // `Clean` so the view model drops its references to them.
            base.OnClean();
            
            CameraTypeSelectViewModel.Clean();
            CameraTypeSelectViewModel = null;
            
            ModeSelectViewModel.Clean();
            ModeSelectViewModel = null;
            
            MpaVM?.Clean();
            MpaVM = null;

            this.ExposureVM?.Clean();
            this.ExposureVM = null;

            this.GainVM?.Clean();
            this.GainVM = null;

            this.GammaVM?.Clean();
            this.GammaVM = null;

            this.BrightnessVM?.Clean();
            this.BrightnessVM = null;

            this.Exposure3DVM?.Clean();
            this.Exposure3DVM = null;

            this.ExposureEnumVM?.Clean();
            this.ExposureEnumVM = null;

            // The handler is detached from the inner editor before its wrapper is cleaned, since
            // the subscription was made on `ExposureNumberValueVM` rather than on the wrapper.
            this.ExposureNumberValueVM.RefItemChanged -= ExposureNumber_RefItemChanged;
            this.ExposureNumberVM?.Clean();
            this.ExposureNumberVM = null;

            this.Exposure2VM?.Clean();
            this.Exposure2VM = null;

            this.Exposure3VM?.Clean();
            this.Exposure3VM = null;

            this.SamplingCycleVM?.Clean();
            this.SamplingCycleVM = null;

            this.ProgramNoVM?.Clean();
            this.ProgramNoVM = null;
        }

        #endregion

        /// <summary>
        /// Prefixes the key with "Atom.SetCameraParameter."; for example "ModeSelect" becomes
        /// "Atom.SetCameraParameter.ModeSelect" before the lookup.
        /// </summary>
        private string Translate(string key) => TranslateHelper.Translate($"Atom.SetCameraParameter.{key}", true, false);
        private List<Enum> _exposureEnumList = new List<Enum>();
        /// <summary>
        /// Rebuilds and replaces `_exposureEnumList` on each call. The list holds every
        /// `PhoskeyExposureEnum` value in the order `Enum.GetValues` returns them, which is sorted
        /// by underlying value.
        /// </summary>
        private List<Enum> GetExposureList()
        {
            _exposureEnumList = Enum.GetValues(typeof(PhoskeyExposureEnum)).Cast<Enum>().ToList();
            return _exposureEnumList;
        }
        #endregion
    }
}
