/*
 * Keeps the designer's list of HMI window view models in step with the HMI service's window set:
 * the main window first, then each child window, and each one is also registered by ID in the
 * service's view-model cache. The constructor builds the list once, and each import raised by the
 * toolbar rebuilds it through UpdateHmiContext, which cleans and uncaches the old view models
 * first. Assigning the current window through the HMIWindowViewModel property marks it current,
 * clears the selection and hands it to the toolbar. The add, remove and header-click handlers all
 * go through that property, and OnClean removes the cache entries and the toolbar subscription.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Core.DataTypes;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Services.Zalnovio.HMI;

namespace DALMELIO.Presentation.ViewModels.HMI
{
    /// <summary>
    /// 人机交互设计器
    /// </summary>
    public class HMIDesignerViewModel: ViewModel
    {
        private IHMIService _hmiService;
        private ObservableCollection<HMIWindowViewModel> _windowCollection;
        /// <summary>
        /// The window being edited; set it through the HMIWindowViewModel property so that
        /// SetCurrent, the selection reset and the toolbar follow it.
        /// </summary>
        private HMIWindowViewModel _hMIWindowViewModel;

        private HMIToolBarViewModel _toolBarViewModel;
        private ICommand _addNewWindowCommand;
        private ICommand _removeWindowCommand;
        private ICommand _keyDownCommond;
        private IRealTimeInteropService _realTimeInteropService;

        /// <summary>
        /// HMI设计界面ViewModel
        /// </summary>
        /// <param name="toolBarViewModel"></param>
        public HMIDesignerViewModel(HMIToolBarViewModel toolBarViewModel)
        {
            _hmiService = ServiceManager.Instance.GetService<IHMIService>();
            _realTimeInteropService = ServiceManager.Instance.GetService<IRealTimeInteropService>();

            _windowCollection = new ObservableCollection<HMIWindowViewModel>();
            _toolBarViewModel = toolBarViewModel;
            // Subscribed here and removed in OnClean; while subscribed, every toolbar import
            // rebuilds the window list.
            toolBarViewModel.OnImportExecute += ToolBarViewModel_OnImportExecute;

            // Must run after _windowCollection and _toolBarViewModel are assigned, since it fills
            // the one and points the other at the main window.
            UpdateHmiContext();

            MouseDownCommand = new Command("MouseDown", OnMouseDownCommandExecuted);
            HeaderMouseLeftButtonDownCommand = new Command("HeaderMouseLeftButtonDown", OnHeaderMouseLeftButtonDownCommandExecuted);
        }

        public HMIToolBarViewModel ToolBarViewModel => _toolBarViewModel;

        /// <summary>
        /// Rebuilds the list from the service's current window set. Afterwards index 0 holds the
        /// main window, which the remove handler relies on when it falls back to
        /// WindowCollection[0].
        /// </summary>
        public void UpdateHmiContext()
        {
            if (_windowCollection != null && _windowCollection.Count > 0)
            {
                foreach (var windowViewModel in WindowCollection)
                {
                    windowViewModel.Clean();
                    windowViewModel.Clear();
                    // Dropping the cache entry makes GetOrCreatHMIWindowViewModel build a new view
                    // model below instead of reusing the one just cleaned.
                    if (_hmiService.HMIWindowVMCache != null && _hmiService.HMIWindowVMCache.ContainsKey(windowViewModel.ID))
                    {
                        _hmiService.HMIWindowVMCache.Remove(windowViewModel.ID);
                    }
                }
                WindowCollection.Clear();
            }
            // Going through the property runs SetCurrent and clears the selection for the main
            // window.
            HMIWindowViewModel = GetOrCreatHMIWindowViewModel(_hmiService.HMIWindowSet.MainWindow);
            _windowCollection.Add(HMIWindowViewModel);
            _hmiService.AddHMIWindowVMCache(HMIWindowViewModel.ID, HMIWindowViewModel);
            // Points the toolbar at the main window even if the setter above returned early on an
            // unchanged reference.
            SetCurrentWindowViewModel();

            // Child windows are appended in the set's order, and none of them is made current.
            if (_hmiService.HMIWindowSet.ChildWindows != null && _hmiService.HMIWindowSet.ChildWindows.Count > 0)
            {
                for (int i = 0; i < _hmiService.HMIWindowSet.ChildWindows.Count; i++)
                {
                    var childWindowViewModel = GetOrCreatHMIWindowViewModel(_hmiService.HMIWindowSet.ChildWindows[i]);
                    _windowCollection.Add(childWindowViewModel);
                    _hmiService.AddHMIWindowVMCache(childWindowViewModel.ID, childWindowViewModel);
                }
            }
        }

        /// <summary>
        /// Reuses a view model from the service cache by window Id, otherwise creates one. A newly
        /// created one is not cached here, so callers add it. If the cache holds a value of another
        /// type for that Id, the as-cast yields null.
        /// </summary>
        private HMIWindowViewModel GetOrCreatHMIWindowViewModel(IHMIWindow hMIWindow)
        {
            HMIWindowViewModel windowViewModel = null;
            if (_hmiService.HMIWindowVMCache != null && _hmiService.HMIWindowVMCache.ContainsKey(hMIWindow.Id))
            {
                windowViewModel = _hmiService.HMIWindowVMCache[hMIWindow.Id] as HMIWindowViewModel;
            }
            else
            {
                windowViewModel = new HMIWindowViewModel(hMIWindow);
            }
            return windowViewModel;
        }

        private void ToolBarViewModel_OnImportExecute(object sender, EventArgs e)
        {
            UpdateHmiContext();
        }

        public ObservableCollection<HMIWindowViewModel> WindowCollection
        {
            get
            {
                return _windowCollection;
            }

            set
            {
                // Assigning the same reference raises no change notification.
                if (_windowCollection == value)
                {
                    return;
                }

                _windowCollection = value;
                RaisePropertyChanged("WindowCollection");
            }
        }

        public HMIWindowViewModel HMIWindowViewModel
        {
            get
            {
                return _hMIWindowViewModel;
            }

            set
            {
                if (_hMIWindowViewModel == value)
                {
                    return;
                }

                // A null value is still stored and passed to the toolbar, but SetCurrent is
                // skipped.
                _hMIWindowViewModel = value;
                _hMIWindowViewModel?.SetCurrent();
                SetCurrentWindowViewModel();
                SelectionHelp.Instance.Clear();
                _toolBarViewModel.WindowViewModel = value;
                RaisePropertyChanged("HMIWindowViewModel");
            }
        }

        public ICommand AddNewWindowCommand
        {
            get
            {
                if (_addNewWindowCommand == null)
                {
                    _addNewWindowCommand = new Command("AddNewWindow", OnAddNewWindowCommandExecute);
                }

                return _addNewWindowCommand;
            }
        }

        public ICommand RemoveWindowCommand
        {
            get
            {
                if (_removeWindowCommand == null)
                {
                    _removeWindowCommand = new Command("RemoveWindow", OnRemoveWindowCommandExecute);
                }

                return _removeWindowCommand;
            }
        }

        public ICommand KeyDownCommond
        {
            get
            {
                if (_keyDownCommond == null)
                {
                    _keyDownCommond = new Command("KeyDown", OnKeyDownCommondExecute);
                }

                return _keyDownCommond;
            }
        }

        public ICommand MouseDownCommand { get; }
        public ICommand ToolMouseUpCommand { get; }
        public ICommand HeaderMouseLeftButtonDownCommand { get; }

        private void OnMouseDownCommandExecuted(object obj)
        {
        }

        // Header区域 选中该Window
        private void OnHeaderMouseLeftButtonDownCommandExecuted(object obj)
        {
            if (_hMIWindowViewModel != null)
            {
                // Hands the current window to the interop service as HMISettingViewModelType, then
                // marks the window selected and clears any tool selection.
                _realTimeInteropService.HMISettingViewModelType = _hMIWindowViewModel;

                _hMIWindowViewModel.IsSelected = true;

                SelectionHelp.Instance.Clear();
            }
        }

        private void OnAddNewWindowCommandExecute(object obj)
        {
            // The title counts the child windows before this one is added: with two children, the
            // new window is titled Window3.
            HMIWindow hMIWindow = new HMIWindow { Title = "Window" + (_hmiService.HMIWindowSet.ChildWindows.Count + 1).ToString() };
            // A new window starts windowed in the normal state, not full screen.
            hMIWindow.HMIRuntime.FullScreen = false;
            hMIWindow.HMIRuntime.WindowState = (int)System.Windows.WindowState.Normal;
            // The model joins the service's window set first; the cache lookup below uses the new
            // window's Id.
            _hmiService.HMIWindowSet.Add(hMIWindow);
            if (_hmiService.HMIWindowVMCache != null && _hmiService.HMIWindowVMCache.ContainsKey(hMIWindow.Id))
            {
                HMIWindowViewModel = _hmiService.HMIWindowVMCache[hMIWindow.Id] as HMIWindowViewModel;
            }
            else
            {
                // Assigning makes the new window current and hands it to the toolbar before it is
                // appended to the list.
                HMIWindowViewModel = new HMIWindowViewModel(hMIWindow);
                _hmiService.AddHMIWindowVMCache(HMIWindowViewModel.ID, HMIWindowViewModel);
            }

            WindowCollection.Add(HMIWindowViewModel);
        }

        private void OnRemoveWindowCommandExecute(object obj)
        {
            // The confirmation is shown before the parameter is checked, so a click on the main
            // window also asks and then does nothing.
            var result = ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(
                TranslateHelper.Translate("Delete"),
                TranslateHelper.Translate("Variable.AreYouSureToRemoveThisGroup?"),
                Core.Enums.MessageBoxButtonEnum.YesNo);
            if (Core.Enums.MessageBoxResultExtend.Yes == result)
            {
                // Only a child window still in the list is removed; the main window and any other
                // parameter are ignored.
                if (obj is HMIWindowViewModel windowViewModel && !windowViewModel.IsMainWindow
                    && WindowCollection.Contains(windowViewModel))
                {
                    // A current window hands over to the main window first. The view model then
                    // leaves the UI list before its model leaves the window set and its cache
                    // entry; Clean runs last, after nothing refers to it.
                    if (windowViewModel == HMIWindowViewModel)
                        HMIWindowViewModel = WindowCollection[0];
                    WindowCollection.Remove(windowViewModel);
                    _hmiService.HMIWindowSet.Remove(windowViewModel.HMIWindow);
                    _hmiService.RemoveHMIWindowVMCache(windowViewModel.ID);
                    windowViewModel.Clean();
                }
            }
        }

        private void OnKeyDownCommondExecute(object obj)
        {
        }

        private void SetCurrentWindowViewModel()
        {
            // The toolbar acts on whichever window this assigns.
            _toolBarViewModel.WindowViewModel = HMIWindowViewModel;
        }

        protected override void OnClean()
        {
            base.OnClean();

            // Each window view model is cleaned and leaves the shared cache before the list is
            // emptied, so the next designer builds fresh ones. Unsubscribing from the toolbar
            // stops a later import from rebuilding a designer that has been cleaned.
            foreach (var hMIWindowViewModel in WindowCollection)
            {
                hMIWindowViewModel.Clean();
                _hmiService.RemoveHMIWindowVMCache(hMIWindowViewModel.ID);
            }

            _windowCollection.Clear();

            _toolBarViewModel.OnImportExecute -= ToolBarViewModel_OnImportExecute;
        }
    }

    /// <summary>
    /// Carries the input for building an adorner: an ordered list of point and orientation pairs,
    /// plus a size. Because it is a list of pairs rather than a dictionary, the order is kept and
    /// the same point may appear more than once.
    /// </summary>
    public class AdornerParameters
    {
        /// <summary>
        /// 创建装饰器
        /// </summary>
        /// <param name="pointsOrientationDic">按照箭头的方向生成</param>
        /// <param name="size"></param>
        public AdornerParameters(IList<KeyValuePair<DPoint, VPOrientationEnum>> pointsOrientationDic, DPoint size)
        {
            PointsOrientationDic = pointsOrientationDic;
            Size = size;
        }

        public IList<KeyValuePair<DPoint, VPOrientationEnum>> PointsOrientationDic { get; }

        public DPoint Size { get; }
    }
}
