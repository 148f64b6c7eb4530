/*
 * Shows the last OK or NG result of a referenced bool with a configurable message and colour,
 * keeps running OK and NG counts in the input setting, and formats a pass percentage. Results are
 * counted only while the Zalnovio service reports Running. Pointing the result reference
 * elsewhere, or holding the mouse button down for 1.2 seconds, resets everything. A one-shot timer
 * created on the first press measures the hold, and OnClean disposes it.
 */
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.HMI.Tools.HMIOKNGTool;
using System;
using System.Threading;
using System.Windows.Input;
using DALMELIO.Core.CustomEventArgs;

namespace DALMELIO.Presentation.ViewModels.HMI.Tools
{
    public class HMIOKNGViewModel : HMIToolThumbnailViewModel
    {
        #region Fields
        string _OKNGText;
        string _pass = "0.00%";
        /// <summary>
        /// Starts as the OK colour; the result handler switches it between this green and a red for
        /// NG.
        /// </summary>
        string _OKNGBrush = "#00C957";
        /// <summary>
        /// Held as its own field instead of being derived; it is rebuilt from the two counts at
        /// setup and then advanced in step with them.
        /// </summary>
        int _totalCount;

        IZalnovioService _zalnovioService;
        Timer _timer;
        /// <summary>
        /// Hold time in milliseconds before a press clears the counts.
        /// </summary>
        readonly int _dueTime = 1200;
        /// <summary>
        /// True only while the button is down; the timer callback checks it because it runs on a
        /// pool thread and can fire just as the button is released.
        /// </summary>
        bool _clearExecuter;
        HMIOKNGInputSetting _setting;
        #endregion Fields

        #region Constructors
        public HMIOKNGViewModel(IHMITool tool) : base(tool)
        {
            PreviewMouseLeftButtonDownCommand = new Command("MouseLeftButtonDown", OnPreviewMouseLeftButtonDownCommandExecuter);
            PreviewMouseLeftButtonUpCommand = new Command("MouseLeftButtonUp", OnPreviewMouseLeftButtonUpCommandExecuter);
        }
        #endregion Constructors

        #region Properties
        public ICommand PreviewMouseLeftButtonDownCommand { get; }
        public ICommand PreviewMouseLeftButtonUpCommand { get; }
        public RefItemControlViewModel RefChat1 { get; set; }
        public RefItemControlViewModel RefChat2 { get; set; }
        public RefItemControlViewModel RefResultItem { get; set; }
        public CheckBoxHeaderViewModel CheckBoxHeaderVM { get; set; }

        public string OKNGText
        {
            get => _OKNGText;
            set
            {
                if (_OKNGText != value)
                {
                    _OKNGText = value;
                    RaisePropertyChanged(nameof(OKNGText));
                }
            }
        }
        public int TotalCount
        {
            get => _totalCount;
            set
            {
                if (_totalCount != value)
                {
                    _totalCount = value;
                    RaisePropertyChanged(nameof(TotalCount));
                }
            }
        }
        /// <summary>
        /// The counts live in the setting; TotalCount is recomputed from them at setup.
        /// </summary>
        public int OKCount
        {
            get => _setting.OKCount;
            set
            {
                if (_setting.OKCount != value)
                {
                    _setting.OKCount = value;
                    RaisePropertyChanged(nameof(OKCount));
                }
            }
        }

        public int NGCount
        {
            get => _setting.NGCount;
            set
            {
                if (_setting.NGCount != value)
                {
                    _setting.NGCount = value;
                    RaisePropertyChanged(nameof(NGCount));
                }
            }
        }

        public string Pass
        {
            get => _pass;
            set
            {
                if (_pass != value)
                {
                    _pass = value;
                    RaisePropertyChanged(nameof(Pass));
                }
            }
        }
        public string OKNGBrush
        {
            get { return _OKNGBrush; }
            set
            {
                if (_OKNGBrush != value)
                {
                    _OKNGBrush = value;
                    RaisePropertyChanged(nameof(OKNGBrush));
                }
            }
        }
        #endregion Properties

