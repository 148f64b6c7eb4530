/*
 * Counts OK and NG results for an HMI panel and shows a pass ratio. A referenced data item drives
 * the counting: each value change to true adds an OK, false adds an NG, and pointing the reference
 * elsewhere clears both. The counts are also cleared when the clear reference or its linked
 * variable turns true, or when a clear button is held for 1.2 seconds. CountVM keeps the counts in
 * the input setting. InitializeSettingItems attaches the handlers that OnClean detaches.
 */
using System;
using System.Linq;
using System.Windows.Input;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Algorithm.Wrapper;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Core;
using DALMELIO.Services.Zalnovio.HMI.Tools.HMIOKNGPanel;
using System.Threading;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Variable;
using DALMELIO.Windows.Infrastructure.Behaviors;
using System.Threading.Tasks;
using DALMELIO.Core.Enums;

namespace DALMELIO.Presentation.ViewModels.HMI.Tools
{
    public class HMIOKNGPanelViewModel : HMIToolThumbnailViewModel
    {
        #region Properties
        public RefItemControlViewModel RefData { get; set; }
        public RefItemControlViewModel RefClear { get; set; }            //현재 OK/NG 카운트 해제
        public CheckBoxHeaderViewModel RefClearTotal { get; set; }       //OK/NG 전체 clear
        public CheckBoxHeaderViewModel RefClearOK { get; set; }          //OK 카운트 clear
        public CheckBoxHeaderViewModel RefClearNG { get; set; }          //NG 카운트 clear

        public CountViewModel CountVM { get; set; }
        public ICommand PreviewMouseLeftButtonDownCommand { get; set; }
        public ICommand PreviewMouseLeftButtonUpCommand { get; set; }
        public string StringClear => TranslateHelper.Translate("HMI.OKNGPanel.Clear");
        public string StringTotal => TranslateHelper.Translate("HMI.OKNGPanel.Total");
        public string StringOK => TranslateHelper.Translate("HMI.OKNGPanel.OK");
        public string StringNG => TranslateHelper.Translate("HMI.OKNGPanel.NG");
        public string StringPass => TranslateHelper.Translate("HMI.OKNGPanel.Pass");
        #endregion Properties

        #region Fields
        /// <summary>
        /// Input setting cast from the tool; the count model, the reference items and the checkbox
        /// lambdas all read and write through it.
        /// </summary>
        HMIOKNGPanelInputSetting _setting;
        /// <summary>
        /// Set by the button down command and cleared by the up command; the loop in ClearNumber
        /// polls it to know when to stop.
        /// </summary>
        private bool _isPressed;
        private DateTime _lastDownTime = DateTime.Now;
        /// <summary>
        /// Only set when the clear reference points at a variable, and null otherwise, which is why
        /// OnClean checks it before detaching.
        /// </summary>
        IVariableService _variableService;
        /// <summary>
        /// The variable that the clear reference points at, found by id; the variable handler
        /// reacts only to changes of this item.
        /// </summary>
        IVariableItem _variableItem;
        #endregion Fields
        #region Constructors
        public HMIOKNGPanelViewModel(IHMITool tool) : base(tool)
        {
            PreviewMouseLeftButtonDownCommand = new ButtonCommand("PreviewMouseLeftButtonDown", OnPreviewMouseLeftButtonDownCommandExecuted);
            PreviewMouseLeftButtonUpCommand = new ButtonCommand("PreviewMouseLeftButtonUpCommand", OnPreviewMouseLeftButtonUpCommandExecuted);
        }
        #endregion Constructors

