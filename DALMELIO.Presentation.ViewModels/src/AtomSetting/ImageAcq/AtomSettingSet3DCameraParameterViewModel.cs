/*
 * Edits the setting of an atom that sets parameters on a 3D camera: the camera id and optional
 * exposure, exposure choice, gain, gamma, exposure count, second and third exposures, sampling
 * cycle and program number. Each optional parameter is a row that wraps a value editor in a
 * checkbox. The editor is bound to the matching reference item of the setting, and the checkbox
 * reads and writes its state through the NeedSet properties, which also enable or disable the
 * editor. InitializeSettingItems builds the rows and then calls Update, which shows or hides rows
 * from the selected camera's interfaces and the exposure count. Changes to the camera id, the
 * count flag, the count value or the exposure choice call Update again, and OnClean tears the rows
 * down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.ImageAcq
{
    /// <summary>
    /// Rows are built only when the atom's InputSetting is an AtomSet3DCameraParameterSetting; the
    /// property accessors read and write through _inputSetting without a null check.
    /// </summary>
    public class AtomSettingSet3DCameraParameterViewModel : AtomSettingViewModelBase
    {
        #region Fields

        /// <summary>
        /// Backing field for IsRVCCamera, written by Update from whether the resolved camera
        /// implements IRVCCamera.
        /// </summary>
        private bool _isRVCCamera;

        /// <summary>
        /// Typed view of the base InputSetting, null if that setting is of another type; every
        /// NeedSet property reads and writes straight through it, so this view model keeps no copy
        /// of the flags.
        /// </summary>
        private AtomSet3DCameraParameterSetting _inputSetting;

        #endregion

        #region Enum List

        /// <summary>
        /// Kept in a field, unlike most value editors, because its RefItemChanged handler is
        /// attached to it and ExposureEnumVM wraps it.
        /// </summary>
        private AtomEnumRefItemControlViewModel _refExposureEnumVM;

        /// <summary>
        /// Cached list of exposure choices, rebuilt each time GetExposureList runs.
        /// </summary>
        private List<Enum> _exposureEnumList = new List<Enum>();

        #endregion

        #region Ctor

        public AtomSettingSet3DCameraParameterViewModel(IAtom atom)
            : base(atom)
        {
            // Assigned here and again in InitializeSettingItems; the as-cast gives null for any
            // other setting type instead of throwing.
            _inputSetting = InputSetting as AtomSet3DCameraParameterSetting;
        }

        #endregion

        #region Properties

        public string CameraId
        {
            get
            {
                return _inputSetting.CameraId;
            }
            set
            {
                if (_inputSetting.CameraId == value)
                {
                    return;
                }

                _inputSetting.CameraId = value;
                // CameraId變更影響ExposureValue範圍,會需要更新
                Update();
                // Update runs before the notification, so row visibility already matches the new
                // camera when listeners react to the id change.
                this.RaisePropertyChanged(nameof(CameraId));
            }
        }

        public bool IsRVCCamera
        {
            get
            {
                return _isRVCCamera;
            }
            set
            {
                // There is no equality check here, so every Update call raises this notification
                // even when the camera type has not changed.
                _isRVCCamera = value;
                this.RaisePropertyChanged(nameof(IsRVCCamera));
            }
        }

        #region Camera

        private bool _selectCameraEnable = true;
        public bool SelectCameraEnable
        {
            get
            {
                return _selectCameraEnable;
            }
            set
            {
                _selectCameraEnable = value;
                this.RaisePropertyChanged(nameof(SelectCameraEnable));
            }
        }

        /// <summary>
        /// Exposed apart from ExposureNumberVM because its RefItemChanged event is used to refresh
        /// the rows when the exposure count changes.
        /// </summary>
        public RefItemControlViewModel ExposureNumberValueVM { get; set; }

        #endregion

        #region Control ViewModel

        /// <summary>
        /// Each wrapper pairs a checkbox with a value editor held in Content; they are created in
        /// InitializeSettingItems and set back to null by OnClean.
        /// </summary>
        public CheckBoxWithHeaderContentHeaderViewModel ExposureVM { get; set; }
        public CheckBoxWithHeaderContentHeaderViewModel ExposureEnumVM { get; set; }
        public CheckBoxWithHeaderContentHeaderViewModel GainVM { get; set; }
        public CheckBoxWithHeaderContentHeaderViewModel GammaVM { get; set; }
        public CheckBoxWithHeaderContentHeaderViewModel ExposureNumberVM { get; set; }
        public CheckBoxWithHeaderContentHeaderViewModel Exposure2VM { get; set; }
        public CheckBoxWithHeaderContentHeaderViewModel Exposure3VM { get; set; }
        public CheckBoxWithHeaderContentHeaderViewModel SamplingCycleVM { get; set; }
        public CheckBoxWithHeaderContentHeaderViewModel ProgramNoVM { get; set; }

        #endregion

        #region Exposure

        public bool NeedSetExposure
        {
            get
            {
                return _inputSetting.NeedSetExposure;
            }
            set
            {
                // The early return skips redundant writes and notifications when the checkbox
                // reports the state it already has; every NeedSet property below follows the same
                // pattern and then mirrors the flag onto its editor's IsEnabled.
                if (_inputSetting.NeedSetExposure == value)
                {
                    return;
                }

                _inputSetting.NeedSetExposure = value;
                ExposureVM.Content.IsEnabled = value;
                this.RaisePropertyChanged(nameof(NeedSetExposure));
            }
        }

        public bool NeedSetExposureEnum
        {
            get
            {
                return _inputSetting.NeedSetExposureEnum;
            }
            set
            {
                if (_inputSetting.NeedSetExposureEnum == value)
                {
                    return;
                }

                _inputSetting.NeedSetExposureEnum = value;
                ExposureEnumVM.Content.IsEnabled = value;
                this.RaisePropertyChanged(nameof(NeedSetExposureEnum));
            }
        }

        #endregion

        #region Gain

        public bool NeedSetGain
        {
            get
            {
                return _inputSetting.NeedSetGain;
            }
            set
            {
                if (_inputSetting.NeedSetGain == value)
                {
                    return;
                }

                _inputSetting.NeedSetGain = value;
                GainVM.Content.IsEnabled = value;
                this.RaisePropertyChanged(nameof(NeedSetGain));
            }
        }

        #endregion

        #region Gamma

        public bool NeedSetGamma
        {
            get
            {
                return _inputSetting.NeedSetGamma;
            }
            set
            {
                if (_inputSetting.NeedSetGamma == value)
                {
                    return;
                }

                _inputSetting.NeedSetGamma = value;
                GammaVM.Content.IsEnabled = value;
                this.RaisePropertyChanged(nameof(NeedSetGamma));
            }
        }

        #endregion

        #region ExposureNumber

        public bool NeedSetExposureNumber
        {
            get
            {
                return _inputSetting.NeedSetExposureNumber;
            }
            set
            {
                if (_inputSetting.NeedSetExposureNumber == value)
                {
                    return;
                }

                _inputSetting.NeedSetExposureNumber = value;
                ExposureNumberVM.Content.IsEnabled = value;
                // Update must follow this flag change: with the flag off the count is taken as 1,
                // which hides both extra exposure rows, and turning it on reads the configured
                // count, so a count of 3 shows both.
                Update();
                this.RaisePropertyChanged(nameof(NeedSetExposureNumber));
            }
        }
        #endregion

        #region Exposure2

        public bool NeedSetExposure2
        {
            get
            {
                return _inputSetting.NeedSetExposure2;
            }
            set
            {
                if (_inputSetting.NeedSetExposure2 == value)
                {
                    return;
                }

                _inputSetting.NeedSetExposure2 = value;
                Exposure2VM.Content.IsEnabled = value;
                this.RaisePropertyChanged(nameof(NeedSetExposure2));
            }
        }
        #endregion

        #region Exposure3

        public bool NeedSetExposure3
        {
            get
            {
                return _inputSetting.NeedSetExposure3;
            }
            set
            {
                if (_inputSetting.NeedSetExposure3 == value)
                {
                    return;
                }

                _inputSetting.NeedSetExposure3 = value;
                Exposure3VM.Content.IsEnabled = value;
                this.RaisePropertyChanged(nameof(NeedSetExposure3));
            }
        }
        #endregion

        #region SamplingCycle

        public bool NeedSetSamplingCycle
        {
            get
            {
                return _inputSetting.NeedSetSamplingCycle;
            }
            set
            {
                if (_inputSetting.NeedSetSamplingCycle == value)
                {
                    return;
                }

                _inputSetting.NeedSetSamplingCycle = value;
                SamplingCycleVM.Content.IsEnabled = value;
                this.RaisePropertyChanged(nameof(NeedSetSamplingCycle));
            }
        }

        #endregion

        #region ProgramNo
        public bool NeedSetProgramNo
        {
            get
            {
                return _inputSetting.NeedSetProgramNo;
            }
            set
            {
                if (_inputSetting.NeedSetProgramNo == value)
                {
                    return;
                }

                _inputSetting.NeedSetProgramNo = value;
                ProgramNoVM.Content.IsEnabled = value;
                this.RaisePropertyChanged(nameof(NeedSetProgramNo));
            }
        }

        #endregion

        #region Cameras

        public IEnumerable<ICamera3D> Cameras
        {
            get
            {
                // The device service is queried again on each get and the filter is lazy, so each
                // enumeration sees the devices present at that moment; the Where clause means the
                // as-cast never yields null.
                return ServiceManager.Instance.GetService<IDeviceService>().Devices
                    .Where(x => x is ICamera3D)
                    .Select(x => x as ICamera3D);

            }
        }

        #endregion

        #endregion

        #region Override

        protected override void InitializeSettingItems()
        {
            // When the setting is not an AtomSet3DCameraParameterSetting nothing below runs and
            // all row wrappers stay null, which also makes Update return at once.
            _inputSetting = InputSetting as AtomSet3DCameraParameterSetting;
            if (_inputSetting != null)
            {
                var exposureAtomRefItemViewModel = new AtomRefItemControlViewModel(Atom, Atom.Setting, _inputSetting.Exposure)
                {
                    Description = Translate("Exposure"),
                    MinValue = 0,
                    DecimalDigit = 0,
                    CompatibleTypes = new List<Type> { typeof(double), typeof(int) },
                };

                // The setter and getter lambdas route the checkbox through NeedSetExposure, so a
                // click has the same enable/disable side effect as setting the property in code.
                ExposureVM = new CheckBoxWithHeaderContentHeaderViewModel(exposureAtomRefItemViewModel.Description,
                    exposureAtomRefItemViewModel,
                    value => { NeedSetExposure = value; },
                    () =>
                    {
                        return NeedSetExposure;
                    });
                // Syncs the editor with the stored flag now, because the setter only does so when
                // the value changes.
                ExposureVM.Content.IsEnabled = NeedSetExposure;

                // The manual content offers the PhoskeyExposureEnum values and preselects the
                // stored integer CustomValue cast to that enum; the cast succeeds even for a
                // number that matches no member.
                _refExposureEnumVM = new AtomEnumRefItemControlViewModel(Atom, Atom.Setting, _inputSetting.ExposureEnum)
                {
                    Description = Translate("Exposure"),
                    ManualContent = new EnumChoiceRefItemManualContentViewModel(GetExposureList(),
                    (PhoskeyExposureEnum)_inputSetting.ExposureEnum.CustomValue),
                    CompatibleTypes = new List<Type> { typeof(Enum), typeof(int) },
                    DataSourceFilter = DataSource.Manual | DataSource.Atom | DataSource.Variable |
                        DataSource.Recipe,
                    IsReferenceMode = _inputSetting.ExposureEnum.IsReferenceMode,
                    IsForceRef = true
                };

                _refExposureEnumVM.RefItemChanged -= new RefChangedEventHandler(ExposureEnum_RefItemChanged);
                // Every source or value change of the exposure choice goes through
                // ExposureEnum_RefItemChanged, which keeps CustomValue in step with the editor.
                _refExposureEnumVM.RefItemChanged += new RefChangedEventHandler(ExposureEnum_RefItemChanged);

                ExposureEnumVM = new CheckBoxWithHeaderContentHeaderViewModel(_refExposureEnumVM.Description,
                _refExposureEnumVM,
                value => { NeedSetExposureEnum = value; },
                () =>
                {
                    return NeedSetExposureEnum;
                });
                ExposureEnumVM.Content.IsEnabled = NeedSetExposureEnum;

                // The count is limited to 1..3, which matches the thresholds in Update: Exposure2
                // shows from 2 and Exposure3 at 3.
                ExposureNumberValueVM = new AtomRefItemControlViewModel(Atom, Atom.Setting, _inputSetting.ExposureNumber)
                {
                    Description = Translate("ExposureNumber"),
                    MinValue = 1,
                    MaxValue = 3,
                    DecimalDigit = 1,
                    CompatibleTypes = new List<Type> { typeof(double), typeof(int) },
                };

                ExposureNumberValueVM.RefItemChanged -= new RefChangedEventHandler(ExposureNumber_RefItemChanged);
                // Changing the count value or its source calls Update, so the extra exposure rows
                // follow the new count.
                ExposureNumberValueVM.RefItemChanged += new RefChangedEventHandler(ExposureNumber_RefItemChanged);

                ExposureNumberVM = new CheckBoxWithHeaderContentHeaderViewModel(ExposureNumberValueVM.Description,
                    ExposureNumberValueVM,
                    value => { NeedSetExposureNumber = value; },
                    () =>
                    {
                        return NeedSetExposureNumber;
                    });
                // Unlike the other rows, this sets the wrapper's own IsEnabled and IsVisible from
                // the flag rather than Content.IsEnabled, so with the flag off the whole count row
                // starts disabled and hidden.
                ExposureNumberVM.IsEnabled = NeedSetExposureNumber;
                ExposureNumberVM.IsVisible = NeedSetExposureNumber;

                var gainValueVM = new AtomRefItemControlViewModel(Atom, Atom.Setting, _inputSetting.Gain)
                {
                    Description = Translate("Gain"),
                    MinValue = 0,
                    DecimalDigit = 3,
                    CompatibleTypes = new List<Type> { typeof(double), typeof(int) },
                };

                GainVM = new CheckBoxWithHeaderContentHeaderViewModel(gainValueVM.Description,
                    gainValueVM,
                    value => { NeedSetGain = value; },
                    () =>
                    {
                        return NeedSetGain;
                    });
                GainVM.Content.IsEnabled = NeedSetGain;
                // Gain and gamma rows start hidden and Update does not change their visibility, so
                // they stay out of view while their values remain bound.
                GainVM.IsVisible = false;

                var gammaValueVM = new AtomRefItemControlViewModel(Atom, Atom.Setting, _inputSetting.Gamma)
                {
                    Description = Translate("Gamma"),
                    MinValue = 0,
                    DecimalDigit = 3,
                    CompatibleTypes = new List<Type> { typeof(double), typeof(int) }
                };

                GammaVM = new CheckBoxWithHeaderContentHeaderViewModel(gammaValueVM.Description,
                    gammaValueVM,
                    value => { NeedSetGamma = value; },
                    () =>
                    {
                        return NeedSetGamma;
                    });
                GammaVM.Content.IsEnabled = NeedSetGamma;
                GammaVM.IsVisible = false;

                var exposure2ValueVM = new AtomRefItemControlViewModel(Atom, Atom.Setting, _inputSetting.Exposure2)
                {
                    Description = Translate("Exposure2"),
                    MinValue = 0,
                    DecimalDigit = 0,
                    CompatibleTypes = new List<Type> { typeof(double), typeof(int) },
                };

                // The Exposure2 and Exposure3 editors get their visibility and enabled state from
                // the Update call at the end of this method rather than here.
                Exposure2VM = new CheckBoxWithHeaderContentHeaderViewModel(exposure2ValueVM.Description,
                    exposure2ValueVM,
                    value => { NeedSetExposure2 = value; },
                    () =>
                    {
                        return NeedSetExposure2;
                    });

                var exposure3ValueVM = new AtomRefItemControlViewModel(Atom, Atom.Setting, _inputSetting.Exposure3)
                {
                    Description = Translate("Exposure3"),
                    MinValue = 0,
                    DecimalDigit = 0,
                    CompatibleTypes = new List<Type> { typeof(double), typeof(int) }
                };

                Exposure3VM = new CheckBoxWithHeaderContentHeaderViewModel(exposure3ValueVM.Description,
                    exposure3ValueVM,
                    value => { NeedSetExposure3 = value; },
                    () =>
                    {
                        return NeedSetExposure3;
                    });

                // The sampling cycle editor accepts values from 2 upward.
                var samplingCycleValueVM = new AtomRefItemControlViewModel(Atom, Atom.Setting, _inputSetting.SamplingCycle)
                {
                    Description = Translate("SamplingCycle"),
                    MinValue = 2,
                    DecimalDigit = 1,
                    CompatibleTypes = new List<Type> { typeof(double), typeof(int) }
                };

                SamplingCycleVM = new CheckBoxWithHeaderContentHeaderViewModel(samplingCycleValueVM.Description,
                    samplingCycleValueVM,
                    value => { NeedSetSamplingCycle = value; },
                    () =>
                    {
                        return NeedSetSamplingCycle;
                    });
                SamplingCycleVM.Content.IsEnabled = NeedSetSamplingCycle;
                // The wrapper stays enabled whatever the flag; only its editor follows
                // NeedSetSamplingCycle.
                SamplingCycleVM.IsEnabled = true;

                var programNoValueVM = new AtomRefItemControlViewModel(Atom, Atom.Setting, _inputSetting.ProgramNo)
                {
                    Description = Translate("ProgramNo"),
                    MinValue = 0,
                    DecimalDigit = 1,
                    CompatibleTypes = new List<Type> { typeof(double), typeof(int) }
                };

                ProgramNoVM = new CheckBoxWithHeaderContentHeaderViewModel(programNoValueVM.Description,
                    programNoValueVM,
                    value => { NeedSetProgramNo = value; },
                    () =>
                    {
                        return NeedSetProgramNo;
                    });
                ProgramNoVM.Content.IsEnabled = NeedSetProgramNo;
                ProgramNoVM.IsEnabled = true;

                // Runs once every row exists; Update returns early while ExposureVM is null, so
                // calls made before this point change nothing.
                Update();
            }
        }
        private void ExposureNumber_RefItemChanged(object sender, RefChangeMode mode, DALMELIO.Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
        {
            // Any change to the count's source or value re-derives which extra exposure rows are
            // shown.
            Update();
        }

        /// <summary>
        /// Update runs first so visibility follows the current camera. On a source change, a
        /// reference whose type is int has its integer copied into CustomValue. A reference of
        /// another type leaves CustomValue as it was, and leaving reference mode resets it to 0. On
        /// a value change, the new value is stored as its integer, so a choice whose integer is 2
        /// sets CustomValue to 2.
        /// </summary>
        private void ExposureEnum_RefItemChanged(object sender, RefChangeMode mode, DALMELIO.Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
        {
            //目前Exposure只可選機械手冊提供的選項
            //以下屬於Exposure可以手動輸入的情境
            Update();
            if (mode == RefChangeMode.SourceId)
            {
                if (_inputSetting.ContainsReference(_inputSetting.ExposureEnum))
                {
                    Type type = _inputSetting.GetReferencedType(_inputSetting.ExposureEnum);
                    if (typeof(int).IsAssignableFrom(type))
                    {
                        int size = _inputSetting.GetReferencedData(_inputSetting.ExposureEnum);
                        _inputSetting.ExposureEnum.CustomValue = size;
                    }
                }
                else
                {
                    //如果不是選擇參照模式則將預設內容置空
                    _inputSetting.ExposureEnum.CustomValue = 0;
                }
            }
            else if (mode == RefChangeMode.Value)
            {
                // NewValue is unboxed to int, so it must hold a boxed int or a value of an
                // int-based enum.
                _inputSetting.ExposureEnum.CustomValue = (int)e.NewValue;
            }
        }

        protected override void OnClean()
        {
            // Each wrapper is cleaned only if it exists and then set to null; with ExposureVM
            // null, any later Update call returns early.
            base.OnClean();

            if (ExposureVM != null)
            {
                ExposureVM.Clean();
                ExposureVM = null;
            }

            if (ExposureEnumVM != null)
            {
                ExposureEnumVM.Clean();
                ExposureEnumVM = null;
            }

            if (GainVM != null)
            {
                GainVM.Clean();
                GainVM = null;
            }

            if (GammaVM != null)
            {
                GammaVM.Clean();
                GammaVM = null;
            }

            // Detaching the count handler stops this view model from receiving count changes from
            // the editor once it has been cleaned.
            ExposureNumberValueVM.RefItemChanged -= new RefChangedEventHandler(ExposureNumber_RefItemChanged);
            if (ExposureNumberVM != null)
            {
                ExposureNumberVM.Clean();
                ExposureNumberVM = null;
            }

            if (Exposure2VM != null)
            {
                Exposure2VM.Clean();
                Exposure2VM = null;
            }

            if (Exposure3VM != null)
            {
                Exposure3VM.Clean();
                Exposure3VM = null;
            }

            if (SamplingCycleVM != null)
            {
                SamplingCycleVM.Clean();
                SamplingCycleVM = null;
            }

            if (ProgramNoVM != null)
            {
                ProgramNoVM.Clean();
                ProgramNoVM = null;
            }
        }

        #endregion

        #region Sub Method

        /// <summary>
        /// 取得翻譯
        /// </summary>
        private string Translate(string key)
        {
            // Builds a scoped key before passing it to TranslateHelper, e.g. "Exposure" becomes
            // "Atom.Set3DCameraParameter.Exposure".
            return TranslateHelper.Translate(string.Format("Atom.Set3DCameraParameter.{0}", key), true, false);
        }

        /// <summary>
        /// 取得曝光選項
        /// </summary>
        private List<Enum> GetExposureList()
        {
            // Enum.GetValues returns the members sorted by underlying value; each call rebuilds
            // the list and caches it in the field.
            _exposureEnumList = (Enum.GetValues(typeof(PhoskeyExposureEnum)).Cast<Enum>()).ToList();
            return _exposureEnumList;
        }

        /// <summary>
        /// Fits the rows to the selected camera: a camera that picks its exposure from a list gets
        /// the exposure choice instead of the exposure time (the setting then writes the choice),
        /// and exposures 2 and 3 show only while the exposure count asks for them.
        /// </summary>
        private void Update()
        {
            // Before InitializeSettingItems has built the rows, or with a setting of another type,
            // there is nothing to adjust.
            if (_inputSetting == null || ExposureVM == null) return;

            // If the device returned for the id is not an ICamera3D, camera is null. IsRVCCamera
            // is then false, and since null matches no interface, the exposure-time row is shown
            // and the exposure choice is hidden.
            var camera = ServiceManager.Instance.GetService<IDeviceService>()[_inputSetting.CameraId] as ICamera3D;
            IsRVCCamera = camera is IRVCCamera;

            // Exactly one of the two exposure rows is visible at any time, and the same flag is
            // stored in the setting.
            _inputSetting._isExposureEnabled = !(camera is IEnumExposureCamera);
            ExposureVM.IsVisible = _inputSetting._isExposureEnabled;
            ExposureEnumVM.IsVisible = !_inputSetting._isExposureEnabled;

            // The count is read via GetReferencedDataOrCustomValue. Convert.ToInt32 rounds a
            // double to the nearest integer with ties to even, so 2.5 gives 2 (Exposure3 hidden)
            // and 2.6 gives 3 (both shown).
            int exposureNumber = NeedSetExposureNumber
                ? Convert.ToInt32(_inputSetting.GetReferencedDataOrCustomValue((RefItemBase)_inputSetting.ExposureNumber))
                : 1;
            Exposure2VM.IsVisible = exposureNumber >= 2;
            // Re-syncs each extra exposure editor with its flag, because these rows were created
            // without setting Content.IsEnabled.
            Exposure2VM.Content.IsEnabled = NeedSetExposure2;
            Exposure3VM.IsVisible = exposureNumber >= 3;
            Exposure3VM.Content.IsEnabled = NeedSetExposure3;
        }

        protected override void UpdateControlStatus()
        {
            base.UpdateControlStatus();
            // Camera selection is locked while IsRuntime is true and unlocked otherwise.
            SelectCameraEnable = !IsRuntime;
        }

        #endregion
    }
}
