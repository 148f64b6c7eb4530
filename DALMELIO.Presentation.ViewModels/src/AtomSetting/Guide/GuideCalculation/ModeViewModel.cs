/*
 * Backs the first wizard step, where the guide mode, shaft mode, gantry axis and the offset, limit
 * and decimal-digit options are chosen. Each choice is a boolean property bound like a radio
 * button: a setter receiving true writes its enum value into the atom's Setting_Mode, while false
 * writes nothing and relies on the sibling that becomes true. Guide-mode changes are also pushed
 * to the host AtomGuideCalculationViewModel, reached through the IRealTimeInteropService, and some
 * toggles ask the host to rebuild its step list. InitializeSettingItems loads every flag from the
 * stored setting without going through the setters.
 */
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Guide.GuideCalculation
{
    /// <summary>
    /// 设置
    /// </summary>
    public class ModeViewModel : StepViewModel
    {
        #region 构造函数

        /// <summary>
        /// _setting must be assigned before InitializeSettingItems runs, since that method reads
        /// every flag from it. If the atom's setting is not an AtomGuideCalculationSetting, the as
        /// cast is null and the dereference after it throws.
        /// </summary>
        public ModeViewModel(IAtom atom) : base(atom)
        {
            Sequence = 1;
            Header = TranslateHelper.GetTranslation("Atom.GuideCalculation.Step.Setting");
            _setting = (Atom.Setting as Services.Zalnovio.Procedure.Atoms.Guide.GuidCalculation.AtomGuideCalculationSetting).SettingMode;

            InitializeSettingItems();
        }
        #endregion

        #region 属性

        /// <summary>
        /// The field initializers (true for grab, machinery, gantry X, offset, limit and decimal,
        /// and 3 digits) are replaced by stored values in InitializeSettingItems before the
        /// constructor returns.
        /// </summary>
        private bool _isGrabChecked = true;
        public bool IsGrabChecked
        {
            get
            {
                return _isGrabChecked;
            }
            set
            {
                if (_isGrabChecked != value)
                {
                    _isGrabChecked = value;
                    RaisePropertyChanged("IsGrabChecked");

                    if (value)
                    {
                        // The mode is stored before UpdateDataSetGuideMode runs, so the host sees
                        // the setting already changed; unchecking Grab stores nothing.
                        _setting.GuidMode = GuideMode.Grab;
                        UpdateDataSetGuideMode(GuideMode.Grab);
                    }
                }
            }
        }

        private bool _isAssembleChecked;
        public bool IsAssembleChecked
        {
            get
            {
                return _isAssembleChecked;
            }
            set
            {
                if (_isAssembleChecked != value)
                {
                    _isAssembleChecked = value;
                    RaisePropertyChanged("IsAssembleChecked");

                    if (value)
                    {
                        _setting.GuidMode = GuideMode.Assemble;
                        UpdateDataSetGuideMode(GuideMode.Assemble);
                    }

                    // This call sits outside the if, so the host rebuilds its steps both when
                    // Assemble is checked and when it is unchecked. The other guide modes do not
                    // trigger a rebuild.
                    UpdateStepViewModels();
                }
            }
        }

        private bool _isCorrectChecked;
        public bool IsCorrectChecked
        {
            get
            {
                return _isCorrectChecked;
            }
            set
            {
                if (_isCorrectChecked != value)
                {
                    _isCorrectChecked = value;
                    RaisePropertyChanged("IsCorrectChecked");

                    if (value)
                    {
                        _setting.GuidMode = GuideMode.Correct;
                        UpdateDataSetGuideMode(GuideMode.Correct);
                    }
                }
            }
        }

        private bool _isMoveGrabChecked;
        public bool IsMoveGrabChecked
        {
            get
            {
                return _isMoveGrabChecked;
            }
            set
            {
                if (_isMoveGrabChecked != value)
                {
                    _isMoveGrabChecked = value;
                    RaisePropertyChanged("IsMoveGrabChecked");

                    if (value)
                    {
                        _setting.GuidMode = GuideMode.MoveGrab;
                        UpdateDataSetGuideMode(GuideMode.MoveGrab);
                    }
                }
            }
        }

        private bool _isMachineryChecked = true;
        public bool IsMachineryChecked
        {
            get
            {
                return _isMachineryChecked;
            }
            set
            {
                if (_isMachineryChecked != value)
                {
                    _isMachineryChecked = value;
                    RaisePropertyChanged("IsMachineryChecked");
                    // Only true writes ShaftMode, so Machinery and Gantry must be toggled as a
                    // pair for the stored value to follow the view; the gantry X and Y flags
                    // behave the same way.
                    if (value)
                    {
                        _setting.ShaftMode = ShaftMode.Machinery;
                    }
                }
            }
        }

        private bool _isGantryChecked;
        public bool IsGantryChecked
        {
            get
            {
                return _isGantryChecked;
            }
            set
            {
                if (_isGantryChecked != value)
                {
                    _isGantryChecked = value;
                    RaisePropertyChanged("IsGantryChecked");
                    if (value)
                    {
                        _setting.ShaftMode = ShaftMode.Gantry;
                    }
                }
            }
        }

        private bool _isGantryXChecked = true;
        public bool IsGantryXChecked
        {
            get { return _isGantryXChecked; }
            set
            {
                if (_isGantryXChecked != value)
                {
                    _isGantryXChecked = value;
                    RaisePropertyChanged("IsGantryXChecked");
                    // Checking X stores GantryMode.X and checking Y stores GantryMode.Y.
                    if (value)
                    {
                        _setting.GantryMode = GantryMode.X;
                    }
                }
            }
        }

        private bool _isGantryYChecked;
        public bool IsGantryYChecked
        {
            get
            {
                return _isGantryYChecked;
            }
            set
            {
                if (_isGantryYChecked != value)
                {
                    _isGantryYChecked = value;
                    RaisePropertyChanged("IsGantryYChecked");
                    if (value)
                    {
                        _setting.GantryMode = GantryMode.Y;
                    }
                }
            }
        }

        private bool _enableOffset = true;
        public bool EnableOffset
        {
            get
            {
                return _enableOffset;
            }
            set
            {
                if (_enableOffset != value)
                {
                    _enableOffset = value;
                    RaisePropertyChanged("EnableOffset");
                    // Written before UpdateStepViewModels, so the host rebuilds its steps against
                    // the new EnableOffset value; EnableLimit below follows the same order.
                    _setting.EnableOffset = value;

                    UpdateStepViewModels();
                }
            }
        }

        private bool _enableLimit = true;
        public bool EnableLimit
        {
            get
            {
                return _enableLimit;
            }
            set
            {
                if (_enableLimit != value)
                {
                    _enableLimit = value;
                    RaisePropertyChanged("EnableLimit");
                    _setting.EnableLimit = value;

                    UpdateStepViewModels();
                }
            }
        }

        private bool _enableDecimal = true;
        public bool EnableDecimal
        {
            get
            {
                return _enableDecimal;
            }
            set
            {
                if (_enableDecimal != value)
                {
                    _enableDecimal = value;
                    RaisePropertyChanged("EnableDecimal");
                    // Only stored; no steps are rebuilt for the decimal option.
                    _setting.EnableDecimalDigit = value;

                }
            }
        }

        private int _decimalDigit = 3;
        public int DecimalDigit
        {
            get
            {
                return _decimalDigit;
            }
            set
            {
                if (_decimalDigit != value)
                {
                    _decimalDigit = value;
                    RaisePropertyChanged("DecimalDigit");
                    // No range check is made: any int, including zero or negative values, is
                    // stored as given.
                    _setting.DecimalDigit = value;
                }
            }
        }

        private Setting_Mode _setting;

        #endregion

        #region 私有的方法
        /// <summary>
        /// Looks up the host view model on every call. If the service's GuideCalculationViewModel
        /// is not an AtomGuideCalculationViewModel, the as cast gives null and the request is
        /// dropped silently.
        /// </summary>
        private void UpdateStepViewModels()
        {
            var guideViewModel = ServiceManager.Instance.GetService<IRealTimeInteropService>().GuideCalculationViewModel as AtomGuideCalculationViewModel;
            if (guideViewModel != null)
            {
                guideViewModel.UpdateStepViewModels();
            }
        }
        /// <summary>
        /// Same lookup as UpdateStepViewModels, forwarding the newly chosen guide mode.
        /// </summary>
        private void UpdateDataSetGuideMode(GuideMode mode)
        {
            var guideViewModel = ServiceManager.Instance.GetService<IRealTimeInteropService>().GuideCalculationViewModel as AtomGuideCalculationViewModel;
            if (guideViewModel != null)
            {
                guideViewModel.UpdateDataSetGuideMode(mode);
            }
        }

        /// <summary>
        /// Fields are assigned directly, so no PropertyChanged is raised, nothing is written back
        /// and the host is not contacted during construction. Each guide flag is an equality test,
        /// so at most one of the four is true. For example, a stored GuidMode of Correct leaves
        /// only _isCorrectChecked true, and a value matching none of them leaves all four false.
        /// </summary>
        protected override void InitializeSettingItems()
        {
            base.InitializeSettingItems();

            _isGrabChecked = _setting.GuidMode == GuideMode.Grab;
            _isAssembleChecked = _setting.GuidMode == GuideMode.Assemble;
            _isCorrectChecked = _setting.GuidMode == GuideMode.Correct;
            _isMoveGrabChecked = _setting.GuidMode == GuideMode.MoveGrab;
            _isMachineryChecked = _setting.ShaftMode == ShaftMode.Machinery;
            _isGantryXChecked = _setting.GantryMode == GantryMode.X;
            _isGantryYChecked = _setting.GantryMode == GantryMode.Y;
            _isGantryChecked = _setting.ShaftMode == ShaftMode.Gantry;
            _enableOffset = _setting.EnableOffset;
            _enableLimit = _setting.EnableLimit;
            _enableDecimal = _setting.EnableDecimalDigit;
            _decimalDigit = _setting.DecimalDigit;
        }
        #endregion
    }
}
