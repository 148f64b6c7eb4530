/*
 * Named view model base that holds a GUI index and a display string. Index writes go either to a
 * local handler or to an attached IViewModelAdapter. The Index setter calls whichever delegate
 * OnIndexChangingAction holds. OnIndexChanging stores the value and mirrors it into
 * ParamDisplayTheme, while OnIndexChangingToAdapter only passes it to Adapter.Index. UpdateValue
 * is the inbound path: it writes _index and the display text without going back through that
 * delegate. The constructor also picks the visibility handler from the FactoryDebug setting.
 */
using System;
using DALMELIO.Core;
using DALMELIO.Infrastructure.ViewModelAdapters;

namespace DALMELIO.Infrastructure.ViewModels.RedefineViewModels
{
    public class NamedViewModelBase : NamedViewModel
    {
        /// <summary>
        /// Set through Adapter, which also switches how index writes are routed.
        /// </summary>
        private IViewModelAdapter _adapter;

        /// <summary>
        /// Value which display in the control
        /// </summary>
        protected int _index;

        /// <summary>
        /// Holds either OnIndexChanging or OnIndexChangingToAdapter. Both are virtual, so the
        /// delegate calls the most-derived override.
        /// </summary>
        private Action<int> _onIndexChangingAction;

        /// <summary>
        /// Can be change index.
        /// </summary>
        public bool CanChangeIndex;

        /// <summary>
        /// Text returned by GetDisplay; it is set only through OnUpdateDisplay.
        /// </summary>
        private string _display;

        /// <summary>
        /// Chosen once in the constructor and never replaced.
        /// </summary>
        private readonly Func<bool, bool> _onIsVisibleChangingAction;

        /// <summary>
        /// 是否可被選取。預設 = true，IsShowApiInfo = true.
        /// IsShowApiInfo主要是給Variables頁面需求(EEPROM手動先增加尚無note欄位資訊)用，目前暫時無其他需求
        /// </summary>
        public bool IsShowApiInfo { get; protected set; }

        /// <summary>
        /// 是否跶Adapter
        /// </summary>
        public IViewModelAdapter Adapter
        {
            get
            {
                return _adapter;
            }

            set
            {
                if (_adapter != value)
                {
                    _adapter = value;
                    if (_adapter != null)
                    {
                        // The adapter gets a back-reference to this view model, and index writes
                        // go to it from now on. Setting Adapter to null returns to local handling.
                        _adapter.TargetViewModel = this;
                        OnIndexChangingAction = OnIndexChangingToAdapter;
                    }
                    else
                    {
                        OnIndexChangingAction = OnIndexChanging;
                    }
                }
            }
        }

        /// <summary>
        /// GUI上可選擇的IndexValue
        /// </summary>
        public int Index
        {
            get
            {
                return _index;
            }
            set
            {
                // When CanChangeIndex is false, the write is silently ignored.
                if (CanChangeIndex)
                {
                    OnIndexChangingAction(value);
                }
            }
        }

        private Action<int> OnIndexChangingAction
        {
            get
            {
                return _onIndexChangingAction;
            }

            set
            {
                if (_onIndexChangingAction != value)
                {
                    _onIndexChangingAction = value;
                }
            }
        }

        private string _additionalDescription;

        /// <summary>
        /// Gets or sets 額外補上去的描述，會在原始VM的描述後面加上
        /// </summary>
        public string AdditionalDescription
        {
            get
            {
                return _additionalDescription;
            }

            set
            {
                if (_additionalDescription != value)
                {
                    _additionalDescription = value;
                    RaisePropertyChanged(() => AdditionalDescription);
                }
            }
        }

        /// <summary>
        /// RedefinedViewModelBase類型
        /// </summary>
        public ParamDisplayThemeVm ParamDisplayTheme { get; private set; }