        #region Methods
        protected override void InitializeSettingItems()
        {
            try
            {
                base.InitializeSettingItems();

                _setting = HMITool.InputSetting as HMIOKNGInputSetting;
                _zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();

                // With a setting of another type the cast gives null, and no reference items or
                // counts are set up.
                if (_setting is not null)
                {
                    RefChat1 = new HMIRefItemControlViewModel(_setting, _setting.RefChat1)
                    {
                        Description = "HMI.OKNG.Chat1",
                        DirectoryMode = DirectoryMode.None,
                        DataSourceFilter = DataSource.Manual | DataSource.Atom | DataSource.Variable | DataSource.Recipe
                    };

                    RefChat2 = new HMIRefItemControlViewModel(_setting, _setting.RefChat2)
                    {
                        Description = "HMI.OKNG.Chat2",
                        DirectoryMode = DirectoryMode.None,
                        DataSourceFilter = DataSource.Manual | DataSource.Atom | DataSource.Variable | DataSource.Recipe
                    };

                    RefResultItem = new HMIRefItemControlViewModel(_setting, _setting.RefResultItem)
                    {
                        Description = "HMI.OKNG.Input",
                        DirectoryMode = DirectoryMode.None,
                        DataSourceFilter = DataSource.Atom | DataSource.Variable | DataSource.Recipe
                    };
                    // Only the result reference is watched; the two message references are read
                    // when a result arrives.
                    RefResultItem.RefItemChanged += RefResultItem_RefItemChanged;

                    Items.Add(RefResultItem);
                    Items.Add(RefChat1);
                    Items.Add(RefChat2);

                    CheckBoxHeaderVM = new CheckBoxHeaderViewModel("HMI.OKNG.Statistics",
                      (v) => _setting.StatisticsValid = v,
                      () => _setting.StatisticsValid);
                    Items.Add(CheckBoxHeaderVM);

                    // Restores the total and the pass text from the counts the setting already
                    // holds.
                    TotalCount = OKCount + NGCount;

                    CalcPass();
                }
            }
            catch (Exception ex)
            {
                // Logged with this module code and rethrown, so setup failures still reach the
                // caller.
                RunningLog.WriteError(VPModule.HMI, "HMIOKNG", "0x00820001", ex.ToString());
                throw ex;
            }
        }

        protected override void OnClean()
        {
            RefResultItem.RefItemChanged -= RefResultItem_RefItemChanged;
            base.OnClean();
            RefChat1.Clean();
            RefChat2.Clean();
            RefResultItem.Clean();

            CheckBoxHeaderVM.Clean();

            // The timer exists only if the button was pressed at least once.
            _timer?.Dispose();


        }
        #region Event Handlers
        private void OnPreviewMouseLeftButtonUpCommandExecuter(object obj)
        {
            _clearExecuter = false;

            if (_timer != null)
            {
                // Change(-1, -1) cancels a pending callback, so a release before 1200 ms prevents
                // the clear.
                _timer.Change(-1, -1);
            }
        }
        private void OnPreviewMouseLeftButtonDownCommandExecuter(object obj)
        {
            _clearExecuter = true;
            if (_timer == null)
            {
                // One timer per view model, reused for every later press.
                _timer = new Timer(OnTimerExecutor);
            }

            // Fires once after 1200 ms; a period of 0 means it does not repeat, so a longer hold
            // still clears only once.
            _timer.Change(_dueTime, 0);
        }
        private void OnTimerExecutor(object state)
        {
            if (_clearExecuter)
            {
                ClearCount();
            }

        }

        private void RefResultItem_RefItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {

            // A value change outside the Running status is dropped; a Reference change is handled
            // below whatever the status.
            if (mode == RefChangeMode.Value && _zalnovioService.Status == RunningStatus.Running)
            {
                
                // Non-bool values do nothing. True adds an OK with the first message in green,
                // false adds an NG with the second message in red.
                if (e.NewValue is not null &&
                    e.NewValue is bool result)
                {

                    if (result)
                    {
                        TotalCount += 1;
                        OKNGText = RefChat1.Value as string;
                        OKNGBrush = "#00C957";
                        OKCount += 1;


                    }
                    else
                    {
                        TotalCount += 1;
                        OKNGText = RefChat2.Value as string;
                        OKNGBrush = "#E3170D";
                        NGCount += 1;
                    }

                    CalcPass();
                }
            }
            else if (mode == RefChangeMode.Reference)
            {
                // A new result reference starts the statistics from zero, the same reset that
                // ClearCount performs.
                OKCount = 0;
                NGCount = 0;
                TotalCount = 0;
                OKNGText = null;
                CalcPass();

            }
        }
        #endregion Event Handlers
        /// <summary>
        /// Formats OK as a share of TotalCount rounded to two decimals: 3 of 4 gives "75%", 2 of 3
        /// gives "66.67%". With no results it writes the fixed "0.00%".
        /// </summary>
        private void CalcPass()
        {
            if (TotalCount != 0)
            {
                Pass = Math.Round(((OKCount / (float)TotalCount) * 100d), 2).ToString() + "%";
            }
            else
            {
                Pass = "0.00%";
            }          
        }
        private void ClearCount()
        {
            // Same reset as a reference change, run from the timer callback after a held press.
            OKCount = 0;
            NGCount = 0;
            TotalCount = 0;
            OKNGText = null;
            CalcPass();

        }

        #endregion Methods
    }

}
