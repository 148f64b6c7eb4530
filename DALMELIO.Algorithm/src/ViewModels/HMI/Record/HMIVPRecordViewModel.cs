/*
 * Lets an HMI record tool keep an ordered list of input items and preview the data that one of
 * them references as an image record. InitializeSettingItems reads the tool's
 * HMIVPRecordInputSetting and wraps each InputItem in an InputItemViewModel that has its own
 * reference control. It subscribes to the setting's collection event and to each row's reference
 * event, and OnClean removes both subscriptions. DisplayItems is rebuilt from the rows in
 * reference mode and starts with a synthetic "All" entry; the chosen entry's Id is written back to
 * the setting. The SetRef handler and UpdateRecord fetch the referenced data and wrap it in a new
 * VPRecordViewModel on the main dispatcher. The add and remove commands edit the setting, while
 * the move commands swap rows both locally and in the setting.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DALMELIO.Algorithm.Models.HMI.Record;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Variable;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.HMI;
using DALMELIO.Presentation.ViewModels.Record;

namespace DALMELIO.Algorithm.ViewModels.HMI.Record
{
    public class HMIVPRecordViewModel : HMIToolThumbnailViewModel
    {
        /// <summary>
        /// Choices for which input is previewed; UpdateDisplayItems replaces the whole collection
        /// instead of editing it in place.
        /// </summary>
        private ObservableCollection<InputItemViewModel> _displayItems
            = new ObservableCollection<InputItemViewModel>();
        /// <summary>
        /// Holds one row per InputItem, in the same order as _setting.InputItems. The move commands
        /// rely on the two lists sharing indices.
        /// </summary>
        private ObservableCollection<InputItemViewModel> _settingItems
            = new ObservableCollection<InputItemViewModel>();
        /// <summary>
        /// Assigned in InitializeSettingItems; the SelectedDisplayItem setter writes to it, so
        /// selection must not change before initialisation.
        /// </summary>
        private HMIVPRecordInputSetting _setting;
        private InputItemViewModel _selectedDisplayItem;
        private InputItemViewModel _selectedSettingItem;
        private VPRecordViewModel _recordVM;
        private IImageService _imageService;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="tool"></param>
        public HMIVPRecordViewModel(IHMITool tool) : base(tool)
        {
            AddCommand = new Command("Add", OnAdd);
            RemoveCommand = new Command("Remove", OnRemove);
            MoveUpCommand = new Command("MoveUp", OnMoveUp);
            MoveDownCommand = new Command("MoveDown", OnMoveDown);
            MaximizeCommand = new Command("Maximize", OnMaximize);
            ShowOriginCommand = new ButtonCommand("ShowOrigin", OnShowOriginCommandExecuted);
            ShowFitCommand = new ButtonCommand("ShowFit", OnShowFitCommandExecuted);
        }

        /// <summary>
        /// 当前用于显示的元素
        /// </summary>
        public ObservableCollection<InputItemViewModel> DisplayItems
        {
            get => _displayItems;
            set
            {
                if (_displayItems != value)
                {
                    _displayItems = value;
                    this.RaisePropertyChanged(nameof(DisplayItems));
                }
            }
        }
        /// <summary>
        /// Selection is persisted: each change writes the row's Id into the setting so the choice
        /// can be restored by UpdateDisplayItems.
        /// </summary>
        public InputItemViewModel SelectedDisplayItem
        {
            get => _selectedDisplayItem;
            set
            {
                if (_selectedDisplayItem != value)
                {
                    _selectedDisplayItem = value;
                    this.RaisePropertyChanged(nameof(SelectedDisplayItem));

                    if (value != null)
                    {
                        _setting.DisplayItemId = value.Id;
                    }
                    else
                    {
                        // A null selection stores an empty Id, which is also the Id of the "All"
                        // entry, so both restore to "All".
                        _setting.DisplayItemId = string.Empty;
                    }
                }
            }
        }

        public ObservableCollection<InputItemViewModel> SettingItems
        {
            get => _settingItems;
            set
            {
                if (_settingItems != value)
                {
                    _settingItems = value;
                    this.RaisePropertyChanged(nameof(SettingItems));
                }
            }
        }
        /// <summary>
        /// Kept only locally; the move commands use it to find which row to shift.
        /// </summary>
        public InputItemViewModel SelectedSettingItem
        {
            get => _selectedSettingItem;
            set
            {
                if (_selectedSettingItem != value)
                {
                    _selectedSettingItem = value;
                    this.RaisePropertyChanged(nameof(SelectedSettingItem));

                }
            }
        }

        /// <summary>
        /// 图像记录
        /// </summary>
        public VPRecordViewModel RecordVM
        {
            get => _recordVM;
            set
            {
                if (_recordVM != value)
                {
                    _recordVM = value;
                    this.RaisePropertyChanged(nameof(RecordVM));
                }
            }
        }

        public ICommand AddCommand { get; set; }
        public ICommand RemoveCommand { get; set; }
        public ICommand MoveUpCommand { get; set; }
        public ICommand MoveDownCommand { get; set; }
        public ICommand MaximizeCommand { get; set; }
        /// <summary>
        /// Zoom buttons that act on the current RecordVM, or do nothing when there is none.
        /// </summary>
        public ButtonCommand ShowOriginCommand { get; }
        public ButtonCommand ShowFitCommand { get; }

        /// <summary>
        /// 获取需要绑定的设置元素
        /// </summary>
        protected override void InitializeSettingItems()
        {
            base.InitializeSettingItems();

            _imageService = ServiceManager.Instance.GetService<IImageService>();
            // The rest of the class assumes the tool's input setting is this type; an "as" cast
            // yields null for any other type.
            _setting = HMITool.InputSetting as HMIVPRecordInputSetting;
            // Keeps _settingItems in step with later additions and removals made through the
            // setting.
            _setting.InputItemsChanged += OnSettingItemsChanged;

            foreach (var item in _setting.InputItems)
            {
                var vm = new InputItemViewModel(item, _setting)
                {
                    SourceVM = new HMIRefItemControlViewModel(_setting, item.Source)
                };
                // The handler finds the affected row by comparing SourceVM references, so each row
                // keeps its own reference control.
                vm.SourceVM.RefItemChanged += InputItemSourceVM_OnRefItemChanged;
                _settingItems.Add(vm);
            }

            // Runs after _settingItems is filled so that the stored DisplayItemId can be matched
            // against the rows that now exist.
            UpdateDisplayItems(_setting.DisplayItemId);

            // Invoke runs UpdateRecord synchronously on the main dispatcher, so RecordVM is
            // assigned there before initialisation returns.
            ServiceManager.MainDispatcher.Invoke(() =>
            {
                UpdateRecord();
            });
        }

        /// <summary>
        /// 更新显示可选择的Item
        /// </summary>
        /// <param name="selectedId">Id</param>
        private void UpdateDisplayItems(string selectedId)
        {
            // Only rows whose source is in reference mode can be previewed. AddRange below
            // enumerates this query immediately.
            var items = _settingItems.Where(i => i.SourceVM != null && i.SourceVM.IsReferenceMode);
            var observ = new ObservableCollection<InputItemViewModel>();
            // The synthetic "All" entry has no InputItem and an empty Id, and it always sits at
            // index 0.
            observ.Add(new InputItemViewModel(null, _setting) { IsAll = true });
            observ.AddRange(items);

            DisplayItems = observ;
            // Keeps the previous selection by Id, otherwise falls back to "All". For example, if
            // the selected row's source is unbound, its Id is no longer found, so "All" is
            // selected and an empty Id is stored.
            SelectedDisplayItem = DisplayItems.FirstOrDefault(i => i.Id == selectedId) ?? DisplayItems.FirstOrDefault();
        }

        /// <summary>
        /// Reacts to a change on one row's reference control. The row is looked up before the
        /// dispatch, and the whole reaction runs on the main dispatcher.
        /// </summary>
        private void InputItemSourceVM_OnRefItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            var vm = sender as HMIRefItemControlViewModel;
            if (vm != null)
            {
                InputItemViewModel item = _settingItems.FirstOrDefault(i => i.SourceVM == vm);
                ServiceManager.MainDispatcher.Invoke(() =>
                {
                    if (item == null)
                    {
                        return;
                    }

                    if (mode == RefChangeMode.SetRef)
                    {
                        // A newly referenced row may now qualify for DisplayItems, so the list is
                        // rebuilt while keeping the current selection.
                        UpdateDisplayItems(SelectedDisplayItem?.Id);

                        // The preview is refreshed only when nothing, "All" or this very row is
                        // selected. With "All" selected, it shows the row that was just
                        // referenced, not the first row that UpdateRecord would pick.
                        if (_selectedDisplayItem == null || _selectedDisplayItem.IsAll || _selectedDisplayItem.SourceVM == vm)
                        {
                            RecordVM?.Clean();

                            // A bare image is wrapped in a fresh VPRecord, a record is shown as it
                            // is, and any other data clears the preview.
                            object data = _setting.GetReferencedData(vm.RefItem);
                            if (data is IVPImage image)
                            {
                                var imageRecord = new VPRecord();
                                imageRecord.SetImage(image);
                                RecordVM = new VPRecordViewModel(null, imageRecord);
                            }

                            else if (data is VPRecord record)
                            {
                                RecordVM = new VPRecordViewModel(null, record);
                            }

                            else
                            {
                                RecordVM = null;
                            }
                        }
                    }
                    else if (mode == RefChangeMode.AssignValue || mode == RefChangeMode.UpdateAssignValue)
                    {
                        // Assigning a value can change the resolved source, so the row's computed
                        // Name is re-announced.
                        item.UpdateName();
                    }
                    else if (mode == RefChangeMode.UnbindReference)
                    {
                        // Unbinding drops the row from DisplayItems; if it was selected, the
                        // selection falls back to "All".
                        UpdateDisplayItems(SelectedDisplayItem?.Id);
                    }
                });
            }
        }

        /// <summary>
        /// Chooses which row to preview. By default it is the first non-"All" display row, and an
        /// explicit non-"All" selection overrides it. For example, with [All, A, B]: selecting
        /// "All" shows A, selecting B shows B, and [All] alone clears RecordVM.
        /// </summary>
        public void UpdateRecord()
        {
            var item = DisplayItems.FirstOrDefault(i => !i.IsAll);
            if (_selectedDisplayItem != null && _selectedDisplayItem.IsAll == false && _selectedDisplayItem.InputItem != null)
            {
                item = _selectedDisplayItem;
            }

            // The old record view model is cleaned before it is replaced or cleared.
            RecordVM?.Clean();

            if (item != null && item.InputItem != null)
            {
                object data = _setting.GetReferencedData(item.InputItem.Source);
                if (data is IVPImage image)
                {
                    var imageRecord = new VPRecord();
                    imageRecord.SetImage(image);
                    RecordVM = new VPRecordViewModel(null, imageRecord);
                }

                else if (data is VPRecord record)
                {
                    RecordVM = new VPRecordViewModel(null, record);
                }

                else
                {
                    RecordVM = null;
                }
            }
            else
            {
                RecordVM = null;
            }
        }

        /// <summary>
        /// Detaches the handlers attached in InitializeSettingItems and OnSettingItemsChanged so
        /// the setting no longer calls back into this view model.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            _setting.InputItemsChanged -= OnSettingItemsChanged;
            foreach (var vm in _settingItems)
            {
                vm.SourceVM.RefItemChanged -= InputItemSourceVM_OnRefItemChanged;
            }
        }

        /// <summary>
        /// Mirrors the setting's list changes into SettingItems. Added items become new rows at the
        /// end, each with its own subscribed reference control. Removed items are matched by
        /// InputItem reference, unsubscribed and removed, and DisplayItems is rebuilt after each
        /// removal.
        /// </summary>
        private void OnSettingItemsChanged(object sender, DALMELIO.Core.Collections.CollectionChangedArgs<InputItem> e)
        {
            if (e.AddedItems != null)
            {
                foreach (var item in e.AddedItems)
                {
                    var hMIRefItemControlViewModel = new HMIRefItemControlViewModel(_setting, item.Source);
                    hMIRefItemControlViewModel.RefItemChanged += InputItemSourceVM_OnRefItemChanged;
                    SettingItems.Add(new InputItemViewModel(item, _setting)
                    {
                        SourceVM = hMIRefItemControlViewModel
                    });
                }
            }

            if (e.RemovedItems != null)
            {
                foreach (var item in e.RemovedItems)
                {
                    InputItemViewModel vm = _settingItems.FirstOrDefault(i => i.InputItem == item);
                    if (vm != null)
                    {
                        vm.SourceVM.RefItemChanged -= InputItemSourceVM_OnRefItemChanged;
                        _settingItems.Remove(vm);
                        UpdateDisplayItems(SelectedDisplayItem?.Id);
                    }
                }
            }
        }

        /// <summary>
        /// Only asks the setting to add an item; the new row appears through OnSettingItemsChanged.
        /// </summary>
        private void OnAdd(object obj)
        {
            _setting.Add();
        }

        private void OnRemove(object obj)
        {
            // The command parameter is the row to remove. The setting removes the item, and its
            // change event then removes the row.
            if (obj is InputItemViewModel vm)
            {
                _setting.Remove(vm.InputItem);
            }
        }

        /// <summary>
        /// Swaps the selected row with the one above, first in SettingItems and then in the setting
        /// at the same indices. For example, at index 2 both lists exchange slots 1 and 2, and the
        /// moved row stays selected.
        /// </summary>
        private void OnMoveUp(object obj)
        {
            if (SelectedSettingItem != null)
            {
                int index = SettingItems.IndexOf(SelectedSettingItem);
                if (index > 0)
                {
                    var tmp = SettingItems[index - 1];
                    SettingItems[index - 1] = SelectedSettingItem;
                    SettingItems[index] = tmp;
                    SelectedSettingItem = SettingItems[index - 1];

                    // The item at index - 1 is read before the first Update overwrites that slot,
                    // so it can be written into index.
                    var tmp2 = _setting.InputItems[index - 1];
                    _setting.Update(index - 1, SelectedSettingItem.InputItem);
                    _setting.Update(index, tmp2);
                }
            }
        }

        private void OnMoveDown(object obj)
        {
            // IndexOf returns -1 for a null selection, so the range check below also covers having
            // no selection.
            int index = SettingItems.IndexOf(SelectedSettingItem);
            if (index >= 0 && index < SettingItems.Count - 1)
            {
                var tmp = SettingItems[index + 1];
                SettingItems[index + 1] = SelectedSettingItem;
                SettingItems[index] = tmp;
                SelectedSettingItem = SettingItems[index + 1];

                // The item at index + 1 is read before the first Update overwrites that slot, so
                // it can be written into index.
                var tmp2 = _setting.InputItems[index + 1];
                _setting.Update(index + 1, SelectedSettingItem.InputItem);
                _setting.Update(index, tmp2);
            }
        }

        public void OnMaximize(object obj)
        {
            // Opens the record window as a dialog, with this view model passed to the window.
            ServiceManager.Instance.GetService<IWindowPopupService>().ShowDialogWindow(WindowType.VP_Record, this);
        }

        private void OnShowFitCommandExecuted(object obj)
        {
            if (_recordVM != null)
                _recordVM.ZoomMode = ZoomMode.Fit;
        }

        private void OnShowOriginCommandExecuted(object obj)
        {
            if (_recordVM != null)
                _recordVM.ZoomMode = ZoomMode.Original;
        }
    }

    /// <summary>
    /// Wraps one InputItem, or none for the synthetic "All" entry, and resolves the display name of
    /// its referenced source through the platform services.
    /// </summary>
    public class InputItemViewModel : ViewModel
    {
        private HMIVPRecordInputSetting _setting;

        public InputItemViewModel(InputItem inputItem, HMIVPRecordInputSetting setting)
        {
            _setting = setting;
            InputItem = inputItem;
            // A row without an InputItem gets an empty Id, which is the Id that UpdateDisplayItems
            // matches for "All".
            this.Id = inputItem == null ? "" : inputItem.Id;
        }

        /// <summary>
        /// Set by whoever creates the row, after construction; the "All" entry is left without one.
        /// </summary>
        public HMIRefItemControlViewModel SourceVM { get; set; }
        public InputItem InputItem { get; }
        public string Id { get; }

        /// <summary>
        /// 是否是所有
        /// </summary>
        public bool IsAll { get; set; }

        /// <summary>
        /// 获取元素的显示名
        /// </summary>
        public string Name
        {
            get
            {
                if (IsAll)
                {
                    return "All";
                }
                else
                {
                    if (InputItem != null && InputItem.Source == null)
                    {
                        return string.Empty;
                    }

                    if (!InputItem.Source.IsReferenceMode)
                    {
                        return string.Empty;
                    }

                    return GetDisplayItemName(_setting.GetReference(InputItem.Source));
                }
            }
        }

        /// <summary>
        /// 更新名称
        /// </summary>
        public void UpdateName()
        {
            // Name is computed on each read, so bindings only refresh when this notification is
            // raised.
            this.RaisePropertyChanged(nameof(Name));
        }

        /// <summary>
        /// Classifies the reference ID with IDHelper and looks it up in the matching service. An
        /// unknown type, or a lookup that finds nothing, returns an empty string.
        /// </summary>
        private string GetDisplayItemName(string sourceId)
        {
            var flowService = ServiceManager.Instance.GetService<IFlowPageService>();

            string itemName = string.Empty;
            var type = IDHelper.GetIdType(sourceId);
            switch (type)
            {
                case IdType.Atom:
                    if (IDHelper.ExtractParentId(sourceId, out string parentId))
                    {
                        // For an atom output, the parent ID selects the atom. The item is then
                        // searched among its outputs and, failing that, among its common results.
                        var atom = flowService.FlowPageSet.GetAtom(parentId);
                        if (atom != null)
                        {
                            IDataItem item = atom.OutputItems.GetItemById(sourceId);
                            if (item == null)
                            {
                                item = atom.CommonResultItems.GetItemById(sourceId);
                            }
                            if (item != null)
                            {
                                // For example, an atom shown as "Blob1" with an item named "Area"
                                // gives "Blob1.Area".
                                itemName = atom.DisplayName + "." + item.Name;
                            }
                        }
                    }
                    break;
                case IdType.Variable:
                    // The first variable group that contains the ID supplies the item.
                    var result = ServiceManager.Instance.GetService<IVariableService>().Groups
                        .FirstOrDefault(x => x.ContainsById(sourceId));
                    IVariableItem variableItem = result?.GetItemById(sourceId);
                    if (variableItem != null)
                    {
                        itemName = variableItem.Name;
                    }
                    break;
                case IdType.Recipe:
                    if (IDHelper.ExtractParentId(sourceId, out string recipeId))
                    {
                        // For a recipe reference, only the template's name is shown. It is found
                        // through the parent ID, not through the item itself.
                        var template = ServiceManager.Instance.GetService<IRecipeService>().Templates
                            .FirstOrDefault(x => x.Id == recipeId);
                        if (template != null)
                        {
                            itemName = template.Name;
                        }
                    }
                    break;
                case IdType.SystemVariable:
                    var systemVariableItem = ServiceManager.Instance.GetService<ISystemVariableService>().GetItemById(sourceId);
                    if (systemVariableItem != null)
                    {
                        itemName = systemVariableItem.Name;
                    }
                    break;
            }
            return itemName;
        }
    }
}
