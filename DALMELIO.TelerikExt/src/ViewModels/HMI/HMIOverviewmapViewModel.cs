/*
 * Drives an overview-map HMI tool. It mirrors the setting's input items as InputItemViewModel
 * wrappers in SettingItems, and builds DisplayItems from an "All" entry plus every item in
 * reference mode. It then turns the selected item's referenced bitmap into ImageSource.
 * InitializeSettingItems wires the InputItemsChanged and per-item RefItemChanged events, and
 * OnClean unwires them. The add, remove and move commands edit the setting, and those edits reach
 * SettingItems through OnSettingItemsChanged. InputItemViewModel resolves a readable name for each
 * item by looking up its referenced id in the matching service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Recipe;
using DALMELIO.Models.Base.Specific.Variable;
using DALMELIO.Presentation.Controls;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.HMI;
using DALMELIO.Services.Zalnovio;
using DALMELIO.TelerikExt.Models.HMI;
using DALMELIO.TelerikExt.UserControls.HMI;
using DALMELIO.Windows.Infrastructure.WPFContainers;

namespace DALMELIO.TelerikExt.ViewModels.HMI
{
    public class HMIOverviewmapViewModel : HMIToolThumbnailViewModel
    {
        /// <summary>
        /// Obtained from HMITool.InputSetting in InitializeSettingItems; the selection setter, the
        /// commands and the event handlers all dereference it.
        /// </summary>
        private HMIOverviewmapSetting _setting;
        private ObservableCollection<InputItemViewModel> _displayItems = new ObservableCollection<InputItemViewModel>();
        private InputItemViewModel _selectedDisplayItem;
        private ObservableCollection<InputItemViewModel> _settingItems = new ObservableCollection<InputItemViewModel>();
        private InputItemViewModel _selectedSettingItem;

        private IImageSource _imageSource;
        /// <summary>
        /// Reusable buffer that the image service refills; RefreshImage exposes it through
        /// ImageSource, so after the first refresh both fields point at the same object.
        /// </summary>
        private IImageSource _tempImageSource;
        private IImageService _imageService;

        /// <summary>
        /// Raised on every ImageSource assignment with the old and new values, even when both are
        /// the same object.
        /// </summary>
        public ValueChangedEventHandler<IImageSource> ImageSourceChanged;

        public HMIOverviewmapViewModel(IHMITool tool) : base(tool)
        {
            AddCommand = new Command("Add", OnAdd);
            RemoveCommand = new Command("Remove", OnRemove);
            MoveUpCommand = new Command("MoveUp", OnMoveUp);
            MoveDownCommand = new Command("MoveDown", OnMoveDown);
            MaximizeCommand = new Command("Maximize", OnMaximize);
        }

        public ObservableCollection<InputItemViewModel> DisplayItems
        {
            get => _displayItems;
            set
            {
                if (_displayItems != value)
                {
                    _displayItems = value;
                    RaisePropertyChanged("DisplayItems");
                }
            }
        }

        public InputItemViewModel SelectedDisplayItem
        {
            get => _selectedDisplayItem;
            set
            {
                if (_selectedDisplayItem != value)
                {
                    _selectedDisplayItem = value;
                    RaisePropertyChanged("SelectedDisplayItem");
                    if (value != null)
                    {
                        // Persists the choice in the setting so it can be restored by
                        // UpdateDisplayItems; the "All" entry has Id "", so selecting it stores
                        // the same value as clearing the selection.
                        _setting.DisplayItemId = value.Id;
                    }
                    else
                    {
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
                    RaisePropertyChanged("SettingItems");
                }
            }
        }

        public InputItemViewModel SelectedSettingItem
        {
            get => _selectedSettingItem;
            set
            {
                if (_selectedSettingItem != value)
                {
                    _selectedSettingItem = value;
                    RaisePropertyChanged("SelectedSettingItem");
                }
            }
        }

        public IImageSource ImageSource
        {
            get => _imageSource;
            // There is no equality check because RefreshImage assigns the same _tempImageSource
            // object after refilling it, and each assignment still has to notify.
            set
            {
                var oldValue = _imageSource;
                _imageSource = value;
                RaisePropertyChanged("ImageSource");
                ImageSourceChanged?.Invoke(this, new ValueChangedEventArgs<IImageSource>(oldValue, value));
            }
        }

        public ICommand AddCommand { get; set; }

        public ICommand RemoveCommand { get; set; }

        public ICommand MoveUpCommand { get; set; }

        public ICommand MoveDownCommand { get; set; }

        public ICommand MaximizeCommand { get; set; }

        #region 重写父类方法以初始化此类中的独特属性和操作
        /// <summary>
        /// Order matters: the containers, image service and setting must exist before the items are
        /// wrapped and subscribed. DisplayItems is then rebuilt with the persisted selection, and
        /// the first image is loaded synchronously on the main dispatcher.
        /// </summary>
        protected override void InitializeSettingItems()
        {
            base.InitializeSettingItems();
            _tempImageSource = new ImageSourceContainer(null);
            _imageSource = new ImageSourceContainer(null);
            _imageService = ServiceManager.Instance.GetService<IImageService>();
            _setting = HMITool.InputSetting as HMIOverviewmapSetting;
            _setting.InputItemsChanged += OnSettingItemsChanged;
            foreach (var inputItem in _setting.InputItems)
            {
                var itemVM = new InputItemViewModel(inputItem, _setting)
                {
                    SourceVM = new HMIRefItemControlViewModel(_setting, inputItem.Source)
                };
                // Each source view model reports reference changes back here; OnClean and
                // OnSettingItemsChanged remove this subscription again.
                itemVM.SourceVM.RefItemChanged += InputItemSourceVM_OnRefItemChanged;
                _settingItems.Add(itemVM);
            }
            UpdateDisplayItems(_setting.DisplayItemId);
            ServiceManager.MainDispatcher.Invoke(() =>
            {
                UpdateImageSource();
            });
        }
        /// <summary>
        /// Example: setting items A (reference mode), B (not) and C (reference mode) give [All, A,
        /// C]. A selectedId equal to C's Id reselects C, and an unknown or null id falls back to
        /// All, the first entry.
        /// </summary>
        private void UpdateDisplayItems(string selectedId)
        {
            var refSourceItems = _settingItems.Where(i => i.SourceVM != null && i.SourceVM.IsReferenceMode);
            var items = new ObservableCollection<InputItemViewModel>
            {
                new InputItemViewModel(null, _setting) { IsAll = true }
            };
            items.AddRange(refSourceItems);
            DisplayItems = items;
            SelectedDisplayItem = DisplayItems.FirstOrDefault(i => i.Id == selectedId) ?? DisplayItems.FirstOrDefault();
        }
        /// <summary>
        /// A SourceId change reloads the image only when nothing, All or this very item is
        /// selected. A rename just refreshes the item's Name, and a Type change rebuilds
        /// DisplayItems because the item may have entered or left reference mode.
        /// </summary>
        private void InputItemSourceVM_OnRefItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            if (sender is HMIRefItemControlViewModel vm)
            {
                // Looked up before dispatching; it is null when the sender belongs to an item
                // already removed from SettingItems, and then nothing happens.
                var item = _settingItems.FirstOrDefault(i => i.SourceVM == vm);
                ServiceManager.MainDispatcher.Invoke(() =>
                {
                    if (item != null)
                    {
                        if (mode == RefChangeMode.SourceId)
                        {
                            if (_selectedDisplayItem == null || _selectedDisplayItem.IsAll || _selectedDisplayItem.SourceVM == vm)
                            {
                                ServiceManager.MainDispatcher.Invoke(()=>
                                {
                                    var bitmap = _setting.GetReferencedData(vm.RefItem) as IBitmap;
                                    RefreshImage(bitmap);
                                });
                            }
                        }
                        else if (mode == RefChangeMode.Renamed)
                        {
                            item.UpdateName();
                        }
                        else if (mode == RefChangeMode.Type)//基于RefItem无法追踪到的外部变化进行列表刷新
                        {
                            UpdateDisplayItems(SelectedDisplayItem?.Id);
                        }
                    }
                });
            }
        }
        /// <summary>
        /// Falls back to the first non-"All" display item, and an explicitly selected real item
        /// overrides it. Example: with [All, A, C] and All selected, A's bitmap is shown; with C
        /// selected, C's bitmap is shown. If there is no real item, the image is cleared.
        /// </summary>
        public void UpdateImageSource()
        {
            var defaultSelectedItem = DisplayItems.FirstOrDefault(i => !i.IsAll);
            var selectedInputItem = defaultSelectedItem;
            if (_selectedDisplayItem != null && !_selectedDisplayItem.IsAll && _selectedDisplayItem.InputItem != null)
            {
                selectedInputItem = _selectedDisplayItem;
            }
            //只有真正有有效数据的item才会被显示,否则ImageSource赋值为null
            if (selectedInputItem != null && selectedInputItem.InputItem != null) 
            {
                var bitmap = _setting.GetReferencedData<IBitmap>(selectedInputItem.InputItem.Source);
                RefreshImage(bitmap);
            }
            else
            {
                ImageSource = null;
            }
        }
        /// <summary>
        /// Copies the bitmap's Control into the reusable buffer through the image service; a
        /// missing bitmap or Control clears the image instead.
        /// </summary>
        private void RefreshImage(IBitmap bitmap) //刷新显示的图片
        {
            if (bitmap != null && bitmap.Control != null)
            {
                _imageService.FillWriteableBitmap(_tempImageSource, bitmap.Control as IDisposable);
                ImageSource = _tempImageSource;
            }
            else
            {
                ImageSource = null;
            }
        }

        protected override void OnClean()
        {
            base.OnClean();
            _setting.InputItemsChanged -= OnSettingItemsChanged;
            foreach (var item in _settingItems)
            {
                item.SourceVM.RefItemChanged -= InputItemSourceVM_OnRefItemChanged;
            }
            // Freezes the temporary image under a lock on its Control object once the view model
            // is cleaned up.
            if (_tempImageSource != null && _tempImageSource.Control != null)
            {
                lock (_tempImageSource.Control)
                {
                    _tempImageSource.Freeze();
                }
            }
        }
        #endregion

        #region 设置项操作
        /// <summary>
        /// Added input items get a new wrapper with a subscribed source view model, appended to
        /// SettingItems. Removed ones are unsubscribed and dropped, and DisplayItems is rebuilt,
        /// keeping the current selection by Id when it still exists.
        /// </summary>
        private void OnSettingItemsChanged(object sender, CollectionChangedArgs<InputItem> e)
        {
            if (e.AddedItems != null)
            {
                foreach (var item in e.AddedItems)
                {
                    var itemSourceVM = new HMIRefItemControlViewModel(_setting, item.Source);
                    itemSourceVM.RefItemChanged += InputItemSourceVM_OnRefItemChanged;
                    SettingItems.Add(new InputItemViewModel(item, _setting) { SourceVM = itemSourceVM });
                }
            }
            if (e.RemovedItems != null)
            {
                foreach (var item in e.RemovedItems)
                {
                    var itemVM = _settingItems.FirstOrDefault(i => i.InputItem == item);
                    if (itemVM != null)
                    {
                        itemVM.SourceVM.RefItemChanged -= InputItemSourceVM_OnRefItemChanged;
                        _settingItems.Remove(itemVM);
                        UpdateDisplayItems(SelectedDisplayItem?.Id);
                    }
                }
            }
        }
        /// <summary>
        /// Only edits the setting; the new item appears in SettingItems through InputItemsChanged
        /// and OnSettingItemsChanged.
        /// </summary>
        private void OnAdd(object obj)
        {
            _setting.Add();
        }
        /// <summary>
        /// Takes the item to remove from the command parameter, not from SelectedSettingItem.
        /// </summary>
        private void OnRemove(object obj)
        {
            if (obj is InputItemViewModel itemVM)
            {
                _setting.Remove(itemVM.InputItem);
            }
        }
        /// <summary>
        /// Swaps the selected item with the one above it in both SettingItems and the setting's
        /// InputItems, at the same indices, so the two lists stay in the same order. Example:
        /// selected index 2 swaps positions 1 and 2, while index 0 does nothing.
        /// </summary>
        private void OnMoveUp(object obj)
        {
            if (SelectedSettingItem != null)
            {
                var index = SettingItems.IndexOf(SelectedSettingItem);
                if (index > 0)
                {
                    var sourceItem = SettingItems[index - 1];
                    SettingItems[index - 1] = SelectedSettingItem;
                    SettingItems[index] = sourceItem;
                    SelectedSettingItem = SettingItems[index - 1];
                    // The neighbour's input item is captured before the first Update overwrites
                    // its slot.
                    var sourceInputItem = _setting.InputItems[index - 1];
                    _setting.Update(index - 1, SelectedSettingItem.InputItem);
                    _setting.Update(index, sourceInputItem);
                }
            }
        }
        private void OnMoveDown(object obj)
        {
            // IndexOf returns -1 when nothing is selected, which the guard rejects; the last item
            // cannot move down. Example: with 3 items, index 1 swaps positions 1 and 2.
            var index = SettingItems.IndexOf(SelectedSettingItem);
            if (index >= 0 && index < SettingItems.Count - 1)
            {
                var sourceItem = SettingItems[index + 1];
                SettingItems[index + 1] = SelectedSettingItem;
                SettingItems[index] = sourceItem;
                SelectedSettingItem = SettingItems[index + 1];
                var sourceInputItem = _setting.InputItems[index + 1];
                _setting.Update(index + 1, SelectedSettingItem.InputItem);
                _setting.Update(index, sourceInputItem);
            }
        }
        #endregion

        private void OnMaximize(object obj)
        {
            // Passes this view model to the dialog, so the maximized view shares the same items,
            // selection and image.
            ServiceManager.Instance.GetService<IWindowPopupService>().ShowDialogWindow(WindowType.HMIOverviewmapView, this);
        }
    }

    /// <summary>
    /// Wraps one InputItem for the lists; the synthetic "All" entry has a null InputItem and IsAll
    /// set.
    /// </summary>
    public class InputItemViewModel : DALMELIO.Infrastructure.ViewModels.ViewModel
    {
        private HMIOverviewmapSetting _setting;

        public InputItemViewModel(InputItem inputItem, HMIOverviewmapSetting setting)
        {
            _setting = setting;
            InputItem = inputItem;
            // The "All" entry gets an empty Id, which UpdateDisplayItems and SelectedDisplayItem
            // match against.
            Id = inputItem == null ? "" : inputItem.Id;
        }
        public HMIRefItemControlViewModel SourceVM { get; set; }
        public InputItem InputItem { get; }
        public string Id { get; }

        /// <summary>
        /// 是否代表所有显示项,如果True,则InputItem为空
        /// </summary>
        public bool IsAll { get; set; }
        
        /// <summary>
        /// Computed on each read: "All" for the synthetic entry, and empty when the item has no
        /// source or is not in reference mode. Otherwise the referenced id is resolved through the
        /// setting and named by GetDisplayItemName.
        /// </summary>
        public string Name
        {
            get
            {
                if (IsAll)
                {
                    return "All";
                }
                else if (InputItem != null && InputItem.Source == null)
                {
                    return string.Empty;
                }
                else if (!InputItem.Source.IsReferenceMode)
                {
                    return string.Empty;
                }
                else
                {
                    var source = _setting.GetReference(InputItem.Source);
                    return GetDisplayItemName(source);
                }
            }
        }

        /// <summary>
        /// Name has no backing field, so bindings re-read it only when this raises the change.
        /// </summary>
        public void UpdateName()
        {
            RaisePropertyChanged("Name");
        }

        /// <summary>
        /// Chooses the lookup by id type. An Atom id's parent is a step, searched in its output
        /// items and then its common result items, giving "StepDisplayName.ItemName". Variables use
        /// the first group containing the id, a Recipe id's parent names the recipe template, and
        /// system variables are looked up directly. Any other type, or a failed lookup, yields an
        /// empty string.
        /// </summary>
        private string GetDisplayItemName(string sourceId)
        {
            var flowPageService = ServiceManager.Instance.GetService<IFlowPageService>();
            var name = string.Empty;
            var type = IDHelper.GetIdType(sourceId);
            switch (type)
            {
                case IdType.Atom:
                    if (IDHelper.ExtractParentId(sourceId, out string stepId))
                    {
                        var step = flowPageService.FlowPageSet.GetAtom(stepId);
                        if (step != null)
                        {
                            IDataItem item = step.OutputItems.GetItemById(sourceId);
                            if (item == null)
                            {
                                item = step.CommonResultItems.GetItemById(sourceId);
                            }
                            if (item != null)
                            {
                                name = $"{step.DisplayName}.{item.Name}";
                            }
                        }
                    }
                    break;
                case IdType.Variable:
                    var service = ServiceManager.Instance.GetService<IVariableService>();
                    var variableGroup = service.Groups.FirstOrDefault(x => x.ContainsById(sourceId));
                    var variableItem = variableGroup?.GetItemById(sourceId);
                    if (variableItem != null)
                    {
                        name = variableItem.Name;
                    }
                    break;
                case IdType.Recipe:
                    if (IDHelper.ExtractParentId(sourceId, out string recipeId))
                    {
                        var recipeSerice = ServiceManager.Instance.GetService<IRecipeService>();
                        var recipe = recipeSerice.Templates.FirstOrDefault(x => x.Id == recipeId);
                        if (recipe != null)
                        {
                            name = recipe.Name;
                        }
                    }
                    break;
                case IdType.SystemVariable:
                    var systemVariableService = ServiceManager.Instance.GetService<ISystemVariableService>();
                    var systemVariableItem = systemVariableService.GetItemById(sourceId);
                    if (systemVariableItem != null)
                    {
                        name = systemVariableItem.Name;
                    }
                    break;
            }
            return name;
        }

    }
}
