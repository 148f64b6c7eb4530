/*
 * Bag of display settings for a parameter control; each property raises its change notification
 * only when its value actually changes. NamedViewModelBase creates one per instance, writes Steps
 * from the number of values in UpdateValues, and copies Index in OnIndexChanged. The other
 * settings keep their defaults until an owner sets them.
 */
namespace DALMELIO.Infrastructure.ViewModels.RedefineViewModels
{
    /// <summary>
    /// Stores values only, without validating or relating them; for example, Index is not checked
    /// against Steps.
    /// </summary>
    public class ParamDisplayThemeVm : ViewModel
    {
        /// <summary>
        /// Count of values last passed to UpdateValues; 0 until then.
        /// </summary>
        private int _steps;
        private bool _reverseOrder;
        private bool _isShowActiveStepOnly;
        /// <summary>
        /// The only field with a non-default starting value, 20 items.
        /// </summary>
        private int _showActiveStepOnlyLimitedMaxItems = 20;
        private bool _displayValueEnabled;
        private bool _isWithUnit;
        private bool _isStartIndexOff;
        private bool _isIndex;
        /// <summary>
        /// Mirrors the owning view model's Index.
        /// </summary>
        private int _index;
        private string _overrideDescription;

        /// <summary>
        /// Set from NamedViewModelBase.OnIndexChanged; writing the same number again raises
        /// nothing.
        /// </summary>
        public int Index
        {
            get
            {
                return _index;
            }

            set
            {
                if (_index != value)
                {
                    _index = value;
                    RaisePropertyChanged(() => Index);
                }
            }
        }

        /// <summary>
        /// Flag kept for the view; it defaults to false.
        /// </summary>
        public bool IsIndex
        {
            get
            {
                return _isIndex;
            }

            set
            {
                if (_isIndex != value)
                {
                    _isIndex = value;
                    RaisePropertyChanged(() => IsIndex);
                }
            }
        }

        /// <summary>
        /// Gets or sets 有多少個步驟
        /// </summary>
        public int Steps
        {
            get
            {
                return _steps;
            }

            set
            {
                // Every setter here follows this pattern: store and notify only when the value
                // differs, so re-assigning the same value causes no refresh.
                if (_steps != value)
                {
                    _steps = value;
                    RaisePropertyChanged(() => Steps);
                }
            }
        }

        /// <summary>
        /// Gets or sets 是否反向顯示
        /// </summary>
        public bool ReverseOrder
        {
            get
            {
                return _reverseOrder;
            }

            set
            {
                if (_reverseOrder != value)
                {
                    _reverseOrder = value;
                    RaisePropertyChanged(() => ReverseOrder);
                }
            }
        }

        /// <summary>
        /// Gets or sets 是否開啟目前有效的方式
        /// </summary>
        public bool IsShowActiveStepOnly
        {
            get
            {
                return _isShowActiveStepOnly;
            }

            set
            {
                if (_isShowActiveStepOnly != value)
                {
                    _isShowActiveStepOnly = value;
                    RaisePropertyChanged(() => IsShowActiveStepOnly);
                }
            }
        }

        /// <summary>
        /// Gets or sets 目前有效顯示方式時的項目限制長度
        /// </summary>
        public int ShowActiveStepOnlyLimitedMaxItems
        {
            get
            {
                return _showActiveStepOnlyLimitedMaxItems;
            }

            set
            {
                // No bound is enforced; any int, including zero or a negative number, is stored.
                if (_showActiveStepOnlyLimitedMaxItems != value)
                {
                    _showActiveStepOnlyLimitedMaxItems = value;
                    RaisePropertyChanged(() => ShowActiveStepOnlyLimitedMaxItems);
                }
            }
        }

        /// <summary>
        /// Gets or sets 是否顯示顯示值
        /// </summary>
        public bool DisplayValueEnabled
        {
            get
            {
                return _displayValueEnabled;
            }

            set
            {
                if (_displayValueEnabled != value)
                {
                    _displayValueEnabled = value;
                    RaisePropertyChanged(() => DisplayValueEnabled);
                }
            }
        }

        /// <summary>
        /// Gets or sets 是否要顯示單位名稱
        /// </summary>
        public bool IsWithUnit
        {
            get
            {
                return _isWithUnit;
            }

            set
            {
                if (_isWithUnit != value)
                {
                    _isWithUnit = value;
                    RaisePropertyChanged(() => IsWithUnit);
                }
            }
        }

        /// <summary>
        /// Gets or sets 使否要顯示從1開始的
        /// </summary>
        public bool IsStartIndexOff
        {
            get
            {
                return _isStartIndexOff;
            }

            set
            {
                if (_isStartIndexOff != value)
                {
                    _isStartIndexOff = value;
                    RaisePropertyChanged(() => IsStartIndexOff);
                }
            }
        }

        /// <summary>
        /// Gets or sets 敘述
        /// </summary>
        public string OverrideDescription
        {
            get
            {
                return _overrideDescription;
            }

            set
            {
                // Strings are compared by value, so assigning an equal string raises no
                // notification.
                if (_overrideDescription != value)
                {
                    _overrideDescription = value;
                    RaisePropertyChanged(() => OverrideDescription);
                }
            }
        }
    }
}
