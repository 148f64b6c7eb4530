/*
 * Code-behind for the HMI designer canvas. It turns mouse and keyboard input into operations on
 * the HMIWindowViewModel held in DataContext. A press on empty canvas clears the selection and
 * arms a frame selection, which starts once the pointer moves far enough. A press on a tool
 * changes the selection through the SelectionHelp singleton and marks drag state in the HMI
 * service, and dragging forwards deltas to the view model. An Alt-release moves the selected tools
 * into another designer canvas under the pointer. A Shift-click with several tools selected shows
 * a combined resize adorner, and Ctrl shortcuts, arrow keys and Delete map to view model commands.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Presentation.ViewModels.HMI;
using DALMELIO.Infrastructure.ViewModels;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using System.Windows.Controls.Primitives;
using DALMELIO.Core;
using DALMELIO.Presentation.ViewModels.StartPage;
using System.Xml.Linq;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Core.DataTypes;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.DiagramDesigner.AtomMenu;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Windows.Infrastructure.Behaviors;

namespace DALMELIO.Presentation.Shell.UserControls.HMI.Designer.OperationKits
{
    /// <summary>
    /// DesignerCanvas.xaml 的交互逻辑
    /// </summary>
    public partial class DesignerCanvas : UserControl
    {
        /// <summary>
        /// Layer that received the combined resize adorner; DisposeCombineResizeAdorner does
        /// nothing while this is still null.
        /// </summary>
        private AdornerLayer _adornerLayer;
        /// <summary>
        /// The pointer must move more than 10 units from _startPoint on either axis before a frame
        /// selection adorner is created.
        /// </summary>
        private readonly int _moveCreateAdornerLimit = 10;
        private HMICombineResizeAdorner _combineResizeAdorner;
        /// <summary>
        /// Step for the arrow keys: each press moves the selected tools by 1 unit, negated for Left
        /// and Up.
        /// </summary>
        private double _shift = 1.0;
        private IRealTimeInteropService _realTimeInteropService;
        private IHMIService _hMIService;
        /// <summary>
        /// Keys sent to HotKeyCommondEx when Ctrl is not the only modifier held.
        /// </summary>
        private IList<Key> _handleKeys = new List<Key>() { Key.Up, Key.Down, Key.Left, Key.Right, Key.Delete };
        public DesignerCanvas()
        {
            InitializeComponent();
            // Both services are resolved once here and used by every handler below.
            _realTimeInteropService = ServiceManager.Instance.GetService<IRealTimeInteropService>();
            _hMIService = ServiceManager.Instance.GetService<IHMIService>();
        }
        /// <summary>
        /// Takes keyboard focus on load so that key presses reach this control's KeyDown handling.
        /// </summary>
        private void PanelCanvas_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as AdornerCanvas).Focus();
        }
        private void ItemsControl_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as ItemsControl).Focus();
        }
        private void HMIToolThumbnail_DragStarted(object sender, DragStartedEventArgs e)
        {
            // Clipping is turned off while dragging so the tool stays visible outside the canvas;
            // DragCompleted turns it back on.
            ClipToBounds = false;
        }
        private void HMIToolThumbnail_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Does nothing when DataContext is not an HMIWindowViewModel.
            HMIWindowVM?.DragDeltaMovingHMICommand.Execute(new CommandParameterArgs((DependencyObject)sender, e, null));
        }
        private void HMIToolThumbnail_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Clipping is restored on both this control and the service, because an Alt key press
            // turns the service's clipping off.
            _hMIService.HMIWindowSet.HMIMoveController.EndMove();
            ClipToBounds = true;
            _hMIService.ClipToBounds = true;
            HMIToolThumbnail toolThumbnail = sender as HMIToolThumbnail;
            // Only an HMIToolThumbnail released with Alt as the sole modifier goes on to transfer
            // tools to another canvas.
            if (toolThumbnail == null || !IsPressedAlt)
            {
                return;
            }
            DesignerCanvas hitDesignerCanvas = null;
            Window parentWindow = this.ParentOfType<Window>();
            // Hit-tests the whole window at the pointer, starting with the topmost visual. The
            // first AdornerCanvas whose DesignerCanvas is not nested inside the dragged thumbnail
            // stops the search. It becomes the target only if it belongs to a different window
            // view model, so releasing over the same window transfers nothing.
            VisualTreeHelper.HitTest(parentWindow, null, p =>
            {
                HitTestResultBehavior hitResult = HitTestResultBehavior.Continue;

                if (p.VisualHit is AdornerCanvas)
                {
                    DesignerCanvas designer = (p.VisualHit as AdornerCanvas).ParentOfType<DesignerCanvas>();
                    if (designer != null)
                    {
                        HMIToolThumbnail tempToolThumbnail = designer.ParentOfType<HMIToolThumbnail>();

                        // Walks up the enclosing thumbnails. If the dragged one is found, the
                        // canvas lies inside the tool being moved, so it is skipped and the test
                        // continues.
                        while (tempToolThumbnail != null)
                        {
                            if (tempToolThumbnail == toolThumbnail)
                            {
                                break;
                            }

                            tempToolThumbnail = tempToolThumbnail.ParentOfType<HMIToolThumbnail>();
                        }

                        if (tempToolThumbnail == null)
                        {
                            hitResult = HitTestResultBehavior.Stop;
                            if (designer.HMIWindowVM.ID != HMIWindowVM.ID)
                            {
                                hitDesignerCanvas = designer;
                            }
                        }
                    }
                }
                return hitResult;
            },
            new PointHitTestParameters(Mouse.GetPosition(parentWindow)));

            if (hitDesignerCanvas != null)
            {
                Point canvasPoint = Mouse.GetPosition(hitDesignerCanvas);
                Point toolPoint = Mouse.GetPosition(toolThumbnail);
                // Gives the dragged tool's top-left corner in target canvas coordinates, keeping
                // the grab offset. For example, a pointer at (150,80) in the canvas and at (20,10)
                // in the thumbnail gives (130,70).
                double shiftX = canvasPoint.X - toolPoint.X;
                double shiftY = canvasPoint.Y - toolPoint.Y;

                var toolThumbnailVM = toolThumbnail.DataContext as HMIToolThumbnailViewModel;

                var selectedThiumbnails = HMIWindowVM.Items
                    .Where(p => p.IsSelected)
                    .ToList();

                var temp = new List<KeyValuePair<ToolInfo, XElement>>();
                foreach (var item in selectedThiumbnails)
                {
                    if (item != toolThumbnailVM)
                    {
                        // Other selected tools keep their offset from the dragged tool. For
                        // example, dragged Left 100, item Left 60 and shiftX 130 give item Left
                        // 130 - (100 - 60) = 90.
                        item.Left = shiftX - (toolThumbnailVM.Left - item.Left);
                        item.Top = shiftY - (toolThumbnailVM.Top - item.Top);
                        // Each tool is saved as XML together with its ToolInfo before it is
                        // removed from the source window; AddTools recreates the tools from these
                        // pairs.
                        temp.Add(new KeyValuePair<ToolInfo, XElement>(item.HMITool.ToolInfo, item.HMITool.Save()));

                        HMIWindowVM.RemoveTool(item);
                    }
                }
                
                toolThumbnailVM.Left = shiftX;
                toolThumbnailVM.Top = shiftY;
                // The dragged tool is handled after the loop, so it is placed and saved even when
                // it is not selected, and it is added last.
                temp.Add(new KeyValuePair<ToolInfo, XElement>(toolThumbnailVM.HMITool.ToolInfo, toolThumbnailVM.HMITool.Save()));
                HMIWindowVM.RemoveTool(toolThumbnailVM);

                selectedThiumbnails.Clear();

                hitDesignerCanvas.HMIWindowVM.HMIWindow.AddTools(temp);
            }

            // Reached after an Alt-release, whether or not a target canvas was found.
            e.Handled = true;
        }
        private void ItemsControl_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            // Marking the request handled stops an enclosing scroll host from scrolling to the
            // element that asked to be shown.
            e.Handled = true;
        }

        /// <summary>
        /// Start of a frame selection, in AdornerCanvas coordinates; it is valid only while
        /// _adornerValid is true.
        /// </summary>
        private Point _startPoint;
        /// <summary>
        /// Set by a press on empty canvas without Ctrl, and cleared by a press on a tool.
        /// </summary>
        private bool _adornerValid;

        #region MouseDown Events
        /// <summary>
        /// Only presses whose source is the AdornerCanvas itself, meaning empty area, reset the
        /// selection, select the window and close any combined resize adorner.
        /// </summary>
        private void PanelCanvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AdornerCanvas adornerCanvas = e.Source as AdornerCanvas;
            if (adornerCanvas != null)
            {
                SelectionOp.Clear();
                _realTimeInteropService.HMISettingViewModelType = HMIWindowVM;
                

                HMIWindowVM.IsSelected = true;
                // Exact comparison: only Ctrl alone prevents arming. Ctrl+Shift or no modifier
                // still arms the frame selection.
                if (Keyboard.Modifiers != ModifierKeys.Control)
                {
                    _adornerValid = true;
                    _startPoint = e.GetPosition(adornerCanvas);
                }
                DisposeCombineResizeAdorner();
                adornerCanvas.Focus();
            }

            e.Handled = true;
        }

        private void PanelCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            if (_adornerValid && e.LeftButton == MouseButtonState.Pressed)
            {
                AdornerCanvas adornerCanvas = e.Source as AdornerCanvas;
                if (adornerCanvas != null)
                {
                    Point currentPoint = e.GetPosition(adornerCanvas);
                    // For example, start (10,10) and current (21,15) give an X distance of 11,
                    // which is more than 10, so the adorner is created.
                    if (System.Math.Abs(currentPoint.X - _startPoint.X) > _moveCreateAdornerLimit
                        || System.Math.Abs(currentPoint.Y - _startPoint.Y) > _moveCreateAdornerLimit)
                    {
                        // The adorner receives the canvas, the start point and the window's items,
                        // and is not stored in a field here.
                        new DesignerFrameSelectAdorner<HMIToolThumbnailViewModel>(adornerCanvas, _startPoint, HMIWindowVM.Items);
                    }
                }
            }
        }
        private void CanvasHost_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            Point tempPoint = e.GetPosition(sender as Canvas);
            // Stores the right-click point, in the host canvas's coordinates, on the window view
            // model for later use.
            this.HMIWindowVM.DropPosition = new DPoint(tempPoint.X, tempPoint.Y);
        }

        private void ItemContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            ContextMenu cMenu = sender as ContextMenu;

            if (cMenu != null)
            {
                // The label reads Lock when any selected tool is unlocked. With nothing selected,
                // or all selected tools locked, it reads UnLock.
                var selectedTool = HMIWindowVM.Items.Where(x => x.IsSelected).Where(p => !p.IsLocked).FirstOrDefault();
                // Assumes the lock entry is the last menu item; Last() throws if the list is
                // empty.
                var lockItem = HMIWindowVM.HMIToolMenuItems.Last();

                if (selectedTool == null)
                {
                    lockItem.Description = TranslateHelper.Translate("HMI.Item.UnLock");
                }
                else
                {
                    lockItem.Description = TranslateHelper.Translate("HMI.Item.Lock");
                }

                cMenu.DataContext = HMIWindowVM;
            }
        }
        #endregion

        private void HMIToolThumbnail_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Cleared so that a press on a tool never starts a frame selection on the canvas.
            _adornerValid = false;

            HMIToolThumbnail hMIToolThumbnail = sender as HMIToolThumbnail;
            
            if (hMIToolThumbnail != null)
            {
                HMIToolThumbnailViewModel hMIToolThumbnailViewModel = hMIToolThumbnail.DataContext as HMIToolThumbnailViewModel;
                if (hMIToolThumbnailViewModel != null)
                {
                    _realTimeInteropService.HMISettingViewModelType = hMIToolThumbnailViewModel;
                    // Ctrl toggles this tool's membership. Without Ctrl, an unselected tool
                    // replaces the selection, and an already selected one keeps the current
                    // multi-selection so a group can be dragged.
                    if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                    {
                        if (hMIToolThumbnailViewModel.IsSelected)
                        {
                            SelectionOp.Remove(hMIToolThumbnailViewModel);
                        }
                        else
                        {
                            SelectionOp.Add(hMIToolThumbnailViewModel);
                        }
                    }
                    else if (!hMIToolThumbnailViewModel.IsSelected)
                    {
                        SelectionOp.SetCurrentSelection(hMIToolThumbnailViewModel);
                    }
                    // SelectedItem is set only if the tool ends up selected after the toggle.
                    HMIWindowVM.SelectedItem = hMIToolThumbnailViewModel.IsSelected ? hMIToolThumbnailViewModel : null;
                    HMIWindowVM.IsSelected = false;
                    _realTimeInteropService.CurrentHMIToolViewModel = hMIToolThumbnailViewModel;
                    if (e.LeftButton == MouseButtonState.Pressed)
                    {
                        // Drag state is set only for a left press and is cleared again in
                        // MouseLeftButtonUp.
                        _hMIService.SetDragState(true);
                    }
                }
            }

            e.Handled = true;
        }
        private void HMIToolThumbnail_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clears the alignment guide parameters and the drag state set on mouse down.
            HMIWindowVM.AlignLineParameters = null;
            _hMIService.SetDragState(false);
        }
        private void HMIToolThumbnail_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            HMIToolThumbnailViewModel toolThumbnailVm = (sender as HMIToolThumbnail).DataContext as HMIToolThumbnailViewModel;
            HMIWindowViewModel hMIWindowViewModel = this.DataContext as HMIWindowViewModel;
            // Locked tools are left out, so they never join a combined resize.
            var selectedThiumbnails = hMIWindowViewModel.Items.Where(it => it.IsSelected && !it.IsLocked).ToList();

            if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
            {
                // Combined resize needs Shift, a click on a tool that is already selected, and at
                // least two selected unlocked tools.
                if (toolThumbnailVm.IsSelected && selectedThiumbnails.Count() > 1)
                {
                    AdornerCanvas currentCanvas = GetCurrentCanvas();
                    if (currentCanvas != null)
                    {
                        // Any earlier combined adorner is closed first, so only one exists at a
                        // time.
                        DisposeCombineResizeAdorner();

                        this._adornerLayer = AdornerLayer.GetAdornerLayer(currentCanvas);
                        if (this._adornerLayer != null)
                        {
                            hMIWindowViewModel.HMIToolResizeVm.ResizeType = ResizeType.Combine;

                            foreach (var item in selectedThiumbnails)
                            {
                                // Flagged tools leave SelectionHelp while combined;
                                // DisposeCombineResizeAdorner adds them back using this flag.
                                item.IsResizeCombined = true;
                                SelectionHelp.Instance.Remove(item);
                            }

                            // The adorner covers the smallest rectangle that encloses all combined
                            // tools.
                            this._combineResizeAdorner = new HMICombineResizeAdorner(currentCanvas, GetSelectedItemsMinRect(selectedThiumbnails), hMIWindowViewModel.HMIToolResizeVm);
                            this._combineResizeAdorner.FinishResize += CombineResizeAdorner_FinishResize;
                            this._adornerLayer.Add(this._combineResizeAdorner);
                            // Both handlers are removed again in DisposeCombineResizeAdorner.
                            this._combineResizeAdorner.IsVisibleChanged += CombineResizeAdorner_IsVisibleChanged;
                        }
                    }
                }
            }
        }

        private void CombineResizeAdorner_FinishResize(object sender, System.EventArgs e)
        {
            DisposeCombineResizeAdorner();
        }
        private void CombineResizeAdorner_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Closes the combined adorner once it becomes hidden.
            if (e.NewValue != null && !(bool)e.NewValue)
            {
                DisposeCombineResizeAdorner();
            }
        }

        /// <summary>
        /// For example, tools at (10,20) sized 30x40 and at (50,5) sized 20x10 give left 10, top 5,
        /// width max(40,70) - 10 = 60 and height max(60,15) - 5 = 55. An empty input gives an empty
        /// default Rect.
        /// </summary>
        private Rect GetSelectedItemsMinRect(IEnumerable<HMIToolThumbnailViewModel> selectedItems)
        {
            Rect rect = new Rect();
            if (selectedItems.Any())
            { 
                double left = selectedItems.Min(it => it.Left);
                double top = selectedItems.Min(it => it.Top);
                double width = selectedItems.Max(it => it.Left + it.Width) - left;
                double height = selectedItems.Max(it => it.Top + it.Height) - top;
                rect = new Rect(left, top, width, height);
            }
            return rect;
        }

        /// <summary>
        /// Sets the resize type back to single Resize, returns every flagged tool to SelectionHelp,
        /// unhooks the handlers and removes the adorner from its layer.
        /// </summary>
        private void DisposeCombineResizeAdorner()
        {
            if (_adornerLayer == null) 
                return;
            
            HMIWindowViewModel hMIWindowViewModel = this.DataContext as HMIWindowViewModel;

            if (hMIWindowViewModel != null)
            {
                hMIWindowViewModel.HMIToolResizeVm.ResizeType = ResizeType.Resize;
                
                foreach (var item in hMIWindowViewModel.Items.Where(it => it.IsResizeCombined))
                {
                    item.IsResizeCombined = false;
                    SelectionHelp.Instance.Add(item);
                }
            }

            if (this._combineResizeAdorner != null)
            {
                _combineResizeAdorner.FinishResize -= CombineResizeAdorner_FinishResize;
                _combineResizeAdorner.IsVisibleChanged -= CombineResizeAdorner_IsVisibleChanged;

                this._combineResizeAdorner.Dispose();
                this._adornerLayer.Remove(this._combineResizeAdorner);
            }
        }

        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            // Exact modifier comparison: with Ctrl alone, every key goes to HotKeyCommond and is
            // marked handled, even keys with no mapping.
            if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                HotKeyCommond(e.Key);
                e.Handled = true;
            }
            else if (this._handleKeys.Contains(e.Key))
            {
                HotKeyCommondEx(e.Key);
                e.Handled = true;
            }
            else if (Keyboard.Modifiers == ModifierKeys.Alt)
            {
                _hMIService.ClipToBounds = false;
            }
            
        }

        private void HotKeyCommond(Key key)
        {
            switch (key)
            {
                case Key.A:
                    {
                        // Adds every item to the selection, locked ones included.
                        foreach (var item in this.HMIWindowVM.Items)
                        {
                            SelectionHelp.Instance.Add(item);
                        }
                    }
                    break;

                case Key.C:
                    {
                        this.HMIWindowVM.CopyCommand.Execute(null);
                    }
                    break;

                case Key.S:
                    ZalnovioSaveHelper.Save();
                    break;

                case Key.V:
                    {
                        // Pastes at the pointer if it is over the canvas under the mouse;
                        // otherwise a default-constructed DPoint is passed.
                        DPoint dpoint = new DPoint();
                        var tempCanvas = GetCurrentCanvas();
                        if (tempCanvas != null && tempCanvas.IsMouseOver)
                        {
                            Point tempPoint = Mouse.GetPosition(tempCanvas);
                            dpoint = new DPoint(tempPoint.X, tempPoint.Y);
                        }

                        this.HMIWindowVM.PasteCommand.Execute(dpoint);
                    }
                    break;

                case Key.Z:
                    // Undo and redo go through the designer toolbar and are skipped when there is
                    // no HMIDesigner ancestor.
                    this.HMIDesignerVM?.ToolBarViewModel.UndoCommand.Execute(null);
                    break;

                case Key.Y:
                    this.HMIDesignerVM?.ToolBarViewModel.RedoCommand.Execute(null);
                    break;
            }
        }

        private void HotKeyCommondEx(Key key)
        {
            switch (key)
            {
                case Key.Delete:
                    this.HMIWindowVM?.DeleteCommand.Execute(null);
                    break;

                case Key.Left:
                    this.HMIWindowVM.SetToolHorizontalShift(-this._shift);
                    break;

                case Key.Right:
                    this.HMIWindowVM.SetToolHorizontalShift(this._shift);
                    break;

                case Key.Up:
                    this.HMIWindowVM.SetToolVerticalShift(-this._shift);
                    break;

                case Key.Down:
                    this.HMIWindowVM.SetToolVerticalShift(this._shift);
                    break;
            }
        }

        /// <summary>
        /// Hit-tests this control at the pointer and returns the topmost AdornerCanvas, or null
        /// when the pointer is not over one.
        /// </summary>
        private AdornerCanvas GetCurrentCanvas()
        {
            AdornerCanvas adornerCanvas = null;
            VisualTreeHelper.HitTest(this, null, p =>
            {
                HitTestResultBehavior hitResult = HitTestResultBehavior.Continue;

                AdornerCanvas tempCanvas = p.VisualHit as AdornerCanvas;
                if (tempCanvas != null)
                {
                    hitResult = HitTestResultBehavior.Stop;
                    adornerCanvas = tempCanvas;
                }
                return hitResult;
            },
            new PointHitTestParameters(Mouse.GetPosition(this)));
            return adornerCanvas;
        }


        /// <summary>
        /// Read from DataContext on every access; null when DataContext is not an
        /// HMIWindowViewModel.
        /// </summary>
        private HMIWindowViewModel HMIWindowVM
        {
            get
            {
                return this.DataContext as HMIWindowViewModel;
            }
        }
        private SelectionHelp SelectionOp
        {
            get
            {
                return SelectionHelp.Instance;
            }
        }
        /// <summary>
        /// Cache for HMIDesignerVM, filled on the first access that finds a designer.
        /// </summary>
        private HMIDesignerViewModel _hMIDesignerVM;
        /// <summary>
        /// Looks up the nearest HMIDesigner ancestor's view model and caches it once found; until
        /// then, each access looks again.
        /// </summary>
        private HMIDesignerViewModel HMIDesignerVM
        {
            get
            {
                if (_hMIDesignerVM == null)
                {
                    HMIDesigner hMIDesigner = this.ParentOfType<HMIDesigner>();
                    _hMIDesignerVM = hMIDesigner?.DataContext as HMIDesignerViewModel;
                }
                return _hMIDesignerVM;
            }
        }
        /// <summary>
        /// True only when Alt is the sole modifier held.
        /// </summary>
        private bool IsPressedAlt
        {
            get
            {
                return System.Windows.Input.Keyboard.Modifiers == ModifierKeys.Alt;
            }
        }
    }
}