        #region Methods
        protected override void InitializeSettingItems()
        {
            try
            {
                base.InitializeSettingItems();

                var groupItem = new GroupHeaderControlViewModel("HMI.OKNGPanel.Data") { IsExpanded = true };
                Items.Add(groupItem);

                _setting = HMITool.InputSetting as HMIOKNGPanelInputSetting;
                // Runs before the reference view models are built, and hooks the variable service
                // only when the stored clear reference already resolves to a variable.
                CheckRefItem();
                /* OK/NG Count */
                CountVM = new CountViewModel(_setting);


                /* Reference Item */
                RefData = new HMIRefItemControlViewModel(_setting, _setting.RefData)
                {
                    Description = "HMI.OKNGPanel.Data",
                    DirectoryMode = DirectoryMode.None,
                    DataSourceFilter = DataSource.Atom | DataSource.Variable | DataSource.Recipe
                };
                RefData.RefItemChanged += RefData_RefItemChanged;
                groupItem.Items.Add(RefData);

                RefClear = new HMIRefItemControlViewModel(_setting, _setting.RefClear)
                {
                    Description = "HMI.OKNGPanel.ClearData",
                };
                RefClear.RefItemChanged += RefClear_RefItemChanged;
                groupItem.Items.Add(RefClear);

                /* Display OK/NG button */
                var groupDisplayButton = new GroupHeaderControlViewModel("HMI.OKNGPanel.Header.DisplayButton");
                Items.Add(groupDisplayButton);

                // Each checkbox reads and writes CustomValue on its reference in the setting
                // through these two lambdas, so its state is stored in the setting.
                RefClearTotal = new CheckBoxHeaderViewModel("HMI.OKNGPanel.ClearTotal",
                    (v) => _setting.RefClearTotal.CustomValue = v,
                    () => _setting.RefClearTotal.CustomValue);
                groupDisplayButton.Add(RefClearTotal);

                RefClearOK = new CheckBoxHeaderViewModel("HMI.OKNGPanel.ClearOK",
                    (v) => _setting.RefClearOK.CustomValue = v,
                    () => _setting.RefClearOK.CustomValue);
                groupDisplayButton.Add(RefClearOK);

                RefClearNG = new CheckBoxHeaderViewModel("HMI.OKNGPanel.ClearNG",
                    (v) => _setting.RefClearNG.CustomValue = v,
                    () => _setting.RefClearNG.CustomValue);
                groupDisplayButton.Add(RefClearNG);
            }
            catch (Exception ex)
            {
                // The failure is logged with this module code and then thrown again, so the caller
                // still sees the exception.
                RunningLog.WriteError(VPModule.HMI, "HMIOKNGPanel", "0x00820002", ex.ToString());
                throw ex;
            }
        }

        protected override void OnClean()
        {
            // The variable subscription exists only if CheckRefItem found a variable source; the
            // two reference handlers below were attached during setup.
            if (_variableService != null)
            {
                _variableService.VariableChanged -= VariableService_VariableChanged;
            }
            RefData.RefItemChanged -= RefData_RefItemChanged;
            RefClear.RefItemChanged -= RefClear_RefItemChanged;


            RefData?.Clean();
           
            RefClearOK?.Clean();
            RefClearNG?.Clean();
            RefClear?.Clean();
            RefClearTotal?.Clean();
            _variableItem = null;
            base.OnClean();
        }

        #region EventHandlers
        private void VariableService_VariableChanged(object sender, DataItemEventArgs e)
        {
            if (e.ChangeMode == DataItemChangeMode.ValueChanged)
            {
                if (_variableItem is not null && _variableItem.Id == e.Source.Id)
                {
                    // Clears only when the new value is a bool true; false, null or non-bool
                    // values do nothing.
                    if (e.NewValue is bool b && b)
                    {
                        CountVM.Clear();
                        RunningLog.WriteInfo(VPModule.HMI, "HMIOKNGPanel", "VariableService_VariableChanged Clean");
                    }
                }
            }
        }