        /// <summary>
        /// 建構子
        /// </summary>
        protected NamedViewModelBase(string name) : base(name)
        {
            CanChangeIndex = true;
            IsShowApiInfo = true;
            // The base constructor has already run with the name by the time it is checked here. A
            // null or empty name is logged and then throws ArgumentNullException.
            if (string.IsNullOrEmpty(name))
            {
                Logger.WriteLineError("Name of RedefinedViewModelBase is null or empty.");

                throw new ArgumentNullException(nameof(name), string.Format("Name of RedefinedViewModelBase can't be null or empty."));
            }

            OnIndexChangingAction = OnIndexChanging;
            IsCustomized = false;
            // Only the exact string "true" for DebugShowAllButton in the FactoryDebug section
            // selects the debug handler. Any other value, including the "false" default, keeps the
            // base visibility logic.
            if (ResourceManager.AppSettings("FactoryDebug", "DebugShowAllButton", "false") == "true")
            {
                _onIsVisibleChangingAction = DebugIsVisibleChanging;
            }
            else
            {
                _onIsVisibleChangingAction = base.OnIsVisibleChanging;
            }
            ParamDisplayTheme = new ParamDisplayThemeVm();
        }

        /// <summary>
        /// 更新所有值
        /// </summary>
        /// <param name="displayValues">所有可用的值</param>
        public virtual void UpdateValues(params string[] displayValues)
        {
            // A null array leaves Steps unchanged; otherwise Steps becomes the count, so three
            // values give 3.
            if (displayValues != null)
            {
                ParamDisplayTheme.Steps = displayValues.Length;
            }
        }

        /// <summary>
        /// 更新所有值
        /// </summary>
        /// <param name="index">要更換的值</param>
        protected virtual void OnIndexChanging(int index)
        {
            // An equal value does nothing. Otherwise _index is stored first, so OnIndexChanged and
            // the Index notification both see the new value.
            if (_index != index)
            {
                _index = index;
                OnIndexChanged();
                RaisePropertyChanged(() => Index);
            }
        }

        protected virtual void OnIndexChangingToAdapter(int index)
        {
            // Only forwards the value; this path leaves _index unchanged.
            Adapter.Index = index;
        }

        /// <summary>
        /// Notify UI to update. It's designed for an external object calling to avoid callback in the loop.
        /// </summary>
        /// <param name="displayValue">display value</param>
        /// <param name="index">index</param>
        public virtual void UpdateValue(string displayValue, int index)
        {
            // Writes _index directly, skipping CanChangeIndex and the routing delegate, so the
            // value is not sent back to the adapter. Notifications are raised even when the index
            // is unchanged.
            _index = index;
            OnIndexChanged();
            RaisePropertyChanged(() => Index);
            UpdateDisplay(displayValue);
        }

        public void UpdateDisplay(string displayValue)
        {
            // Public entry point to the virtual OnUpdateDisplay, so subclasses can extend how
            // display text is applied.
            OnUpdateDisplay(displayValue);
        }

        protected virtual void OnUpdateDisplay(string displayValue)
        {
            _display = displayValue;
            RaisePropertyChanged(() => Display);
        }

        /// <summary>
        /// 更換值時候初始化所有參數
        /// </summary>
        protected virtual void OnIndexChanged()
        {
            // Reads Index after _index has been updated, keeping the theme index in step with the
            // control.
            ParamDisplayTheme.Index = Index;
        }

        /// <summary>
        /// Adapter更換時初始化
        /// </summary>
        protected virtual void OnAdapterChanged()
        {

        }

        /// <summary>
        /// 是否為客製化
        /// </summary>
        public bool IsCustomized { get; set; }

        protected override bool OnIsVisibleChanging(bool isVisible)
        {
            if (_onIsVisibleChangingAction != null)
            {
                // Falls back to the base check when the delegate has not been assigned yet.
                return _onIsVisibleChangingAction.Invoke(isVisible);
            }

            return base.OnIsVisibleChanging(isVisible);
        }

        /// <summary>
        /// 設定顯隱開關，若設定為隱藏，則強制為有效(讓GUI有顯示，方便GUI 模擬測試)。
        /// </summary>
        private bool DebugIsVisibleChanging(bool isVisible)
        {
            // Returns the requested visibility as is, skipping the base class's
            // OnIsVisibleChanging.
            return isVisible;
        }

        protected override string GetDisplay()
        {
            return _display;
        }

        protected override void OnClean()
        {
            base.OnClean();
            // The null-conditional guards against a theme that has not been created.
            ParamDisplayTheme?.Clean();
        }
    }
}
