/*
 * Provides the toolbar behind the HMI window designer: zoom, alignment and distribution of the
 * selected tool thumbnails, undo/redo, template export and import, and flags that open the font
 * and fill/border editors. Each command handler reads the current selection fresh through
 * SelectedTools and changes the Left, Top or Scale values of the items or of the window view model
 * directly. Zoom and mouse-wheel handlers change the Scale of WindowViewModel, so that property
 * must be set before they run. Services are resolved and events subscribed in the constructor, and
 * OnClean undoes both subscriptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Infrastructure.Input;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Presentation.ViewModels.HMI
{
    public class HMIToolBarViewModel : ViewModel
    {
        /// <summary>
        /// Translation key for the title of the result message boxes shown after export and import.
        /// </summary>
        const string SegConfirm = "Confirm";
        const string SegSaveCurrent = "HMI.Window.SaveCurrent";

        private HMIWindowViewModel _windowViewModel;
        /// <summary>
        /// Scale bounds for zooming; _lowerLimit is both the minimum scale and the step added or
        /// taken away on each zoom, so with these values there are about 50 zoom steps between 0.1
        /// and 5.0.
        /// </summary>
        const double _upperLimit = 5.0;
        const double _lowerLimit = 0.1;

        private IHMIWindowSet _hmiWindowSet;

        private IHMIService _hmiService;



        /// <summary>
        /// Set to true by the font command; the setter raises PropertyChanged only when the value
        /// actually changes, so setting true again while it is already true notifies nothing.
        /// </summary>
        private bool _isFontSettingOpen;
        public bool IsFontSettingOpen
        {
            get { return _isFontSettingOpen; }
            set
            {
                if (_isFontSettingOpen == value)
                    return;
                _isFontSettingOpen = value;
                RaisePropertyChanged(nameof(IsFontSettingOpen));
            }
        }

        /// <summary>
        /// Set to true by the fill-and-border command and guarded the same way as
        /// IsFontSettingOpen, so a repeated true raises no notification.
        /// </summary>
        private bool _isBackgroundSetingOpen;
        public bool IsBackgroundSetingOpen
        {
            get { return _isBackgroundSetingOpen; }
            set
            {
                if (_isBackgroundSetingOpen == value)
                    return;
                _isBackgroundSetingOpen = value;
                RaisePropertyChanged(nameof(IsBackgroundSetingOpen));
            }
        }

        /// <summary>
        /// Shared property view model shown as GlobalPropertyVM whenever a tool thumbnail becomes
        /// the active setting target; it is created once and cleaned in OnClean.
        /// </summary>
        GlobalPropertyViewModel _hMIToolDlobalPropertyVM;
        IRealTimeInteropService _realTimeInteropService;

        /// <summary>
        /// Resolves the HMI and real-time interop services, subscribes to the setting-type and
        /// undo/redo state events, and builds every toolbar command; each subscription made here is
        /// removed again in OnClean.
        /// </summary>
        public HMIToolBarViewModel()
        {
            _hmiService = ServiceManager.Instance.GetService<IHMIService>();
            _realTimeInteropService = ServiceManager.Instance.GetService<IRealTimeInteropService>();
            _realTimeInteropService.HMISettingViewModelTypeChanged += HMISettingViewModelTypeChanged;


            _hmiWindowSet = _hmiService.HMIWindowSet;

            _hMIToolDlobalPropertyVM = new GlobalPropertyViewModel();
            ZoomInCommand = new ButtonCommand("ToolBarZoomIn", OnZoomInCommandExecuted)
            { Icon = IconEnum.HMIZoom_In, Description = "Designer.ZoomIn", IsShowText = false };
            ZoomOutCommand = new ButtonCommand("ToolBarZoomOut", OnZoomOutCommandExecuted)
            { Icon = IconEnum.HMIZoom_Out, Description = "Designer.ZoomOut", IsShowText = false };

            AlignLeftCommand = new ButtonCommand("ToolBarAlignLeft", OnAlignLeftCommandExecuted)
            { Icon = IconEnum.HMIAlign_left, Description = "Alignment.Left", IsShowText = false };

            AlignCenterCommand = new ButtonCommand("ToolBarAlignCenter", OnAlignCenterCommandExecuted)
            { Icon = IconEnum.HMIAlign_HCenter, Description = "Alignment.HorizontalCenter", IsShowText = false };

            AlignRightCommand = new ButtonCommand("ToolBarAlignRight", OnAlignRightCommandExecuted)
            { Icon = IconEnum.HMIAlign_right, Description = "Alignment.Right", IsShowText = false };

            AlignTopCommand = new ButtonCommand("ToolBarAlignTop", OnAlignTopCommandExecuted)
            { Icon = IconEnum.HMIAlign_top, Description = "Alignment.Top", IsShowText = false };

            AlignMiddleCommand = new ButtonCommand("ToolBarAlignMiddle", OnAlignMiddleCommandExecuted)
            { Icon = IconEnum.HMIAlign_VCenter, Description = "Alignment.VerticalCenter", IsShowText = false };

            AlignBottomCommand = new ButtonCommand("ToolBarAlignBottom", OnAlignBottomCommandExecuted)
            { Icon = IconEnum.HMIAlign_bottom, Description = "Alignment.Bottom", IsShowText = false };

            AlignHorizontalDistributionCommand = new ButtonCommand("ToolBarDistributeHorizontal", OnAlignHorizontalDistributionCommandExecuted)
            { Icon = IconEnum.HMIHDistribute_align, Description = "Alignment.HorizontalDis", IsShowText = false };

            AlignVerticalDistributionCommand = new ButtonCommand("ToolBarDistributeVertical", OnAlignVerticalDistributionCommandExecuted)
            { Icon = IconEnum.HMIVDistribute_align, Description = "Alignment.VerticalDis", IsShowText = false };

            BarEqualWidthCommand = new ButtonCommand("ToolBarEqualWidth", OnBarEqualWidthCommandExecuted)
            { Icon = IconEnum.HMIEqual_width, Description = "Alignment.EqualWidth", IsShowText = false };
            EqualHeightCommand = new ButtonCommand("ToolBarEqualHeight", OnEqualHeightCommandExecuted)
            { Icon = IconEnum.HMIEqual_high, Description = "Alignment.EqualHeight", IsShowText = false };
            // The fourth argument supplies the can-execute check, so Undo and Redo are enabled
            // from UndoRedoManager.CanUndo and CanRedo and are re-queried each time the manager
            // reports a state change.
            UndoCommand = new ButtonCommand("Undo", OnUndoCommandExecuted, null, OnCanUndoCommandExecuted) { Icon = IconEnum.HMIUndo, Description = "Toolbar.Undo", IsShowText = false };
            RedoCommand = new ButtonCommand("Redo", OnRedoCommandExecuted, null, OnCanRedoCommandExecuted) { Icon = IconEnum.HMIRedo, Description = "Toolbar.Redo", IsShowText = false };
            ExportToTemplateCommand = new ButtonCommand("ExportToTemplate", OnExportToTemplateCommandExecuted) { Icon = IconEnum.ExportButton, Description = "Toolbar.ExportTemplate", IsShowText = true };
            ImportTemplateCommand = new ButtonCommand("ImportTemplate", OnImportTemplateCommandExecuted) { Icon = IconEnum.ImportButton, Description = "Toolbar.ImportTemplate", IsShowText = true };

            FontClickCommand = new ButtonCommand("ToolBarFont", OnFontClickCommandExecuted)
            { Icon = IconEnum.HMIFont_Style, Description = "HMI.Designer.Font", IsShowText = false };

            // Without this subscription the Undo and Redo buttons would keep the enabled state
            // they had when first queried.
            _hmiWindowSet.UndoRedoManager.StateChanged += OnUndoRedoManagerStateChanged;

            FillAndBorderCommand = new Command("FillAndBorder", OnFillAndBorderCommandExecuted);

            PreviewMouseWheelCommand = new Command("PreviewMouseWheel", OnPreviewMouseWheelCommandExecuted);
        }

        /// <summary>
        /// Target window whose Scale, Width and Height the zoom and alignment handlers read and
        /// write; assignment raises PropertyChanged only when a different instance is set.
        /// </summary>
        public HMIWindowViewModel WindowViewModel
        {
            get { return _windowViewModel; }
            set
            {
                if (!ReferenceEquals(_windowViewModel, value))
                {
                    _windowViewModel = value;
                    RaisePropertyChanged(nameof(WindowViewModel));
                }
            }
        }



        /// <summary>
        /// Get ZoomIn command
        /// </summary>
        public ICommand ZoomInCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Get ZoomOut command
        /// </summary>
        public ICommand ZoomOutCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Get AlignLeft command
        /// </summary>
        public ICommand AlignLeftCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Get AlignCenter command
        /// </summary>
        public ICommand AlignCenterCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Get AlignRight command
        /// </summary>
        public ICommand AlignRightCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Get AlignTop command
        /// </summary>
        public ICommand AlignTopCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Get AlignMiddle command
        /// </summary>
        public ICommand AlignMiddleCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Get AlignBottom command
        /// </summary>
        public ICommand AlignBottomCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Get AlignHorizontalDistribution command
        /// </summary>
        public ICommand AlignHorizontalDistributionCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Get AlignVerticalDistribution command
        /// </summary>
        public ICommand AlignVerticalDistributionCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Get BarEqualWidth command
        /// </summary>
        public ICommand BarEqualWidthCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Get EqualHeight command
        /// </summary>
        public ICommand EqualHeightCommand
        {
            get;
            private set;
        }

        public ButtonCommand UndoCommand
        {
            get;
            private set;
        }

        public ButtonCommand RedoCommand
        {
            get;
            private set;
        }

        public ButtonCommand ExportToTemplateCommand
        {
            get;
            private set;
        }

        public ButtonCommand ImportTemplateCommand
        {
            get;
            private set;
        }

        public ICommand FontClickCommand { get; private set; }

        public ICommand FillAndBorderCommand {  get; private set; }

        public ICommand PreviewMouseWheelCommand { get; }

        /// <summary>
        /// Adds one step to the scale and caps it at the upper limit; for example 4.95 becomes 5.05
        /// and is then clamped to 5.0.
        /// </summary>
        private void OnZoomInCommandExecuted(object obj) {
            var result = WindowViewModel.Scale + _lowerLimit;
            WindowViewModel.Scale = result > _upperLimit ? _upperLimit : result;
        }

        /// <summary>
        /// Takes one step off the scale and floors it at the lower limit; for example 0.15 becomes
        /// 0.05 and is then raised back to 0.1.
        /// </summary>
        private void OnZoomOutCommandExecuted(object obj) {
            var result = WindowViewModel.Scale - _lowerLimit;
            WindowViewModel.Scale = result < _lowerLimit ? _lowerLimit : result;
        }

        private void OnEqualHeightCommandExecuted(object obj)
        {
        }

        private void OnBarEqualWidthCommandExecuted(object obj)
        {
        }

        /// <summary>
        /// Spaces the selected items so the vertical gaps between them are equal, keeping the
        /// topmost item and the one with the lowest bottom edge in place; at least three items are
        /// needed, because with two or fewer there is nothing between them to move.
        /// </summary>
        private void OnAlignVerticalDistributionCommandExecuted(object obj)
        {
            var selectItems = SelectedTools;
            if (selectItems.Count() <= 2)
            {
                return;
            }

            // Items are ordered by Top so that each moved item is placed right below the one
            // before it in this order.
            var sortedList = selectItems.OrderBy(p => p.Top).ToList();

            var first = sortedList[0];
            var last = selectItems.OrderBy(p => p.Top + p.Height).Last();
            // Free space between the first item's bottom and the last item's top; the heights of
            // all the other items are subtracted next.
            double left = last.Top - first.Top - first.Height;

            foreach (var current in SelectedTools)
            {
                if (first != current && last != current)
                {
                    left -= current.Height;
                }
            }

            // Example: items at Top 0 (height 10), Top 30 (height 10) and Top 100 (height 20) give
            // 100-0-10-10 = 80 free space, 80/2 = 40 per gap, so the middle item moves to 0+10+40
            // = 50.
            var distance = left / (selectItems.Count() - 1);

            // Only indexes 1 to Count-2 are repositioned; the first and the final entries of the
            // sorted list keep their Top.
            for (int i = 1; i < sortedList.Count() - 1; i++)
            {
                var prev = sortedList[i - 1];
                sortedList[i].Top = prev.Top + prev.Height + distance;
            }
        }

        /// <summary>
        /// Horizontal counterpart of the vertical distribution: the leftmost item and the one with
        /// the rightmost right edge stay fixed, and the items between them get equal horizontal
        /// gaps, again only when more than two items are selected.
        /// </summary>
        private void OnAlignHorizontalDistributionCommandExecuted(object obj)
        {
            var selectItems = SelectedTools;
            if (selectItems.Count() <= 2)
            {
                return;
            }

            var sortedList = selectItems.OrderBy(p => p.Left).ToList();

            var first = sortedList[0];
            var last = selectItems.OrderBy(p => p.Left + p.Width).Last();
            // Free width between the first item's right edge and the last item's left edge, before
            // the widths of the items in between are taken off.
            double left = last.Left - first.Left - first.Width;

            foreach (var current in selectItems)
            {
                if (first != current && last != current)
                {
                    left -= current.Width;
                }
            }

            // Example: Lefts 0, 50 and 200 with widths 20, 20 and 40 give 200-0-20-20 = 160, split
            // into 80 per gap, so the middle item moves to Left 0+20+80 = 100.
            var distance = left / (selectItems.Count() - 1);

            for (int i = 1; i < sortedList.Count - 1; i++)
            {
                var prev = sortedList[i - 1];
                sortedList[i].Left = prev.Left + prev.Width + distance;
            }
        }

        /// <summary>
        /// Lines up the bottom edges of all selected items with the lowest bottom edge among them;
        /// an empty selection is ignored.
        /// </summary>
        private void OnAlignBottomCommandExecuted(object obj)
        {
            var selectItems = SelectedTools;
            if (selectItems.Count == 0)
            {
                return;
            }
            double bottom = selectItems.Max(p => p.Top + p.Height);

            foreach (var current in SelectedTools)
            {
                var resultTop = bottom - current.Height;
                // Top is floored at 0, so an item taller than the common bottom line stays at the
                // top edge and its bottom does not line up.
                current.Top = resultTop < 0 ? 0 : resultTop;
            }
        }

        /// <summary>
        /// Centres every selected item vertically on the midpoint of the selection's combined
        /// vertical span, keeping each item inside the window height.
        /// </summary>
        private void OnAlignMiddleCommandExecuted(object obj)
        {
            var selectItems = SelectedTools;
            if (selectItems.Count == 0)
            {
                return;
            }

            double top = selectItems.Min(p => p.Top);
            double bottom = selectItems.Max(p => p.Top + p.Height);
            // Example: a span from Top 10 to bottom 110 gives middle 60, so an item of height 20
            // gets Top 50.
            double middle = (top + bottom) / 2;

            foreach (var current in SelectedTools)
            {
                var resultTop = middle - current.Height / 2;
                // Clamps to the window: a negative Top becomes 0, and an item that would extend
                // past WindowViewModel.Height is pulled up so its bottom touches the window's
                // bottom edge.
                if (resultTop < 0)
                {
                    resultTop = 0;
                }
                else if (resultTop + current.Height > WindowViewModel.Height)
                {
                    resultTop = WindowViewModel.Height - current.Height;
                }
                current.Top = resultTop;
            }
        }

        /// <summary>
        /// Moves every selected item to the smallest Top in the selection, with a negative minimum
        /// floored at 0.
        /// </summary>
        private void OnAlignTopCommandExecuted(object obj)
        {
            var selectItems = SelectedTools;
            if (selectItems.Count == 0)
            {
                return;
            }
            double top = selectItems.Min(p => p.Top);

            foreach (var current in SelectedTools)
            {
                current.Top = top < 0 ? 0 : top;
            }
        }

        /// <summary>
        /// Lines up right edges on the largest Left+Width in the selection; each new Left is
        /// floored at 0, so an item wider than that edge stays at the left border.
        /// </summary>
        private void OnAlignRightCommandExecuted(object obj)
        {
            var selectItems = SelectedTools;
            if (selectItems.Count == 0)
            {
                return;
            }

            double right = selectItems.Max(p => p.Left + p.Width);

            SelectedTools.Foreach(p =>
            {
                var resultLeft = right - p.Width;
                p.Left = resultLeft < 0 ? 0 : resultLeft;
            });
        }

        /// <summary>
        /// Centres every selected item horizontally on the midpoint of the selection's combined
        /// horizontal span, clamping each item between 0 and WindowViewModel.Width the same way the
        /// vertical middle alignment clamps to the height.
        /// </summary>
        private void OnAlignCenterCommandExecuted(object obj)
        {
            var selectItems = SelectedTools;
            if (selectItems.Count == 0)
            {
                return;
            }

            double left = selectItems.Min(p => p.Left);
            double right = selectItems.Max(p => p.Left + p.Width);

            // Example: a span from Left 20 to right 220 gives middle 120, so an item of width 40
            // gets Left 100.
            double middle = (left + right) / 2;

            foreach (var current in SelectedTools)
            {
                var resultLeft = middle - current.Width / 2;
                if (resultLeft < 0)
                {
                    resultLeft = 0;
                }
                else if (resultLeft + current.Width > WindowViewModel.Width)
                {
                    resultLeft = WindowViewModel.Width - current.Width;
                }
                current.Left = resultLeft;
            }
        }

        /// <summary>
        /// Moves every selected item to the smallest Left in the selection; unlike the other
        /// alignments this value is not clamped.
        /// </summary>
        private void OnAlignLeftCommandExecuted(object obj)
        {
            var selectItems = SelectedTools;
            if (selectItems.Count == 0)
            {
                return;
            }

            double left = selectItems.Min(p => p.Left);

            selectItems.Foreach(p =>
            {
                p.Left = left;
            });
        }

        /// <summary>
        /// 字体
        /// </summary>
        /// <param name="obj"></param>
        private void OnFontClickCommandExecuted(object obj)
        {
            IsFontSettingOpen = true;
        }

        private void OnFillAndBorderCommandExecuted(object obj)
        {
            IsBackgroundSetingOpen = true;
        }

        /// <summary>
        /// Turns a mouse-wheel event into a zoom step: the raw event args from the command
        /// parameter are wrapped by the display manager, a positive Delta zooms in and a negative
        /// one zooms out with the same limits as the zoom buttons.
        /// </summary>
        private void OnPreviewMouseWheelCommandExecuted(object obj)
        {
            var par = obj as ICommandParameterArgs;
            var rou = ServiceManager.Instance.GetService<IDisplayManager>().CreateIRoutedEventArgsContainer(par?.EventArgs) as IInputEventArgs;
            // A parameter of another type, or args that cannot be wrapped, give null and nothing
            // happens; a Delta of exactly 0 also leaves the scale unchanged.
            if (rou != null)
            {
                if (rou.Delta > 0)
                {
                    var result = WindowViewModel.Scale + _lowerLimit;
                    WindowViewModel.Scale = result > _upperLimit ? _upperLimit : result;
                }
                else if (rou.Delta < 0)
                {
                    var result = WindowViewModel.Scale - _lowerLimit;
                    WindowViewModel.Scale = result < _lowerLimit ? _lowerLimit : result;
                }
            }
        }

        /// <summary>
        /// Exports the HMI window set to a template file chosen in a save dialog, with the desktop
        /// as the default folder, and reports success or failure in a message box; any exception in
        /// this flow is written to the running log.
        /// </summary>
        private void OnExportToTemplateCommandExecuted(object obj)
        {
            try
            {
                var path = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                var messageBoxSrv = ServiceManager.Instance.GetService<IMessageBoxService>();
                var filePath = Path.Combine(path, "HMIExported.VpZip");
                // Nothing is exported when the dialog is cancelled or returns an empty path.
                if (DialogUtilities.SaveFile(ref filePath, "(*.VpZip)|*.VpZip", TranslateHelper.Translate("Hmi.ToolBar.ExportWindow.Title"))
                    && filePath != string.Empty)
                {
                    // An existing file is overwritten only after the user answers Yes; any other
                    // answer ends the export without a message.
                    if (File.Exists(filePath))
                    {
                        var result = messageBoxSrv.ShowMessageBox(
                            TranslateHelper.Translate("Export"),
                            TranslateHelper.Translate("HMI.Window.FileExist"),
                            MessageBoxButtonEnum.YesNo);
                        if (result != MessageBoxResultExtend.Yes)
                            return;
                    }
                    var fInfo = new FileInfo(filePath);
                    // The chosen path is split into its folder and file name because
                    // ExportToTemplate takes them as separate arguments; its boolean result picks
                    // the Success or Failed message key.
                    var isSuccessfull = _hmiWindowSet.ExportToTemplate(fInfo.Directory.FullName, fInfo.Name);
                    ServiceManager
                        .Instance
                        .GetService<IMessageBoxService>()
                        .ShowMessageBox(
                            TranslateHelper.Translate(SegConfirm),
                            TranslateHelper.Translate("Hmi.ToolBar.ExportWindow.Title." + (isSuccessfull ? "Success" : "Failed")),
                            MessageBoxButtonEnum.Ok);
                }
            }
            catch (Exception e)
            {
                RunningLog.ShowError("0x0080000E", "ExportToTemplate", e.ToString());
            }
        }

        /// <summary>
        /// Raised after a template import succeeds, so listeners can refresh what they show.
        /// </summary>
        public event EventHandler OnImportExecute;
        /// <summary>
        /// Imports a template file picked in an open dialog, reports the result in a message box
        /// and then raises OnImportExecute, but only after a successful import.
        /// </summary>
        private void OnImportTemplateCommandExecuted(object obj)
        {
            string path = default;
            // The import only goes ahead when the dialog returns true and a path that is neither
            // null nor empty.
            if (DialogUtilities.OpenFile(
              "DALMELIO HMI 模板文件(*.VpZip)|*.VpZip",
              TranslateHelper.Translate("Hmi.ToolBar.ExportWindow.Title"), out path)
                    && path != string.Empty && path != null)
            {
                var fInfo = new FileInfo(path);
                var isSuccessfull = _hmiWindowSet.ImportTemplate(fInfo.Directory.FullName, fInfo.Name);
                ServiceManager
                    .Instance
                    .GetService<IMessageBoxService>()
                    .ShowMessageBox(
                        TranslateHelper.Translate(SegConfirm),
                        TranslateHelper.Translate("Hmi.ToolBar.ImportWindow.Title." + (isSuccessfull ? "Success" : "Failed")),
                        MessageBoxButtonEnum.Ok);

                if (isSuccessfull)
                {
                    // Exceptions thrown by OnImportExecute subscribers are caught and written to
                    // the running log, so a failing listener does not reach the command's caller.
                    try
                    {
                        OnImportExecute?.Invoke(this, null);
                    }
                    catch (Exception e)
                    {
                        RunningLog.ShowError("0x0080000F", "ImportTemplate", e.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Object shown in the global property area; it is either a window view model, the shared
        /// GlobalPropertyViewModel or null, and a notification is raised only when the reference
        /// changes.
        /// </summary>
        private object _globalPropertyVM;
        public object GlobalPropertyVM
        {
            get => _globalPropertyVM;
            set
            {
                if (_globalPropertyVM == value)
                    return;
                _globalPropertyVM = value;
                RaisePropertyChanged(nameof(GlobalPropertyVM));
            }
        }

        /// <summary>
        /// Handles the interop service's setting-type event: a window view model is shown directly,
        /// a tool thumbnail switches to the shared global property view model, and any other value,
        /// including null, clears the area.
        /// </summary>
        private void HMISettingViewModelTypeChanged(object obj)
        {
            if (obj is HMIWindowViewModel)
            {
                GlobalPropertyVM = obj;
            }
            else if (obj is HMIToolThumbnailViewModel)
            {
                GlobalPropertyVM = _hMIToolDlobalPropertyVM;
            }
            else
            {
                GlobalPropertyVM = null;
            }
        }

        /// <summary>
        /// Makes the Undo and Redo buttons query CanUndo and CanRedo again after the manager's
        /// state changes.
        /// </summary>
        private void OnUndoRedoManagerStateChanged(object sender, EventArgs e)
        {
            UndoCommand.RaiseCanExecuteChanged();
            RedoCommand.RaiseCanExecuteChanged();
        }

        private bool OnCanRedoCommandExecuted(object arg)
        {
            return _hmiWindowSet.UndoRedoManager.CanRedo;
        }

        private void OnRedoCommandExecuted(object obj)
        {
            _hmiWindowSet.UndoRedoManager.Redo();
        }

        private bool OnCanUndoCommandExecuted(object arg)
        {
            return _hmiWindowSet.UndoRedoManager.CanUndo;
        }

        private void OnUndoCommandExecuted(object obj)
        {
            _hmiWindowSet.UndoRedoManager.Undo();
        }

        /// <summary>
        /// Builds a new list on every read from the current selection, keeping only tool
        /// thumbnails, so the handlers always see the selection as it is at the moment the command
        /// runs.
        /// </summary>
        private IList<HMIToolThumbnailViewModel> SelectedTools
        {
            get { return SelectionHelp.Instance.CurrentSelection.OfType<HMIToolThumbnailViewModel>().ToList(); }
        }

        /// <summary>
        /// Clears the window and property references, cleans the shared property view model and
        /// removes both event subscriptions made in the constructor; until they are removed, the
        /// service events keep a reference to this instance.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            WindowViewModel = null;
            GlobalPropertyVM = null;
            _hMIToolDlobalPropertyVM.Clean();
            _hmiWindowSet.UndoRedoManager.StateChanged -= OnUndoRedoManagerStateChanged;
            _realTimeInteropService.HMISettingViewModelTypeChanged -= HMISettingViewModelTypeChanged;
        }
    }
}