        private void RefData_RefItemChanged(object sender, RefChangeMode mode, Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
        {
            // A new reference starts the count from zero.
            if (mode == RefChangeMode.Reference)
            {
                //Reference 가 변경되면 Clear
                CountVM.Clear();
            }
            else if (mode == RefChangeMode.Value)
            {
                // Non-bool values are ignored. For example, a new value of true raises OKCount
                // from 4 to 5, and CountVM then also raises change notices for TotalCount and
                // Pass.
                if (e.NewValue is not null &&
                    e.NewValue is bool result)
                {


                    if (result)
                    {
                        CountVM.OKCount++;
                    }
                    else
                    {
                        CountVM.NGCount++;
                    }
                }
            }
       
      
        }
        private void RefClear_RefItemChanged(object sender, RefChangeMode mode, Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
        {
            // Only a value change to bool true clears; a reference change on this item leaves the
            // counts alone.
            if (mode == RefChangeMode.Value &&
           e.NewValue is bool b && b)
            {
                CountVM.Clear();
                RunningLog.WriteInfo(VPModule.HMI, "HMIOKNGPanel", "RefClear_RefItemChanged Clean");
            }
        }
        private void OnPreviewMouseLeftButtonDownCommandExecuted(object obj)
        {
            if (obj is CommandParameterArgs parameter)
            {
                _isPressed = true;
                _lastDownTime = DateTime.Now;
                // Starts the hold loop; the counts are cleared later, and only if the button stays
                // pressed long enough.
                ClearNumber(parameter.Parameter.ToString());
                RunningLog.WriteInfo(VPModule.HMI, "HMIOKNGPanel", "OnPreviewMouseLeftButtonDownCommandExecuted Clean");
            }
        }

        private void OnPreviewMouseLeftButtonUpCommandExecuted(object obj)
        {
            _isPressed = false;

        }

        private void CheckRefItem()
        {
            if (_setting.RefClear is null) return;
            if (!_setting.RefSources.ContainsKey(_setting.RefClear.Id)) return;

            var sourceId = _setting.RefSources[_setting.RefClear.Id].SourceId;
            if (IDHelper.GetIdType(sourceId) != IdType.Variable) return;

            _variableService = ServiceManager.Instance.GetService<IVariableService>();
            // Removing the handler before adding it keeps a single subscription if this method
            // runs more than once on the same instance.
            _variableService.VariableChanged -= VariableService_VariableChanged;
            _variableService.VariableChanged += VariableService_VariableChanged;

            // Null when no group holds the id, and then the variable handler never matches.
            _variableItem = _variableService.Groups.FirstOrDefault(x => x.ContainsById(sourceId))?.GetItemById(sourceId);
           

        }
   
        #endregion EventHandlers

        /// <summary>
        /// Runs a polling loop on a task while the button is held. Under 1200 ms it sleeps 200 ms
        /// and checks again. From 1200 ms up to 3000 ms it zeroes the named counts every 20 ms, and
        /// at 3000 ms the loop ends even if the button is still down. For example, a release at 800
        /// ms clears nothing, while holding "RefClearTotal" for 1.5 s zeroes both counts.
        /// </summary>
        private void ClearNumber(string btn)
        {
            Task.Factory.StartNew(() =>
            {
                while (_isPressed)
                {
                    double timeWaiting = (DateTime.Now - _lastDownTime).TotalMilliseconds;
                 if (timeWaiting < 1200)
                    {
                        Thread.Sleep(200);
                        continue;
                    }
                    if(timeWaiting >= 3000) break;
                   
                    // "RefClearTotal" matches both checks, so it zeroes OK and NG; any other name
                    // zeroes nothing.
                    if (btn == "RefClearOK" || btn == "RefClearTotal")
                    {
                        CountVM.OKCount = 0;
                    }
                    if (btn == "RefClearNG" || btn == "RefClearTotal")
                    {
                        CountVM.NGCount = 0;
                    }
                    Thread.Sleep(20);
                    
                }

            });

        }
       

        #endregion Methods
    }
    /// <summary>
    /// Wraps the OK and NG counts stored in the input setting and derives the total and the pass
    /// ratio from them. Each count setter raises notices for itself, TotalCount and Pass, because
    /// both derived values depend on either count.
    /// </summary>
    public class CountViewModel : ViewModel
    {
        #region Constructors

        HMIOKNGPanelInputSetting _setting;
        public CountViewModel(HMIOKNGPanelInputSetting setting)
        {
           _setting = setting;
        }

        #endregion Constructors

        public int TotalCount => OKCount + NGCount;
        public int OKCount
        {
            get => _setting.OKCount;
            set
            {
                _setting.OKCount = value;
                RaisePropertyChanged(nameof(OKCount));
                RaisePropertyChanged(nameof(TotalCount));
                RaisePropertyChanged(nameof(Pass));
            }
        }
        public int NGCount
        {
            get => _setting.NGCount;
            set
            {
                _setting.NGCount = value;
                RaisePropertyChanged(nameof(NGCount));
                RaisePropertyChanged(nameof(TotalCount));
                RaisePropertyChanged(nameof(Pass));
            }
        }
        public double Pass
        {
            get
            {
                // Gives a fraction, not a percentage: OK 3 and NG 1 give 0.75. With both counts at
                // zero the division is 0.0/0, which is NaN, so 0.0 is returned instead.
                double pass = OKCount * 1.0 / TotalCount;
                if (Double.IsNaN(pass)) return 0.0;
                else return pass;



            }
        }
        /// <summary>
        /// Zeroing through the setters raises every change notice, so the total and the ratio
        /// update as well.
        /// </summary>
        public void Clear()
        {
            OKCount = 0;
            NGCount = 0;

            RunningLog.WriteInfo(VPModule.HMI, "HMIOKNGPanel", "Clear OKNGPanel Count" );
        }

    }
}
