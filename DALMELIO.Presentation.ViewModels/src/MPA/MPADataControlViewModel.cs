/*
 * Builds and maintains the data tables shown for each step of an MPA adjustment: device settings,
 * view similarity, focus sharpness and brightness gray values. MPADataControlViewModel keeps one
 * observable list and one name-keyed cache per step. It fills them from an MPADataControl through
 * SetTableItem or UpdateData, and points ControlDatas at the list of the current step. Each add or
 * refresh made through AddDataItemVM is posted to the main dispatcher, so those list changes run
 * there in queue order. Selection is kept in step with the current and template record view models
 * by item ID. MPADataControlItemViewModel wraps each data item and judges its value against a
 * Lower–Upper range or against the template's value, with RangeViewModel as the editable copy
 * behind the range dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Presentation.ViewModels.Geometry;
using DALMELIO.Presentation.ViewModels.Record;
using DALMELIO.Services.Zalnovio.MPA;

namespace DALMELIO.Presentation.ViewModels.MPA
{
    /// <summary>
    /// Table model for the MPA data control panel. DataViewModel must be set before SetCurrentStep
    /// does anything. It supplies the template data used for comparisons and the record view models
    /// that selection and step changes are forwarded to.
    /// </summary>
    public class MPADataControlViewModel : ViewModel
    {
        /// <summary>
        /// Step last chosen in SetCurrentStep, taken by casting the step item's Index, so step
        /// indices must match StepType values.
        /// </summary>
        private StepType _currentStep;

        /// <summary>
        /// The visible list. After MapToStepSource it is the same instance as one of the four step
        /// lists below, not a copy.
        /// </summary>
        private ObservableCollection<MPADataControlItemViewModel> _controlDatas;
        private ObservableCollection<MPADataControlItemViewModel> _deviceDataItems;
        private ObservableCollection<MPADataControlItemViewModel> _viewDataItems;
        private ObservableCollection<MPADataControlItemViewModel> _focuseDataItems;
        private ObservableCollection<MPADataControlItemViewModel> _birghtnessDataItems;
        /// <summary>
        /// Each cache maps an item's DisplayName to its view model in the matching list, and
        /// AddDataItemVM adds to both together. A name seen twice therefore updates the existing
        /// row rather than adding a second one.
        /// </summary>
        private IDictionary<string, MPADataControlItemViewModel> _deviceDataControlVMCache;
        private IDictionary<string, MPADataControlItemViewModel> _viewDataControlVMCache;
        private IDictionary<string, MPADataControlItemViewModel> _focuseDataControlVMCache;
        private IDictionary<string, MPADataControlItemViewModel> _birghtnessDataControlVMCache;

        public MPADataControlViewModel()
        {
            _controlDatas = new ObservableCollection<MPADataControlItemViewModel>();
            _deviceDataItems = new ObservableCollection<MPADataControlItemViewModel>();
            _viewDataItems = new ObservableCollection<MPADataControlItemViewModel>();
            _focuseDataItems = new ObservableCollection<MPADataControlItemViewModel>();
            _birghtnessDataItems = new ObservableCollection<MPADataControlItemViewModel>();
            _deviceDataControlVMCache = new Dictionary<string, MPADataControlItemViewModel>();
            _viewDataControlVMCache = new Dictionary<string, MPADataControlItemViewModel>();
            _focuseDataControlVMCache = new Dictionary<string, MPADataControlItemViewModel>();
            _birghtnessDataControlVMCache = new Dictionary<string, MPADataControlItemViewModel>();
        }

        /// <summary>
        /// Empties all step lists and caches, so the next SetTableItem or UpdateData creates every
        /// row anew instead of refreshing it. The current item and the template comparison table
        /// are left as they are.
        /// </summary>
        public void ClearCollection()
        {
            _controlDatas.Clear();
            _deviceDataItems.Clear();
            _viewDataItems.Clear();
            _focuseDataItems.Clear();
            _birghtnessDataItems.Clear();
            _deviceDataControlVMCache.Clear();
            _viewDataControlVMCache.Clear();
            _focuseDataControlVMCache.Clear();
            _birghtnessDataControlVMCache.Clear();
        }
        /// <summary>
        /// Bound list for the visible table; assigning the instance it already holds raises no
        /// change notification.
        /// </summary>
        public ObservableCollection<MPADataControlItemViewModel> ControlDatas
        {
            get { return _controlDatas; }
            set
            {
                if (_controlDatas != value)
                {
                    _controlDatas = value;
                    RaisePropertyChanged(nameof(ControlDatas));
                }
            }
        }
        private MPADataViewModel _dataViewModel;
        private MPADataControlItemViewModel _currentItem;
        /// <summary>
        /// Maps the image size and depth update types to the template's items. Rows of those types
        /// are judged by equality with the template value instead of by range. The map is rebuilt
        /// whenever DataViewModel changes.
        /// </summary>
        private Dictionary<MPAUpdateDataType, MPADataControlItem> _equalsTypeDic = new Dictionary<MPAUpdateDataType, MPADataControlItem>();
        /// <summary>
        /// Switching models moves the SelectedROIChanged handlers from the old current and template
        /// record view models to the new ones, so only one pair feeds selection at a time. The
        /// template's Data must be an MPAAdjustImageData for the comparison table to be rebuilt.
        /// </summary>
        public MPADataViewModel DataViewModel
        {
            get
            {
                return _dataViewModel;
            }
            set
            {
                if (_dataViewModel != value)
                {
                    if (_dataViewModel != null)
                    {
                        _dataViewModel.CurrentVM.MPARecordVM.SelectedROIChanged -= MPARecordVM_SelectedROIChanged;
                        _dataViewModel.TemplateVM.MPARecordVM.SelectedROIChanged -= MPARecordVM_SelectedROIChanged;
                    }
                    _dataViewModel = value;
                    // Clearing first means that when the new value is null, no comparison is left
                    // pointing at the previous template.
                    _equalsTypeDic.Clear();
                    if (_dataViewModel != null)
                    {
                        var dataControl = (_dataViewModel.TemplateVM.Data as MPAAdjustImageData).DataControl;
                        _equalsTypeDic.Add(MPAUpdateDataType.ImageSize, dataControl.ImageSize);
                        _equalsTypeDic.Add(MPAUpdateDataType.ImageDepth, dataControl.ImageDepth);
                        _dataViewModel.CurrentVM.MPARecordVM.SelectedROIChanged += MPARecordVM_SelectedROIChanged;
                        _dataViewModel.TemplateVM.MPARecordVM.SelectedROIChanged += MPARecordVM_SelectedROIChanged;
                    }
                }
            }
        }
        /// <summary>
        /// Refreshes the rows for the chosen step from data, switches the visible table to that
        /// step's list and tells both record view models the new step. Rows are added on the
        /// dispatcher, so ControlDatas may switch before new rows arrive; they appear as the queued
        /// adds run on the same list instance.
        /// </summary>
        public void SetCurrentStep(StepItemViewModel stepItemViewModel, MPAAdjustImageData data)
        {
            if (_dataViewModel == null || data == null)
            {
                return;
            }
            _currentStep = (StepType)stepItemViewModel.Index;
            SetTableItem(_currentStep, data.DataControl);
            MapToStepSource(_currentStep);
            if (_dataViewModel != null)
            {
                _dataViewModel.TemplateVM.MPARecordVM.UpdateStep(_currentStep);
                _dataViewModel.CurrentVM.MPARecordVM.UpdateStep(_currentStep);
            }
        }

        /// <summary>
        /// Setting a different row selects the geometry with the same ID in both record view
        /// models; a row whose item has an empty ID is selected here only. Assigning the row
        /// already selected does nothing, so the same row coming back through
        /// MPARecordVM_SelectedROIChanged ends at the equality check.
        /// </summary>
        public MPADataControlItemViewModel CurrentItem
        {
            get { return _currentItem; }
            set
            {
                if (value != _currentItem)
                {
                    _currentItem = value;
                    RaisePropertyChanged(nameof(CurrentItem));
                    if (_dataViewModel != null && _currentItem != null && _currentItem.DataControlItem.ID != Guid.Empty)
                    {
                        _dataViewModel.CurrentVM.MPARecordVM.SetSelected(_currentItem.DataControlItem.ID);
                        _dataViewModel.TemplateVM.MPARecordVM.SetSelected(_currentItem.DataControlItem.ID);
                    }
                }
            }
        }
        /// <summary>
        /// Held by SetTableItem while it queues the adds for one step. The adds themselves run
        /// later on the dispatcher, outside the lock.
        /// </summary>
        private object _lock = new object();
        private object _addLock = new object();
        /// <summary>
        /// Ceiling applied to integer channel values in ChannelValueChange updates.
        /// </summary>
        private int _lightUpperMax = 255;

        /// <summary>
        /// Applies one change notification to the rows, reading values from the DataControl of
        /// imageDataViewModel. Single-item types refresh or create one device row, and list-based
        /// types rebuild or refresh a step's list. Removal and value-change types edit the device
        /// rows directly. Types without a branch here are ignored.
        /// </summary>
        public void UpdateData(UpdateDataInfo dataInfo, MPAAdjustImageDataViewModel imageDataViewModel)
        {
            var dataControl = (imageDataViewModel.Data as MPAAdjustImageData).DataControl;
            MPAUpdateDataType updateDataType = dataInfo.UpdateDataType;
            switch (updateDataType)
            {
                case MPAUpdateDataType.ImageSize:
                    // Image size and depth rows are created with SupportControlValid off and typed
                    // so that they are compared with the template through _equalsTypeDic.
                    AddDataItemVM(dataControl.ImageSize, _deviceDataItems, _deviceDataControlVMCache,false, MPAUpdateDataType.ImageSize);
                    break;
                case MPAUpdateDataType.ImageDepth:
                    AddDataItemVM(dataControl.ImageDepth, _deviceDataItems, _deviceDataControlVMCache,false, MPAUpdateDataType.ImageDepth);
                    break;
                case MPAUpdateDataType.Exposure:
                    // Exposure, gain and gamma use the defaults here. When the row already exists,
                    // only its value and result are refreshed, so a two-decimal display set by
                    // SetTableItem stays in place.
                    AddDataItemVM(dataControl.Exposure, _deviceDataItems, _deviceDataControlVMCache);
                    break;
                case MPAUpdateDataType.Gain:
                    AddDataItemVM(dataControl.Gain, _deviceDataItems, _deviceDataControlVMCache);
                    break;
                case MPAUpdateDataType.Gamma:
                    AddDataItemVM(dataControl.Gamma, _deviceDataItems, _deviceDataControlVMCache);
                    break;
                case MPAUpdateDataType.Light:
                    foreach (var item in dataControl.LightList)
                    {
                        // Channel rows are typed AddChannel so that, when first created, their
                        // Lower and Upper are confined to 0–255.
                        AddDataItemVM(item, _deviceDataItems, _deviceDataControlVMCache, true, MPAUpdateDataType.AddChannel);
                    }
                    break;

                // Removes the light channel row named by dataInfo.Name. In running mode, channels
                // that also exist in the template are kept, and otherwise only the current data
                // loses the channel. Outside running mode, the channel is removed from the
                // template data. In both cases the row leaves the list and cache at once, not
                // through the dispatcher.
                case MPAUpdateDataType.RemoveChannel:
                    if (string.IsNullOrEmpty(dataInfo.Name))
                    {
                        break;
                    }
                    if (_dataViewModel.IsRunningMode)
                    {
                        // A channel defined in the template is not removed while running; its row
                        // and data stay untouched.
                        if ((_dataViewModel.TemplateVM.Data as MPAAdjustImageData).DataControl.LightList.FirstOrDefault(p => p.DisplayName == dataInfo.Name) != null)
                        {
                            break;
                        }
                        var itemVM = _deviceDataItems.FirstOrDefault(p => p.DisplayName == dataInfo.Name);
                        if (itemVM == null )
                        {
                            break;
                        }
                        var data = _dataViewModel.CurrentVM.Data as MPAAdjustImageData;
                        if (data.DataControl.LightList.Contains(itemVM.DataControlItem))
                        {
                            data.DataControl.LightList.Remove(itemVM.DataControlItem);
                        }
                        _deviceDataItems.Remove(itemVM);
                        _deviceDataControlVMCache.Remove(dataInfo.Name);

                        break;
                    }
                    var itemVM2 = _deviceDataItems.FirstOrDefault(p => p.DisplayName == dataInfo.Name);
                    if (itemVM2 == null)
                    {
                        break;
                    }
                    var data2 = _dataViewModel.TemplateVM.Data as MPAAdjustImageData;
                    if (data2.DataControl.LightList.Contains(itemVM2.DataControlItem))
                    {
                        data2.DataControl.LightList.Remove(itemVM2.DataControlItem);
                    }
                    _deviceDataItems.Remove(itemVM2);
                    _deviceDataControlVMCache.Remove(dataInfo.Name);
                    break;
                // Refreshes view, focus and brightness rows from the new data without clearing
                // first. Existing names get new values, new names are appended, and rows whose
                // names are no longer in the data stay in place.
                case MPAUpdateDataType.Image:
                    SetTableItem(StepType.View, dataControl);
                    SetTableItem(StepType.Focus, dataControl);
                    SetTableItem(StepType.Brightness, dataControl);
                    break;
                // Updates a channel row's value from dataInfo.Value and re-evaluates its result;
                // names not in the device cache are ignored. A null value becomes an empty string,
                // which CheckRange reports as failing when range checking is on.
                case MPAUpdateDataType.ChannelValueChange:
                    if (!_deviceDataControlVMCache.ContainsKey(dataInfo.Name))
                    {
                        break;
                    }
                    var itemVM3 = _deviceDataControlVMCache[dataInfo.Name];
                    if (dataInfo.Value == null)
                    {
                        itemVM3.Value = string.Empty;
                    }
                    else
                    {
                        object value = dataInfo.Value;
                        if (value is int intValue)
                        {
                            // Integers are capped at 255 but not floored: 300 becomes "255", and
                            // -4 stays "-4".
                            itemVM3.Value = intValue > _lightUpperMax ? _lightUpperMax.ToString() : intValue.ToString();
                        }
                        else
                        {
                            itemVM3.Value = dataInfo.Value.ToString();
                        }
                    }
                    itemVM3.CheckRange();
                    break;
                // An ROI change replaces that step's rows completely. Clearing here is immediate
                // while the rebuilt rows are queued on the dispatcher, so the table is empty until
                // the queue runs.
                case MPAUpdateDataType.SimilarityROIChanged:
                    _viewDataItems.Clear();
                    _viewDataControlVMCache.Clear();
                    SetTableItem(StepType.View, dataControl);
                    break;
                case MPAUpdateDataType.GrayScaleROIChanged:
                    _birghtnessDataItems.Clear();
                    _birghtnessDataControlVMCache.Clear();
                    SetTableItem(StepType.Brightness, dataControl);
                    break;
                case MPAUpdateDataType.SharpnessROIChanged:
                    _focuseDataItems.Clear();
                    _focuseDataControlVMCache.Clear();
                    SetTableItem(StepType.Focus, dataControl);
                    break;
                // These notification types leave the rows as they are.
                case MPAUpdateDataType.SimilarityRemoved:
                    break;
                case MPAUpdateDataType.GrayScaleRemoved:
                    break;
                case MPAUpdateDataType.SharpnessRemoved:
                    break;
                case MPAUpdateDataType.AddChannel:
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Detaches the selection handlers from both record view models; the step lists, caches and
        /// DataViewModel reference are kept.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            if (_dataViewModel != null)
            {
                _dataViewModel.CurrentVM.MPARecordVM.SelectedROIChanged -= MPARecordVM_SelectedROIChanged;
                _dataViewModel.TemplateVM.MPARecordVM.SelectedROIChanged -= MPARecordVM_SelectedROIChanged;
            }
        }

        /// <summary>
        /// Selects the visible row whose ID matches the geometry picked in either record view. A
        /// geometry with no row in the current step changes nothing.
        /// </summary>
        private void MPARecordVM_SelectedROIChanged(VPGeometryViewModel vm)
        {
            if (vm != null && ControlDatas != null)
            {
                var vmItem = ControlDatas.FirstOrDefault(p => p.ID == vm.ID);
                if (vmItem != null)
                {
                    this.CurrentItem = vmItem;
                }
            }
        }

        /// <summary>
        /// Points ControlDatas at the list for the step. The list instance is shared, so later
        /// queued adds appear in the table without another assignment. An unknown step leaves the
        /// table as it is.
        /// </summary>
        private void MapToStepSource(StepType stepType)
        {
            switch (stepType)
            {
                case StepType.Device:
                    this.ControlDatas = _deviceDataItems;
                    break;
                case StepType.View:
                    this.ControlDatas = _viewDataItems;
                    break;
                case StepType.Focus:
                    this.ControlDatas = _focuseDataItems;
                    break;
                case StepType.Brightness:
                    this.ControlDatas = _birghtnessDataItems;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Queues create-or-refresh work for every item the step shows. For Device these are the
        /// size, depth, exposure, gain, gamma and each light channel, with exposure, gain and gamma
        /// shown to two decimals. For the other steps it is each entry of the similarity,
        /// definition or gray list.
        /// </summary>
        private void SetTableItem(StepType stepType, MPADataControl dataControl)
        {
            lock (_lock)
            {
                switch (stepType)
                {
                    case StepType.Device:
                        AddDataItemVM(dataControl.ImageSize, _deviceDataItems, _deviceDataControlVMCache,false, MPAUpdateDataType.ImageSize);
                        AddDataItemVM(dataControl.ImageDepth, _deviceDataItems, _deviceDataControlVMCache, false, MPAUpdateDataType.ImageDepth);
                        AddDataItemVM(dataControl.Exposure, _deviceDataItems, _deviceDataControlVMCache, true, MPAUpdateDataType.None, true);
                        AddDataItemVM(dataControl.Gain, _deviceDataItems, _deviceDataControlVMCache, true, MPAUpdateDataType.None, true);
                        AddDataItemVM(dataControl.Gamma, _deviceDataItems, _deviceDataControlVMCache, true, MPAUpdateDataType.None, true);
                        foreach (var item in dataControl.LightList)
                        {
                            AddDataItemVM(item, _deviceDataItems, _deviceDataControlVMCache, true, MPAUpdateDataType.AddChannel);
                        }
                        break;
                    case StepType.View:
                        foreach (var item in dataControl.SimilarityList)
                        {
                            AddDataItemVM(item, _viewDataItems, _viewDataControlVMCache);
                        }
                        break;
                    case StepType.Focus:
                        foreach (var item in dataControl.DefinitionList)
                        {
                            AddDataItemVM(item, _focuseDataItems, _focuseDataControlVMCache);
                        }
                        break;
                    case StepType.Brightness:
                        foreach (var item in dataControl.GrayList)
                        {
                            AddDataItemVM(item, _birghtnessDataItems, _birghtnessDataControlVMCache);
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Posts to the main dispatcher a create-or-refresh of the row for item, keyed by its
        /// DisplayName in itemsCache. An existing row gets the new value and a new result, while
        /// showResult, dataType and displayFormat apply only when the row is created. Rows whose
        /// DataType is in _equalsTypeDic compare value strings with the template: "8" against "8"
        /// passes, "8" against "8.0" fails. Other rows use CheckRange.
        /// </summary>
        private void AddDataItemVM(MPADataControlItem item, ObservableCollection<MPADataControlItemViewModel> itemCollection, IDictionary<string, MPADataControlItemViewModel> itemsCache, bool showResult = true, MPAUpdateDataType dataType = MPAUpdateDataType.None, bool displayFormat = false)
        {
            // BeginInvoke returns at once, so the caller continues before the row exists or is
            // updated.
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Normal, new Action(()=> 
            {
                MPADataControlItemViewModel itemVM;
                if (itemsCache.ContainsKey(item.DisplayName))
                {
                    itemVM = itemsCache[item.DisplayName];
                    itemVM.Value = item.Value;
                    if (_equalsTypeDic.ContainsKey(itemVM.DataType))
                    {
                        // Equality rows have range checking switched off, even if the range dialog
                        // turned it on.
                        itemVM.ControlValid = false;
                        itemVM.Reslut = (itemVM.Value == _equalsTypeDic[itemVM.DataType].Value);
                    }
                    else
                    {
                        itemVM.CheckRange();
                    }
                    return;
                }
                var addedItemVM = CreateControlItemVM(item, showResult, dataType);
                addedItemVM.IsDisplayFormat = displayFormat;
                if (dataType == MPAUpdateDataType.AddChannel)
                {
                    addedItemVM.SetRange(0, 255);
                }
                itemCollection.Add(addedItemVM);
                itemsCache.Add(item.DisplayName, addedItemVM);
            }));
        }
        /// <summary>
        /// Drops the named row from cache and list and cleans its view model; an unknown name does
        /// nothing.
        /// </summary>
        private void RemoveDataItemVM(string name, ObservableCollection<MPADataControlItemViewModel> itemCollection, IDictionary<string, MPADataControlItemViewModel> itemsCache)
        {
            if (itemsCache.ContainsKey(name))
            {
                var itemVM = itemsCache[name];
                itemsCache.Remove(name);
                itemCollection.Remove(itemVM);
                itemVM.Clean();
            }
        }

        /// <summary>
        /// Wraps item in a new row view model, with showResult becoming SupportControlValid.
        /// dataType decides whether the first result comes from the template comparison or from
        /// CheckRange.
        /// </summary>
        private MPADataControlItemViewModel CreateControlItemVM(MPADataControlItem item, bool showResult = true, MPAUpdateDataType dataType = MPAUpdateDataType.None)
        {
            var itemVM = new MPADataControlItemViewModel(item)
            {
                SupportControlValid = showResult
            };
            itemVM.DataType = dataType;
            if (_equalsTypeDic.ContainsKey(dataType))
            {
                itemVM.ControlValid = false;
                itemVM.Reslut = (itemVM.Value == _equalsTypeDic[itemVM.DataType].Value);
            }
            else
            {
                itemVM.CheckRange();
            }
            return itemVM;
        }
    }

    /// <summary>
    /// Row in an MPA data table. It reads and writes its values directly on the wrapped
    /// MPADataControlItem, so edits here change the data model, and it raises the change
    /// notifications the table binds to.
    /// </summary>
    public class MPADataControlItemViewModel : ViewModel
    {
        private MPADataControlItem _controlItem;
        private bool _reslut;
        private string _icon = "None";
        private bool _supportControlValid = true;
        /// <summary>
        /// _min and _max bound Lower and Upper only after SetRange has set _manageLowerUpper.
        /// </summary>
        private double _min ;
        private double _max = double.MaxValue;
        private bool _manageLowerUpper;
        private bool _isDisplayFormat;
        /// <summary>
        /// Editable copy, filled each time the range dialog opens and null until then.
        /// </summary>
        private RangeViewModel _rangeViewModel;
        public MPADataControlItemViewModel(MPADataControlItem controlItem)
        {
            _controlItem = controlItem;
            OpenRangeCommand = new Command("OpenRange", OnOpenRangeCommandExecuter);
            OKCommand = new Command("OK", OnOKCommandExecuter);
        }
        public MPADataControlItem DataControlItem
        {
            get{ return _controlItem; }
        }

        public MPAUpdateDataType DataType { get; set; }

        public ICommand OpenRangeCommand { get; }
        public ICommand OKCommand { get; }

        public Guid ID
        {
            get
            {
                return _controlItem.ID;
            }
        }
        public string Icon
        {
            get { return _icon; }
            set
            {
                if (_icon != value)
                {
                    _icon = value;
                    RaisePropertyChanged(nameof(Icon));
                }
            }
        }

        public string DisplayName
        {
            get
            {
                return _controlItem.DisplayName;
            }
        }
        /// <summary>
        /// Lower and Upper joined by a hyphen, e.g. 10 and 20 give "10-20".
        /// </summary>
        public string DisplayRange
        {
            get
            {
                return $"{Lower}-{Upper}";
            }
        }
        /// <summary>
        /// Writes straight to the model item and always notifies, even for an unchanged value, so
        /// ValueDisplay refreshes with it.
        /// </summary>
        public string Value
        {
            get
            {
                return _controlItem.Value;
            }
            set
            {
                _controlItem.Value = value;
                RaisePropertyChanged(nameof(Value));
                RaisePropertyChanged(nameof(ValueDisplay));
            }
        }
        /// <summary>
        /// With IsDisplayFormat on, a parsable value is shown to two decimals, e.g. "3.14159" as
        /// "3.14". Text that does not parse is shown unchanged.
        /// </summary>
        public string ValueDisplay
        {
            get
            {
                if (IsDisplayFormat && double.TryParse(_controlItem.Value, out double value))
                {
                    return value.ToString("F2");
                }
                else
                {
                    return _controlItem.Value;
                }
            }
        }
        /// <summary>
        /// Another view of the same model Value. Its setter notifies only Message, so bindings to
        /// Value and ValueDisplay are not refreshed by it.
        /// </summary>
        public string Message
        {
            get
            {
                return _controlItem.Value;
            }
            set
            {
                if (_controlItem.Value != value)
                {
                    _controlItem.Value = value;
                    RaisePropertyChanged(nameof(Message));
                }
            }
        }

        /// <summary>
        /// Whether the range check applies; when it is off, CheckRange always passes the row.
        /// </summary>
        public bool ControlValid
        {
            get
            {
                return _controlItem.ControlValid;
            }
            set
            {
                if (_controlItem.ControlValid != value)
                {
                    _controlItem.ControlValid = value;
                    RaisePropertyChanged(nameof(ControlValid));
                }
            }
        }

        /// <summary>
        /// The equality test uses the unclamped value before GetRange clamps it; with SetRange(0,
        /// 255), setting 300 stores 255.
        /// </summary>
        public double Upper
        {
            get
            {
                return _controlItem.Upper;
            }
            set
            {
                if (_controlItem.Upper != value)
                {
                    value = GetRange(value);
                    _controlItem.Upper = value;
                    RaisePropertyChanged(nameof(Upper));
                    RaisePropertyChanged(nameof(DisplayRange));
                }
            }
        }
        public double Lower
        {
            get
            {
                return _controlItem.Lower;
            }
            set
            {
                if (_controlItem.Lower != value)
                {
                    value = GetRange(value);
                    _controlItem.Lower = value;
                    RaisePropertyChanged(nameof(Lower));
                    RaisePropertyChanged(nameof(DisplayRange));
                }
            }
        }
        public bool SupportControlValid
        {
            get
            {
                return _supportControlValid;
            }
            set
            {
                if (_supportControlValid != value)
                {
                    _supportControlValid = value;
                    RaisePropertyChanged(nameof(SupportControlValid));
                }
            }
        }

        /// <summary>
        /// With range checking on, the value passes only if it parses as a number within Lower and
        /// Upper inclusive: with 10–20, "15" and "20" pass while "21" and "abc" fail. With it off,
        /// the row always passes.
        /// </summary>
        public void CheckRange()
        {
            if(ControlValid)
            {
                if (double.TryParse(Value, out double tempValue))
                {
                    Reslut = tempValue >= Lower && tempValue <= Upper;
                }
                else
                {
                    Reslut = false;
                }
            }
            else
            {
                Reslut = true;
            }
        }
        /// <summary>
        /// Pass or fail state of the row, set by CheckRange or by the template equality test in
        /// MPADataControlViewModel.
        /// </summary>
        public bool Reslut
        {
            get
            {
                return _reslut;
            }
            set
            {
                if (_reslut != value)
                {
                    _reslut = value;
                    RaisePropertyChanged(nameof(Reslut));
                }
            }
        }

        public bool IsDisplayFormat
        {
            get { return _isDisplayFormat; }
            set
            {
                if(_isDisplayFormat!=value)
                {
                    _isDisplayFormat = value;
                    RaisePropertyChanged(nameof(IsDisplayFormat));
                    RaisePropertyChanged(nameof(ValueDisplay));
                }
            }
        }

        /// <summary>
        /// Turns on clamping of later Lower and Upper assignments to min..max; values already
        /// stored are not re-clamped.
        /// </summary>
        public void SetRange(double min,double max)
        {
            _manageLowerUpper = true;
            _min = min;
            _max = max;
        }

        public RangeViewModel RangeViewModel
        {
            get { return _rangeViewModel; }
        }

        /// <summary>
        /// Returns value unchanged unless clamping is on. Then values below _min become _min, and
        /// values above _max become _max.
        /// </summary>
        private double GetRange(double value)
        {
            if(_manageLowerUpper)
            {
                if(value<_min)
                {
                    return _min;
                }
                else if(value>_max)
                {
                    return _max;
                }
            }
            return value;
        }

        /// <summary>
        /// Opens the range dialog on a fresh RangeViewModel copy of this row's range and check
        /// flag, so edits stay off the model until OK. The dialog gets this row as its context.
        /// </summary>
        private void OnOpenRangeCommandExecuter(object obj)
        {
            _rangeViewModel = new RangeViewModel()
            {
                Upper = Upper,
                Lower = Lower,
                DisplayName = DisplayName,
                ControlValid = ControlValid
            };
            ServiceManager.Instance.GetService<IWindowPopupService>().ShowDialogWindow(WindowType.MPARange, this);
        }

        /// <summary>
        /// Copies the dialog's range back and closes the dialog; if Lower is above Upper it returns
        /// before closing, so the dialog stays open. The copy goes through the Upper and Lower
        /// setters, so SetRange clamping still applies, and Reslut keeps its value until the next
        /// CheckRange or refresh.
        /// </summary>
        private void OnOKCommandExecuter(object obj)
        {
            if(_rangeViewModel != null)
            {
                if(_rangeViewModel.Lower > _rangeViewModel.Upper)
                {
                    return;
                }
                Upper = _rangeViewModel.Upper;
                Lower = _rangeViewModel.Lower;
                ControlValid = _rangeViewModel.ControlValid ;
            }
            ServiceManager.Instance.GetService<IWindowPopupService>().CloseWindow(WindowType.MPARange);
        }
    }

    /// <summary>
    /// Editable range behind the dialog. Negative Upper or Lower inputs are raised to 0, e.g. -5 is
    /// stored as 0. It does not compare Lower with Upper itself; the OK command does.
    /// </summary>
    public class RangeViewModel:ViewModel
    {
        private double _Upper;
        private double _Lower;
        private string _displayName = string.Empty;
        private bool _controlValid;
        public RangeViewModel()
        {

        }
        public double Upper
        {
            get
            {
                return _Upper;
            }
            set
            {
                if (_Upper != value)
                {
                    if(value<0)
                    {
                        value = 0;
                    }
                    _Upper = value;
                    RaisePropertyChanged(nameof(Upper));
                }
            }
        }
        public double Lower
        {
            get
            {
                return _Lower;
            }
            set
            {
                if (_Lower != value)
                {
                    if (value < 0)
                    {
                        value = 0;
                    }
                    _Lower = value;
                    RaisePropertyChanged(nameof(Lower));
                }
            }
        }
        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                if (_displayName != value)
                {
                    _displayName = value;
                    RaisePropertyChanged(nameof(DisplayName));
                }
            }
        }
        public bool ControlValid
        {
            get
            {
                return _controlValid;
            }
            set
            {
                if (_controlValid != value)
                {
                    _controlValid = value;
                    RaisePropertyChanged(nameof(ControlValid));
                }
            }
        }
    }
}
