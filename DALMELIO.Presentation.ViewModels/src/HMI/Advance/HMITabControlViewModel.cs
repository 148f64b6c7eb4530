/*
 * Drives an HMI tab control whose tabs are HMI windows kept in the tool's
 * HMITabControlInputSetting. InitializeSettingItems builds one HMIWindowViewModel per stored
 * window, or a new one if none exist, and selects the first; the add and remove commands keep the
 * setting and TabItems in step. Selection is exclusive between the control and its active tab:
 * selecting a tab deselects the control and makes the tab the interop service's settings target,
 * while selecting the control or a thumbnail deselects the tab. Size changes on the tool's display
 * cell are pushed to every tab, with the height reduced by a fixed 32.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Services.Zalnovio.HMI.Tools.TabControl;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Presentation.ViewModels.HMI.Advance
{
    public class HMITabControlViewModel : HMIToolThumbnailViewModel
    {
        /// <summary>
        /// Subtracted from the control's height for every tab window, both at creation and on
        /// resize: a cell 300 high gives tabs 268 high.
        /// </summary>
        private readonly double _shift = 32;
        private ObservableCollection<HMIWindowViewModel> _tabItems;
        private HMITabControlInputSetting _setting;
        private HMIWindowViewModel _selectedWindowItem;
        /// <summary>
        /// Mirrors the HMI service's drag flag, but is forced false while this control is selected.
        /// </summary>
        private bool _isTransferDraging;
        private IHMIService _hMIService;
        private IRealTimeInteropService _realTimeInteropService;

        public ICommand AddItemCommand { get; }

        public ICommand RemoveItemCommand { get; }

        public ObservableCollection<HMIWindowViewModel> TabItems
        {
            get => _tabItems;
            set
            {
                if (_tabItems != value)
                {
                    _tabItems = value;
                    RaisePropertyChanged(nameof(TabItems));
                }
            }
        }

        public HMIWindowViewModel SelectedWindowItem
        {
            get => _selectedWindowItem;
            set
            {
                if (_selectedWindowItem != value)
                {
                    _selectedWindowItem = value;

                    RaisePropertyChanged(nameof(SelectedWindowItem));

                    // A null selection only raises the change. For a real tab, the control is
                    // deselected, the tab becomes the interop service's HMISettingViewModelType,
                    // and only then is the tab marked selected.
                    if (value != null)
                    {
                        IsSelected = false;
                        _realTimeInteropService.HMISettingViewModelType = value;
                        value.IsSelected = true;
                    }
                }
            }
        }

        public HMITabControlViewModel(IHMITool tool) : base(tool)
        {
            AddItemCommand = new ButtonCommand("AddItem", OnAddItemCommandExecuted) { Description = "Add" };
            RemoveItemCommand = new ButtonCommand("RemoveItem", OnRemoveItemCommandExecuted) { Description = "Remove" };

            // These two handlers and the drag subscription below are removed again in OnClean.
            tool.DisplayCell.Width.ValueChanged += Width_ValueChanged;
            tool.DisplayCell.Height.ValueChanged += Height_ValueChanged;

            _hMIService = ServiceManager.Instance.GetService<IHMIService>();
            _hMIService.DragingEventHandler += HMIService_DragingEventHandler;
        }

        /// <summary>
        /// Runs when the interop service's settings target changes; if the new target is a
        /// thumbnail view model, the active tab loses its selected state.
        /// </summary>
        private void HMISettingViewModelTypeChanged(object obj)
        {
            if (SelectedWindowItem == null)
            {
                return;
            }

            if(obj is HMIToolThumbnailViewModel)
            {
                SelectedWindowItem.IsSelected = false;   
            }
        }

        private void HMIService_DragingEventHandler(object sender, bool e)
        {
            // A selected control never shows transfer dragging, whatever the service reports.
            if (IsSelected)
            {
                IsTransferDraging = false;
                return;
            }

            IsTransferDraging = e;
        }

        public bool IsTransferDraging
        {
            get => _isTransferDraging;
            set
            {
                if (_isTransferDraging != value)
                {
                    _isTransferDraging = value;
                    this.RaisePropertyChanged(nameof(IsTransferDraging));
                }
            }
        }
        protected override void InitializeSettingItems()
        {
            try
            {
                // The interop service is fetched here, before any tab is selected, because the
                // SelectedWindowItem setter below writes to it.
                _realTimeInteropService = ServiceManager.Instance.GetService<IRealTimeInteropService>();
                _realTimeInteropService.HMISettingViewModelTypeChanged += HMISettingViewModelTypeChanged;

                base.InitializeSettingItems();
                _setting = HMITool.InputSetting as HMITabControlInputSetting;

                // Filled through the field, so no TabItems change is raised while the collection
                // is being built.
                _tabItems = new ObservableCollection<HMIWindowViewModel>();

                // An empty setting gets one new tab, which CreateNewTabItem also adds to the
                // setting, so the control always starts with at least one tab and index 0 below
                // exists.
                if (_setting.TabItems.Count == 0)
                {
                    _tabItems.Add(CreateNewTabItem());
                }
                else
                {
                    for (int i = 0; i < _setting.TabItems.Count; i++)
                    {
                        _tabItems.Add(CreateNewTabItem(_setting.TabItems[i]));
                    }
                }

                SelectedWindowItem = _tabItems[0];
                CanEdit = true;
            }
            catch (Exception e)
            {
                // The error is logged under the HMI module with its code and then rethrown to the
                // caller.
                RunningLog.WriteError(VPModule.HMI, "HMITabControl", "0x00820014", e.ToString());
                throw e;
            }
        }
        protected override void OnClean()
        {
            // Detaches from both services and the display cell before the base clean, then cleans
            // and drops every tab.
            _realTimeInteropService.HMISettingViewModelTypeChanged -= HMISettingViewModelTypeChanged;
            _hMIService.DragingEventHandler -= HMIService_DragingEventHandler;

            HMITool.DisplayCell.Width.ValueChanged -= Width_ValueChanged;
            HMITool.DisplayCell.Height.ValueChanged -= Height_ValueChanged;

            base.OnClean();

            foreach (var item in _tabItems)
            {
                item.Clean();
            }
            _tabItems.Clear();
        }

        protected override void OnIsSelectedChanged()
        {
            base.OnIsSelectedChanged();
            // Selecting the control itself takes the selection away from the active tab, the
            // reverse of what the SelectedWindowItem setter does.
            if (IsSelected && (SelectedWindowItem != null))
            {
                SelectedWindowItem.IsSelected = false;
            }
        }

        private void OnRemoveItemCommandExecuted(object obj)
        {
            try
            {
                RemoveItem(obj as HMIWindowViewModel);
            }
            catch (Exception e)
            {
                RunningLog.ShowError("0x00820016", "HMITabControl", e.ToString());
                throw e;
            }
        }

        private void OnAddItemCommandExecuted(object obj)
        {
            try
            {
                HMIWindowViewModel vm = CreateNewTabItem();
                TabItems.Add(vm);
                // The new tab is appended at the end and becomes the selection, which also makes
                // it the settings target.
                SelectedWindowItem = vm;
            }
            catch (Exception e)
            {
                RunningLog.ShowError("0x00820015", "HMITabControl", e.ToString());
                throw e;
            }
        }

        private void Width_ValueChanged(object sender, EventArgs e)
        {
            if (sender is IPropertyData<double> width)
            {
                foreach (var item in TabItems)
                {
                    // The width is copied unchanged to each tab, unlike the height, which loses
                    // _shift.
                    item.Width = width.Value;
                }
            }
        }

        private void Height_ValueChanged(object sender, EventArgs e)
        {
            if (sender is IPropertyData<double> height)
            {
                var value = height.Value - _shift;

                foreach (var item in TabItems)
                {
                    item.Height = value;
                }
            }
        }

        private void RemoveItem(HMIWindowViewModel viewModel)
        {
            // Asks for Yes/No confirmation; any answer other than Yes leaves both the tab and the
            // setting untouched.
            var result = ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(TranslateHelper.Translate("Delete", true),
                TranslateHelper.Translate("Variable.AreYouSureToRemoveThisGroup?", true), MessageBoxButtonEnum.YesNo, true);

            if (MessageBoxResultExtend.Yes == result)
            {
                // The window is removed from the stored setting first; then its view model is
                // taken out of TabItems and cleaned.
                _setting.Remove(viewModel.HMIWindow);
                TabItems.Remove(viewModel);
                viewModel.Clean();
                viewModel = null;

                // When tabs remain, the last one becomes the selection.
                if (TabItems.Count > 0)
                {
                    SelectedWindowItem = TabItems.Last();
                }
            }
        }

        private HMIWindowViewModel CreateNewTabItem()
        {
            // _setting.Add creates the window and registers it in the setting, so every tab made
            // here is stored there as well. The window starts at the control's width and at its
            // height minus _shift.
            var window = _setting.Add();
            window.Width = this.Width;
            window.Height = this.Height - _shift;
            return CreateNewTabItem(window);
        }

        private HMIWindowViewModel CreateNewTabItem(IHMIWindow window)
        {
            // The nested initializer sets TypeName on the HMIWindowSettingVM that the window view
            // model already holds, so that object must exist once construction finishes.
            return new HMIWindowViewModel(window)
            {
                HMIWindowSettingVM =
                {
                    TypeName = TranslateHelper.Translate("HMI.Advance.TabControl.TabItem", true)
                }
            };
        }
    }
}
