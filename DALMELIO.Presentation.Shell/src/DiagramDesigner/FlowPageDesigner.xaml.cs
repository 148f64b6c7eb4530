/*
 * Hosts a zoomable, pannable canvas of diagram items and turns mouse, keyboard and context-menu
 * input into view changes or into commands supplied by the host. Zoom and scroll position live in
 * the CanvasScale and ScrollViewerOffset dependency properties, and the zoom, fit and pan code
 * moves the view by writing to them. Loaded caches the named canvas and scroll viewer, moves
 * keyboard focus to the canvas and subscribes to the IZalnovioService events; Unloaded removes
 * those subscriptions. Most input handlers do nothing until that cache is filled. When the service
 * raises its saving event on a non-group page, the view is refitted, rendered to a PNG in the
 * service's WorkFolder, and then restored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using DALMELIO.Core;
using DALMELIO.Core.DataTypes;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.Controls.CustomControls;
using DALMELIO.Presentation.Shell.Common;
using DALMELIO.Presentation.ViewModels.AtomSetting.Module;
using DALMELIO.Presentation.ViewModels.DiagramDesigner;
using DALMELIO.Presentation.ViewModels.DiagramDesigner.AtomMenu;
using DALMELIO.Presentation.ViewModels.StartPage;
using DALMELIO.Services.SystemServices;
using DALMELIO.Windows.Infrastructure.Utilities;

namespace DALMELIO.Presentation.Shell.UserControls.DiagramDesigner
{
    public partial class FlowPageDesigner
    {

        /// <summary>
        /// The zoom, fit and pan code moves the viewer by writing this property and its vertical
        /// partner. Shift+wheel is the exception and calls the ScrollViewer's line methods
        /// directly.
        /// </summary>
        public static readonly DependencyProperty ScrollViewerHorizontalOffsetProperty =
            DependencyProperty.Register("ScrollViewerHorizontalOffset", typeof(double),
                typeof(FlowPageDesigner), new PropertyMetadata(0.0));

        public static readonly DependencyProperty ScrollViewerVerticalOffsetProperty =
            DependencyProperty.Register("ScrollViewerVerticalOffset", typeof(double),
                typeof(FlowPageDesigner), new PropertyMetadata(0.0));

        /// <summary>
        /// Canvas zoom factor, 1 by default. Wheel and step zoom keep it between the CanvasScaleMin
        /// and CanvasScaleMax resources (fallbacks 0.2 and 2). FitScreen only caps it at 1 and sets
        /// no lower bound.
        /// </summary>
        public static readonly DependencyProperty CanvasScaleXProperty =
            DependencyProperty.Register("CanvasScaleX", typeof(double), typeof(FlowPageDesigner),
                new PropertyMetadata(1.0));

        public static readonly DependencyProperty CanvasScaleYProperty =
            DependencyProperty.Register("CanvasScaleY", typeof(double), typeof(FlowPageDesigner),
                new PropertyMetadata(1.0));

        /// <summary>
        /// Item view models shown on the canvas. Loaded searches them for an AtomThumbnailViewModel
        /// when a group page has a pending atom to fit.
        /// </summary>
        public static readonly DependencyProperty DesignerItemsProperty =
            DependencyProperty.Register("DesignerItems", typeof(IEnumerable), typeof(FlowPageDesigner));

        public static readonly DependencyProperty ItemMenuItemsProperty =
            DependencyProperty.Register("ItemMenuItems", typeof(IEnumerable), typeof(FlowPageDesigner));

        public static readonly DependencyProperty AlignmentMenuItemsProperty =
            DependencyProperty.Register("AlignmentMenuItems", typeof(IEnumerable), typeof(FlowPageDesigner));

        /// <summary>
        /// False means selection mode and true means pan mode. The change callback swaps the canvas
        /// cursor, and mouse move pans only while this is true. Space, press-and-hold and the
        /// context menu all toggle it.
        /// </summary>
        public static readonly DependencyProperty IsMoveCursorProperty =
            DependencyProperty.Register("IsMoveCursor", typeof(bool), typeof(FlowPageDesigner),
                new PropertyMetadata(false, OnIsMoveCursorChanged));

        public static readonly DependencyProperty IsAutoAlignmentProperty =
            DependencyProperty.Register("IsAutoAlignment", typeof(bool), typeof(FlowPageDesigner),
                new PropertyMetadata(false));

        /// <summary>
        /// Raised at the end of every canvas left press, after the drag and hold state has been
        /// recorded, and bubbles up from this control.
        /// </summary>
        public static readonly RoutedEvent HostCanvasMouseLeftButtonDownEvent =
            EventManager.RegisterRoutedEvent("HostCanvasMouseLeftButtonDown", RoutingStrategy.Bubble,
                typeof(RoutedEventHandler), typeof(FlowPageDesigner));

        public event RoutedEventHandler HostCanvasMouseLeftButtonDown
        {
            add => AddHandler(HostCanvasMouseLeftButtonDownEvent, value);
            remove => RemoveHandler(HostCanvasMouseLeftButtonDownEvent, value);
        }

        /// <summary>
        /// Raised on a canvas right press after the press point has been stored as the anchor for
        /// the Paste and Add Note menu items.
        /// </summary>
        public static readonly RoutedEvent HostCanvasMouseRightButtonDownEvent =
            EventManager.RegisterRoutedEvent("HostCanvasMouseRightButtonDown", RoutingStrategy.Bubble,
                typeof(RoutedEventHandler), typeof(FlowPageDesigner));

        public event RoutedEventHandler HostCanvasMouseRightButtonDown
        {
            add => AddHandler(HostCanvasMouseRightButtonDownEvent, value);
            remove => RemoveHandler(HostCanvasMouseRightButtonDownEvent, value);
        }

        /// <summary>
        /// Raised when a displayed item is right-clicked. Its args carry the clicked element as
        /// their parameter.
        /// </summary>
        public static readonly RoutedEvent ItemMouseRightButtonDownEvent =
            EventManager.RegisterRoutedEvent("ItemMouseRightButtonDown", RoutingStrategy.Bubble,
                typeof(ParameterRoutedEventHandler), typeof(FlowPageDesigner));

        public event ParameterRoutedEventHandler ItemMouseRightButtonDown
        {
            add => AddHandler(ItemMouseRightButtonDownEvent, value);
            remove => RemoveHandler(ItemMouseRightButtonDownEvent, value);
        }

        /// <summary>
        /// Handler shape for events whose args carry one extra object, here the item that was
        /// right-clicked.
        /// </summary>
        public delegate void ParameterRoutedEventHandler(object sender, ParameterRoutedEventArgs e);

        /// <summary>
        /// These command properties are set by the host. Shortcuts and menu items call them with ?.
        /// so a command left unset is silently skipped.
        /// </summary>
        public static readonly DependencyProperty SelectAllCommandProperty =
            DependencyProperty.Register("SelectAllCommand", typeof(ICommand), typeof(FlowPageDesigner));

        public ICommand SelectAllCommand
        {
            get => (ICommand)GetValue(SelectAllCommandProperty);
            set => SetValue(SelectAllCommandProperty, value);
        }

        public static readonly DependencyProperty CopyCommandProperty =
            DependencyProperty.Register("CopyCommand", typeof(ICommand), typeof(FlowPageDesigner));

        public ICommand CopyCommand
        {
            get => (ICommand)GetValue(CopyCommandProperty);
            set => SetValue(CopyCommandProperty, value);
        }

        public static readonly DependencyProperty PasteCommandProperty =
            DependencyProperty.Register("PasteCommand", typeof(ICommand), typeof(FlowPageDesigner));

        public ICommand PasteCommand
        {
            get => (ICommand)GetValue(PasteCommandProperty);
            set => SetValue(PasteCommandProperty, value);
        }

        public static readonly DependencyProperty RemoveCommandProperty =
            DependencyProperty.Register("RemoveCommand", typeof(ICommand), typeof(FlowPageDesigner));

        public ICommand RemoveCommand
        {
            get => (ICommand)GetValue(RemoveCommandProperty);
            set => SetValue(RemoveCommandProperty, value);
        }

        public static readonly DependencyProperty RenameAtomCommandProperty =
            DependencyProperty.Register("RenameAtomCommand", typeof(ICommand), typeof(FlowPageDesigner));

        public ICommand RenameAtomCommand
        {
            get => (ICommand)GetValue(RenameAtomCommandProperty);
            set => SetValue(RenameAtomCommandProperty, value);
        }

        /// <summary>
        /// Executed with a DPoint in canvas coordinates: the last press point from the menu, or the
        /// control's centre from the note button.
        /// </summary>
        public static readonly DependencyProperty AddNoteCommandProperty =
            DependencyProperty.Register("AddNoteCommand", typeof(ButtonCommand), typeof(FlowPageDesigner));

        public ButtonCommand AddNoteCommand
        {
            get => (ButtonCommand)GetValue(AddNoteCommandProperty);
            set => SetValue(AddNoteCommandProperty, value);
        }

        public static readonly DependencyProperty ExpandNotesCommandProperty =
            DependencyProperty.Register("ExpandNotesCommand", typeof(ButtonCommand), typeof(FlowPageDesigner));

        public ButtonCommand ExpandNotesCommand
        {
            get => (ButtonCommand)GetValue(ExpandNotesCommandProperty);
            set => SetValue(ExpandNotesCommandProperty, value);
        }

        public static readonly DependencyProperty CollapseNotesCommandProperty =
            DependencyProperty.Register("CollapseNotesCommand", typeof(ButtonCommand), typeof(FlowPageDesigner));

        public ButtonCommand CollapseNotesCommand
        {
            get => (ButtonCommand)GetValue(CollapseNotesCommandProperty);
            set => SetValue(CollapseNotesCommandProperty, value);
        }

        public static readonly DependencyProperty UndoCommandProperty =
            DependencyProperty.Register("UndoCommand", typeof(ICommand), typeof(FlowPageDesigner));

        public ICommand UndoCommand
        {
            get => (ICommand)GetValue(UndoCommandProperty);
            set => SetValue(UndoCommandProperty, value);
        }

        public static readonly DependencyProperty RedoCommandProperty =
            DependencyProperty.Register("RedoCommand", typeof(ICommand), typeof(FlowPageDesigner));

        public ICommand RedoCommand
        {
            get => (ICommand)GetValue(RedoCommandProperty);
            set => SetValue(RedoCommandProperty, value);
        }

        /// <summary>
        /// Context menu for the empty canvas. The constructor replaces this instance through
        /// InitCanvasMenuItems, and the Run and Cursor entries are later found by Tag and edited in
        /// place.
        /// </summary>
        private ObservableCollection<MenuItemViewModelBase> _canvasMenuItems =
            new ObservableCollection<MenuItemViewModelBase>();

        private IMainPageService _mainPageService;

        /// <summary>
        /// Fallback size. The constructor overwrites it with the DiagramDesigner CanvasWidth
        /// resource, which uses the same fallback.
        /// </summary>
        private double _canvasWidth = 15000;

        /// <summary>
        /// Plain field wrapper with no change notification; setting it only stores the number.
        /// </summary>
        public double CanvasWidth
        {
            get => _canvasWidth;
            set => _canvasWidth = value;
        }

        private double _canvasHeight = 10000;

        public double CanvasHeight
        {
            get => _canvasHeight;
            set => _canvasHeight = value;
        }

        public ObservableCollection<MenuItemViewModelBase> CanvasMenuItems
        {
            get => _canvasMenuItems;
            set => _canvasMenuItems = value;
        }

        public double ScrollViewerHorizontalOffset
        {
            get => (double)GetValue(ScrollViewerHorizontalOffsetProperty);
            set => SetValue(ScrollViewerHorizontalOffsetProperty, value);
        }

        public double ScrollViewerVerticalOffset
        {
            get => (double)GetValue(ScrollViewerVerticalOffsetProperty);
            set => SetValue(ScrollViewerVerticalOffsetProperty, value);
        }

        public double CanvasScaleX
        {
            get => (double)GetValue(CanvasScaleXProperty);
            set => SetValue(CanvasScaleXProperty, value);
        }

        public double CanvasScaleY
        {
            get => (double)GetValue(CanvasScaleYProperty);
            set => SetValue(CanvasScaleYProperty, value);
        }

        public IEnumerable DesignerItems
        {
            get => (IEnumerable)GetValue(DesignerItemsProperty);
            set => SetValue(DesignerItemsProperty, value);
        }

        public IEnumerable ItemMenuItems
        {
            get => (IEnumerable)GetValue(ItemMenuItemsProperty);
            set => SetValue(ItemMenuItemsProperty, value);
        }

        public IEnumerable AlignmentMenuItems
        {
            get => (IEnumerable)GetValue(AlignmentMenuItemsProperty);
            set => SetValue(AlignmentMenuItemsProperty, value);
        }

        public bool IsMoveCursor
        {
            get => (bool)GetValue(IsMoveCursorProperty);
            set => SetValue(IsMoveCursorProperty, value);
        }

        public bool IsAutoAlignment
        {
            get => (bool)GetValue(IsAutoAlignmentProperty);
            set => SetValue(IsAutoAlignmentProperty, value);
        }

        //挂载画布
        private ScrollViewer _scrollViewer;

        /// <summary>
        /// Cached host canvas, found by name in the visual tree. Handlers check it for null and do
        /// nothing before Loaded or GetHostCanvas has filled it.
        /// </summary>
        private Canvas _canvas;
        private IZalnovioService _zalnovioService;

        /// <summary>
        /// Reference point for panning. Each pan move scrolls by the distance from this point and
        /// then resets it, so every move event scrolls only by its own increment.
        /// </summary>
        private Point _moveStartPoint;

        /// <summary>
        /// Set by a canvas left press and cleared by left release, right press and item
        /// context-menu opening. This keeps a menu click from turning into a frame selection or a
        /// pan.
        /// </summary>
        private bool _isMouseLeftButtonDown;
        /// <summary>
        /// Canvas point of the last left or right press. It anchors frame selection, menu Paste,
        /// Add Note and Ctrl+V; Ctrl+V treats (0,0) as meaning no press yet.
        /// </summary>
        private Point _mouseLeftClickPoint;
        /// <summary>
        /// Field initializers such as _runTag have already run, so the menu tags are set. The menu
        /// is built while IsMoveCursor still has its default of false. Service events are
        /// subscribed later in Loaded, not here.
        /// </summary>
        public FlowPageDesigner()
        {
            InitializeComponent();
            _canvasWidth = ResourceManager.GetValue("DiagramDesigner", "CanvasWidth", 15000);
            _canvasHeight = ResourceManager.GetValue("DiagramDesigner", "CanvasHeight", 10000);
            _zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            _mainPageService = ServiceManager.Instance.GetService<IMainPageService>();
            InitCanvasMenuItems();
        }

        /// <summary>
        /// Looks up the Canvas named canvasHost below this control on first use. A null result is
        /// not cached, so the next call searches again.
        /// </summary>
        public Canvas GetHostCanvas()
        {
            if (_canvas == null)
            {
                _canvas = DALMELIO.Windows.Infrastructure.Utilities.Utility.FindVisualChild<Canvas>(this, "canvasHost");
            }

            return _canvas;
        }

        /// <summary>
        /// Same lazy lookup for the ScrollViewer named svHost.
        /// </summary>
        public ScrollViewer GetHostScrolViewer()
        {
            if (_scrollViewer == null)
            {
                _scrollViewer = DALMELIO.Windows.Infrastructure.Utilities.Utility.FindVisualChild<ScrollViewer>(this, "svHost");
            }

            return _scrollViewer;
        }

        /// <summary>
        /// 画布的右键菜单初始化
        /// </summary>
        private void InitCanvasMenuItems()
        {
            // Each Command wraps a private handler further down. KeyGestureText is only shown in
            // the menu; the matching shortcuts are handled separately in Designer_OnKeyDown.
            _canvasMenuItems = new ObservableCollection<MenuItemViewModelBase>();

            // Tagged with _runTag so ZalnovioService_OnStatusChanged can find this entry and swap
            // it between Run and Stop.
            _canvasMenuItems.Add(new MenuItemViewModel
            {
                Description = "Atom.Designer.MenuItem.Run",
                KeyGestureText = "F5",
                Command = new Command("Run", MenuItem_OnRun),
                Icon = IconEnum.Run,
                Tag = _runTag
            });
            _canvasMenuItems.Add(new MenuItemViewModel
            {
                Description = "Atom.Designer.MenuItem.Paste",
                KeyGestureText = "Ctrl+V",
                Command = new Command("Paste", MenuItem_OnPaste),
                Icon = IconEnum.ClipboardData
            });

            _canvasMenuItems.Add(new MenuSeparatorViewModel());

            _canvasMenuItems.Add(new MenuItemViewModel
            {
                Description = "Atom.Designer.MenuItem.Zoomin",
                KeyGestureText = "Ctrl++",
                Command = new Command("Zoomin", MenuItem_OnZoomin),
                Icon = IconEnum.ZoomIn
            });
            _canvasMenuItems.Add(new MenuItemViewModel
            {
                Description = "Atom.Designer.MenuItem.Zoomout",
                KeyGestureText = "Ctrl+-",
                Command = new Command("Zoomout", MenuItem_OnZoomout),
                Icon = IconEnum.ZoomOut
            });
            _canvasMenuItems.Add(new MenuItemViewModel
            {
                Description = "Atom.Designer.MenuItem.Fit",
                KeyGestureText = "Ctrl+0",
                Command = new Command("FitScreen", MenuItem_OnFitScreen),
                Icon = IconEnum.FitSelection
            });
            _canvasMenuItems.Add(new MenuItemViewModel
            {
                Description = "Atom.Designer.MenuItem.Reset",
                KeyGestureText = "Ctrl+1",
                Command = new Command("ResetSize", MenuItem_OnResetSize),
                Icon = IconEnum.ActualSizeZoom
            });

            _canvasMenuItems.Add(new MenuSeparatorViewModel());

            _canvasMenuItems.Add(new MenuItemViewModel
            {
                Description = "Atom.Designer.MenuItem.AddNote",
                Command = new Command("AddNote", MenuItem_OnAddNote),
                Icon = IconEnum.PostIt
            });

            _canvasMenuItems.Add(new MenuSeparatorViewModel());

            // The text and icon name the mode a click will switch to. Because IsMoveCursor is
            // false here, the entry starts as Move with the hand icon.
            _canvasMenuItems.Add(new MenuItemViewModel
            {
                Description = IsMoveCursor ? "Atom.Designer.MenuItem.Select" : "Atom.Designer.MenuItem.Move",
                Command = new Command("SwitchCursor", MenuItem_OnSwitchCursor),
                Icon = IsMoveCursor ? IconEnum.MouseArrow : IconEnum.HandMode,
                Tag = _cursorTag
            });
        }
        /// <summary>
        /// Subscribed only on non-group pages. The PNG path replaces ".vpsx" in the project path
        /// with ".png", so "flow.vpsx" becomes "flow.png". ScreenShotMode falls back to Speed, and
        /// any value other than the two checked takes no snapshot.
        /// </summary>
        private void _zalnovioService_ZalnovioSaving(object sender, EventArgs e)
        {
            IHMIService hmiService = ServiceManager.Instance.GetService<IHMIService>();

            string savePath = _zalnovioService.ZalnovioFilePath.Replace(".vpsx", ".png");
            string screenShotMode = ServiceManager.Instance.GetService<ISystemSettingManager>().GetParameterValue<string>("ScreenShotMode", "ScreenShotMode.Speed");
            if (screenShotMode == "ScreenShotMode.Speed")
            {
                CaptureAndSaveControlSnapshotHighSpeed(savePath);
            }
            else if (screenShotMode == "ScreenShotMode.Resolution")
            {
                CaptureAndSaveControlSnapshotHightResolution(savePath);
            }
        }

        /// <summary>
        /// Returns the first MenuItemViewModel whose Tag equals tag. Separators fail the type test
        /// and are skipped, and null comes back when nothing matches.
        /// </summary>
        private MenuItemViewModelBase GetItem(string tag)
        {
            return _canvasMenuItems.FirstOrDefault(m => m is MenuItemViewModel && tag.Equals((m as MenuItemViewModel).Tag));
        }

        /// <summary>
        /// Every status other than Running shows Run. Each change installs a new Command instance
        /// rather than reusing the old one, and nothing happens if no entry carries _runTag.
        /// </summary>
        private void ZalnovioService_OnStatusChanged(object sender, EventArgs e)
        {
            MenuItemViewModelBase vm = GetItem(_runTag);
            if (vm != null)
            {
                MenuItemViewModel item = vm as MenuItemViewModel;
                if (_zalnovioService.Status == RunningStatus.Running)
                {
                    item.Description = "Atom.Designer.MenuItem.Stop";
                    item.Icon = IconEnum.Stop;
                    item.KeyGestureText = "Shift+F5";
                    item.Command = new Command("Stop", MenuItem_OnStop);
                }
                else
                {
                    item.Description = "Atom.Designer.MenuItem.Run";
                    item.Icon = IconEnum.Run;
                    item.KeyGestureText = "F5";
                    item.Command = new Command("Run", MenuItem_OnRun);
                }
            }
        }

        /// <summary>
        /// IsMove 状态变更时调用
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnIsMoveCursorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Runs on every change, whether from Space, press-and-hold or the menu. The cursor is
            // set on the canvas, so it changes only while the pointer is over the canvas.
            FlowPageDesigner designer = d as FlowPageDesigner;
            if (designer != null)
            {
                designer.GetHostCanvas().Cursor = (bool)e.NewValue ? Cursors.Hand : Cursors.Arrow;
            }
        }

        /// <summary>
        /// 鼠标滚轮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CanvasHost_OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Without Ctrl or Shift the event is left unhandled, so normal scrolling goes on.
            // Ctrl-zoom keeps the canvas point under the pointer fixed by adding point × scale
            // change to each offset. Example: pointer at canvas X 500, delta 120 gives scale 1 →
            // 1.24 (120 × 0.002), and the horizontal offset grows by 500 × 0.24 = 120.
            if (_canvas != null && _scrollViewer != null)
            {
                //ctrl+滚轮操作操作画布的缩放
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    Point oldPoint = e.GetPosition(_canvas);
                    double oldScaleX = CanvasScaleX;
                    double oldScaleY = CanvasScaleY;
                    CanvasScaleX = SetCanavsScale(true, e.Delta);
                    CanvasScaleY = SetCanavsScale(false, e.Delta);
                    ScrollViewerHorizontalOffset += oldPoint.X * (CanvasScaleX - oldScaleX);
                    ScrollViewerVerticalOffset += oldPoint.Y * (CanvasScaleY - oldScaleY);
                    e.Handled = true;
                }
                //shift+滚轮水平滚动条滚动
                else if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                {
                    // Scrolls one line per wheel event: right for a positive delta, left for a
                    // negative one. In pan mode the event is left unhandled.
                    if (!IsMoveCursor && _scrollViewer != null && _canvas != null)
                    {
                        if (e.Delta > 0)
                        {
                            _scrollViewer.LineRight();
                        }
                        else
                        {
                            _scrollViewer.LineLeft();
                        }
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// 设置画布的缩放
        /// </summary>
        /// <param name="isX"></param>
        /// <param name="delta"></param>
        /// <returns></returns>
        private double SetCanavsScale(bool isX, double delta)
        {
            // Adds delta × CanvasScaleDelta to the current scale of the chosen axis, then clamps
            // it to [CanvasScaleMin, CanvasScaleMax]. Example: at 0.3 a delta of -120 gives 0.06,
            // which clamps up to 0.2.
            double minScale = ResourceManager.GetValue("DiagramDesigner", "CanvasScaleMin", 0.2);
            int maxScale = ResourceManager.GetValue("DiagramDesigner", "CanvasScaleMax", 2);
            double perDeltaRate = ResourceManager.GetValue("DiagramDesigner", "CanvasScaleDelta", 0.002);

            double tempScale = delta * perDeltaRate + (isX ? CanvasScaleX : CanvasScaleY);
            tempScale = tempScale < minScale ? minScale : tempScale;
            tempScale = tempScale > maxScale ? maxScale : tempScale;
            return tempScale;
        }

        /// <summary>
        /// True only when Space entered pan mode, so releasing Space leaves pan mode only if Space
        /// started it.
        /// </summary>
        private bool _isSpaceMoving;        //是否空格移动
        /// <summary>
        /// Press-and-hold timer. It is created once and reused; Tick is attached on each press and
        /// detached on stop, so handlers never pile up.
        /// </summary>
        private DispatcherTimer _pressedMovingTimer;

        /// <summary>
        /// True while pan mode was entered by holding the left button still; left release ends it.
        /// </summary>
        private bool _isPressedMoving;      //是否按住移动
        /// <summary>
        /// Press point that the hold timer compares with the current mouse position.
        /// </summary>
        private Point _pressedPoint;        //按住时时的起始点

        /// <summary>
        /// 鼠标移动响应事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CanvasHost_OnMouseMove(object sender, MouseEventArgs e)
        {
            // Scroll offsets are in scaled units, so a canvas-space move is multiplied by the
            // scale; at scale 2, dragging 10 canvas units scrolls 20. UpdateLayout applies the new
            // offset before the reference is re-read relative to the moved canvas. Without that,
            // the next move would count the scroll itself as mouse movement.
            if (IsMoveCursor)
            {
                //移动画布
                if (_isMouseLeftButtonDown && _scrollViewer != null && _canvas != null)
                {
                    Point tempPoint = e.GetPosition(_canvas);
                    double changeX = tempPoint.X - _moveStartPoint.X;
                    double changeY = tempPoint.Y - _moveStartPoint.Y;
                    ScrollViewerVerticalOffset -= changeY * CanvasScaleX;
                    ScrollViewerHorizontalOffset -= changeX * CanvasScaleY;
                    _scrollViewer.UpdateLayout();
                    _moveStartPoint = e.GetPosition(_canvas);
                }
            }
            else
            {
                //按下鼠标左键，移动鼠标时，绘制出框选图形
                if (_isMouseLeftButtonDown && _canvas != null && e.LeftButton == MouseButtonState.Pressed)
                {
                    // Frame selection starts only from the bare canvas, not from an item, and only
                    // after the pointer has moved more than 10 units on either axis. Example:
                    // press at (100,100), move to (105,112) starts it because Y moved 12.
                    if (e.Source is Canvas)
                    {
                        Point position = e.GetPosition(_canvas);
                        if (Math.Abs(position.X - _mouseLeftClickPoint.X) > 10 ||
                            Math.Abs(position.Y - _mouseLeftClickPoint.Y) > 10)//移动大于10像素才显示选择块
                        {

                            new DesignerFrameSelectAdorner<DesignerCompositionViewModel>(_canvas,
                                _mouseLeftClickPoint, (DataContext as DiagramDesignerViewModel).Items);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 一段时间间隔后，将成为移动模式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MovingTimer_OnTick(object sender, EventArgs e)
        {
            // Pan mode starts only if Space is up, no hold-pan is active, and the pointer is
            // exactly where it was pressed. Any movement, however small, keeps select mode and the
            // timer keeps ticking until release. Capturing the mouse keeps pan moves and the
            // release arriving at the canvas even when the pointer leaves it.
            if (_pressedMovingTimer != null)
            {
                //移动和按下未移动
                if (!Keyboard.IsKeyDown(Key.Space) &&
                    _canvas != null && _pressedPoint == Mouse.GetPosition(_canvas) && !_isPressedMoving)//空格未按下，鼠标未移动
                {
                    StopPressedMovingTimer();
                    IsMoveCursor = true;
                    _isPressedMoving = true;
                    if (!_canvas.IsMouseCaptured)
                    {
                        _canvas.CaptureMouse();
                    }
                    _canvas.Cursor = Cursors.Hand;
                }
            }
        }
        /// <summary>
        /// Keeps the timer instance for reuse. On a timer that is already stopped, this stops
        /// nothing and removing the unattached handler has no effect.
        /// </summary>
        private void StopPressedMovingTimer()
        {
            if (_pressedMovingTimer != null)
            {
                _pressedMovingTimer.Stop();
                _pressedMovingTimer.Tick -= MovingTimer_OnTick;
            }
        }
        /// <summary>
        /// 鼠标左键按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CanvasHost_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Detaching before attaching leaves exactly one Tick handler however many presses
            // occur. The interval is read only when the timer is first created. The routed event
            // is raised even when the canvas is not cached yet.
            if (_canvas != null)
            {
                _isMouseLeftButtonDown = true;

                if (!IsMoveCursor)
                {
                    StopPressedMovingTimer();
                    if (_pressedMovingTimer == null)
                    {
                        _pressedMovingTimer = new DispatcherTimer
                        {
                            // 设置定时器间隔为 n s
                            Interval = new TimeSpan(0, 0, 0, 0,
                                ResourceManager.GetValue("DiagramDesigner",
                                    "PressToMoveInterval", 300))
                        };
                    }
                    _pressedMovingTimer.Tick += MovingTimer_OnTick;
                    _pressedMovingTimer.Start();
                }

                _moveStartPoint = e.GetPosition(_canvas);
                _pressedPoint = e.GetPosition(_canvas);
                _mouseLeftClickPoint = e.GetPosition(_canvas);
            }

            var mouseLeftButtonDown = new RoutedEventArgs(HostCanvasMouseLeftButtonDownEvent, this);
            RaiseEvent(mouseLeftButtonDown);
        }

        /// <summary>
        /// 画布鼠标左键弹起时释放鼠标的操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CanvasHost_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releases the capture taken by hold-pan. Pan mode is reverted only when it came from
            // a hold, so pan mode set by the menu or by Space survives the release. Unlike the
            // press, this raises no routed event.
            if (_canvas != null)
            {
                StopPressedMovingTimer();

                _isMouseLeftButtonDown = false;
                if (_canvas.IsMouseCaptured)
                {
                    _canvas.ReleaseMouseCapture();
                }

                if (_isPressedMoving)
                {
                    _isPressedMoving = false;
                    IsMoveCursor = false;
                    _canvas.Cursor = Cursors.Arrow;
                }
            }
        }

        /// <summary>
        /// 鼠标右键按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CanvasHost_OnMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clearing the left-press flag stops a pending drag from continuing. The point stored
            // here is what the Paste and Add Note menu entries use.
            _isMouseLeftButtonDown = false;
            _mouseLeftClickPoint = e.GetPosition(_canvas);
            var mouseLeftButtonDown = new RoutedEventArgs(HostCanvasMouseRightButtonDownEvent, this);
            RaiseEvent(mouseLeftButtonDown);
        }

        /// <summary>
        /// Marking the event handled keeps handlers further along the route that skip handled
        /// events from also treating this click as a canvas click.
        /// </summary>
        private void DisplayItem_OnMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            ParameterRoutedEventArgs tempEvent = new ParameterRoutedEventArgs(ItemMouseRightButtonDownEvent, this, sender);
            RaiseEvent(tempEvent);
            e.Handled = true;
        }

        /// <summary>
        /// Clears the press flag so moves while a menu is open neither pan nor frame-select.
        /// </summary>
        private void DisplayItem_OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            _isMouseLeftButtonDown = false;
        }

        /// <summary>
        /// 适应屏幕
        /// </summary>
        public void FitScreen(Rect maxRect)
        {
            // Needs at least one canvas child. The rect is scaled by the current zoom, and 12 is
            // taken off each window side that shows a scrollbar. Whichever axis limits the fit
            // sets a uniform scale, capped at 1 so small diagrams are not enlarged. Example: rect
            // 2000×500 at scale 1 in a 1000×800 window gives 4 > 1.25, so width limits and the
            // scale becomes 0.5.
            if (_scrollViewer != null && _canvas != null && _canvas.Children.Count > 0)
            {
                double scaleX = CanvasScaleX;
                double scaleY = CanvasScaleY;
                double maxLeft = maxRect.Left;
                double maxTop = maxRect.Top;
                double maxRight = maxRect.Right;
                double maxBottom = maxRect.Bottom;
                double maxWidth = (maxRight - maxLeft) * scaleX;//缩放后图元总宽度
                double maxHeight = (maxBottom - maxTop) * scaleY;//缩放后图元总高度
                double winWidth = _scrollViewer.ActualWidth - (_scrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible ? 12 : 0);
                double winHeight = _scrollViewer.ActualHeight - (_scrollViewer.ComputedHorizontalScrollBarVisibility == Visibility.Visible ? 12 : 0);

                // Content is relatively wider than the window, so the window width decides the
                // scale.
                if (maxWidth / maxHeight > winWidth / winHeight)
                {
                    double tempScale = winWidth / maxWidth;
                    CanvasScaleX = CanvasScaleY = tempScale * scaleX;
                    if (CanvasScaleX > 1)
                    {
                        CanvasScaleX = CanvasScaleY = 1;
                        tempScale = (1 / scaleY);
                    }
                    //限制X方向，现在算法是正常的
                    double offsetX = maxLeft * CanvasScaleX + (maxWidth * tempScale - _scrollViewer.ActualWidth) / 2;
                    //限制Y方向
                    double offsetY = Math.Abs(maxHeight * tempScale - _scrollViewer.ActualHeight) / 2 - maxTop * CanvasScaleY;

                    ScrollViewerHorizontalOffset = offsetX;
                    ScrollViewerVerticalOffset = -offsetY;
                    return;
                }
                else
                {
                    // Content is relatively taller than or equal to the window, so the window
                    // height decides the scale.
                    double tempScale = winHeight / maxHeight;
                    CanvasScaleX = CanvasScaleY = tempScale * scaleY;
                    if (CanvasScaleY > 1)
                    {
                        CanvasScaleX = CanvasScaleY = 1;
                        tempScale = (1 / scaleY);
                    }
                    double offsetX = Math.Abs(maxWidth * tempScale - _scrollViewer.ActualWidth) / 2 - maxLeft * CanvasScaleX;
                    double offsetY = maxTop * CanvasScaleY + (maxHeight * tempScale - _scrollViewer.ActualHeight) / 2;
                    ScrollViewerHorizontalOffset = -offsetX;
                    ScrollViewerVerticalOffset = offsetY;
                }
            }
        }

        /// <summary>
        /// Bounding box of every non-connector item, using Left and Top plus the fixed AtomWidth
        /// and AtomHeight instead of each item's real size. Example: items at (100,50) and
        /// (400,300) give X 100, Y 50, Width 300 + AtomWidth, Height 250 + AtomHeight. With no
        /// items it returns an empty rect at (0,0).
        /// </summary>
        private Rect GetElementsRect()
        {
            Rect maxRect = new Rect();
            var items = (DataContext as DiagramDesignerViewModel)
                .Items.Where(i => !(i is ConnectorViewModel));
            if (items.Any())
            {
                maxRect.X = items.Min(i => i.Left);
                maxRect.Y = items.Min(i => i.Top);
                maxRect.Width = items.Max(i => i.Left + AtomGeometryUtil.AtomWidth) - maxRect.X;
                maxRect.Height = items.Max(i => i.Top + AtomGeometryUtil.AtomHeight) - maxRect.Y;
            }

            return maxRect;
        }

        /// <summary>
        /// 重置缩放和滚动条到开始位置
        /// </summary>
        private void ResetSize()
        {
            // Passes 1 minus the old scale as the change, so SetScrollViewerOffsetWithCenter keeps
            // the viewport centre in place. Example: from 0.5 with the centre at canvas (800,600),
            // the offsets grow by 400 and 300.
            if (_canvas != null)
            {
                double oldScaleX = 1 - CanvasScaleX;
                double oldScaleY = 1 - CanvasScaleY;
                CanvasScaleX = 1;
                CanvasScaleY = 1;
                SetScrollViewerOffsetWithCenter(oldScaleX, oldScaleY);
            }
        }

        /// <summary>
        /// Maps the viewport centre into canvas coordinates and adds centre × scale change to each
        /// offset. It does nothing before the scroll viewer is cached and also needs _canvas to be
        /// set.
        /// </summary>
        private void SetScrollViewerOffsetWithCenter(double scaleX, double scaleY)
        {
            if (_scrollViewer != null)
            {
                var center = _scrollViewer.TransformToDescendant(_canvas).Transform(new Point(
                    _scrollViewer.ActualWidth / 2, _scrollViewer.ActualHeight / 2));
                ScrollViewerHorizontalOffset += center.X * scaleX;
                ScrollViewerVerticalOffset += center.Y * scaleY;
            }
        }

        /// <summary>
        /// 放大
        /// </summary>
        private void Zoomin()
        {
            // Steps up by CanvasScaleStep and caps at CanvasScaleMax. At the cap the change is
            // zero, so the offsets stay put.
            int maxScale = ResourceManager.GetValue("DiagramDesigner", "CanvasScaleMax", 2);
            double deltaStep = ResourceManager.GetValue("DiagramDesigner", "CanvasScaleStep", 0.1);
            double oldScaleX = CanvasScaleX;
            double oldScaleY = CanvasScaleY;
            double newScaleX = Math.Min(CanvasScaleX + deltaStep, maxScale);
            double newScaleY = Math.Min(CanvasScaleX + deltaStep, maxScale);
            CanvasScaleX = newScaleX;
            CanvasScaleY = newScaleY;
            SetScrollViewerOffsetWithCenter(newScaleX - oldScaleX, newScaleY - oldScaleY);
        }

        /// <summary>
        /// 缩小
        /// </summary>
        private void Zoomout()
        {
            // Steps down by CanvasScaleStep and floors at CanvasScaleMin, then recentres on the
            // viewport centre.
            double minScale = ResourceManager.GetValue("DiagramDesigner", "CanvasScaleMin", 0.2);
            double deltaStep = ResourceManager.GetValue("DiagramDesigner", "CanvasScaleStep", 0.1);
            double oldScaleX = CanvasScaleX;
            double oldScaleY = CanvasScaleY;
            double newScaleX = Math.Max(CanvasScaleX - deltaStep, minScale);
            double newScaleY = Math.Max(CanvasScaleY - deltaStep, minScale);
            CanvasScaleX = newScaleX;
            CanvasScaleY = newScaleY;
            SetScrollViewerOffsetWithCenter(newScaleX - oldScaleX, newScaleY - oldScaleY);
        }

        /// <summary>
        /// Without FlowChartEdit authority every shortcut is ignored, including view-only ones such
        /// as zoom and Ctrl+F. Modifiers are compared with ==, so an extra modifier such as
        /// Ctrl+Shift+A matches nothing. The first if-chain covers view keys and Select All.
        /// </summary>
        private void Designer_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (!ServiceManager.Instance.GetService<IAccountAuthorityService>()
                .GetSystemAuthorityEnable(SystemAuthorities.FlowChartEdit))
            {
                return;
            }

            if ((e.Key == Key.D0 || e.Key == Key.NumPad0) && e.KeyboardDevice.Modifiers == ModifierKeys.Control)
            {
                FitScreen(GetElementsRect());
            }
            else if ((e.Key == Key.D1 || e.Key == Key.NumPad1) && e.KeyboardDevice.Modifiers == ModifierKeys.Control)
            {
                ResetSize();
            }
            else if ((e.Key == Key.OemMinus || e.Key == Key.Subtract) && e.KeyboardDevice.Modifiers == ModifierKeys.Control)
            {
                Zoomout();
            }
            else if ((e.Key == Key.OemPlus || e.Key == Key.Add) && e.KeyboardDevice.Modifiers == ModifierKeys.Control)
            {
                Zoomin();
            }
            else if (e.Key == Key.A && e.KeyboardDevice.Modifiers == ModifierKeys.Control)
            {
                SelectAllCommand?.Execute(null);
            }

            // A second, independent chain that runs for every key after the first chain; keys
            // matched above fall through to its final else, where nothing matches them.
            if (e.Key == Key.C && e.KeyboardDevice.Modifiers == ModifierKeys.Control)
            {
                CopyCommand?.Execute(null);
            }
            else if (e.Key == Key.V && e.KeyboardDevice.Modifiers == ModifierKeys.Control)
            {
                // GetHostCanvas is called first so _canvas is set for TranslatePoint. A press at
                // exactly the canvas origin is indistinguishable from no press, and both paste at
                // the control's centre mapped into canvas coordinates.
                GetHostCanvas();
                Point point = _mouseLeftClickPoint.X == 0 && _mouseLeftClickPoint.Y == 0 ?
                TranslatePoint(new Point(ActualWidth / 2, ActualHeight / 2), _canvas) : _mouseLeftClickPoint;
                PasteCommand?.Execute(point.ToDPoint());
            }
            else if (e.Key == Key.Delete)
            {
                // Deferred through the dispatcher so the removal runs after the current key event
                // has finished.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    RemoveCommand?.Execute(null);
                }));
            }
            else if (e.Key == Key.F5 && e.KeyboardDevice.Modifiers == ModifierKeys.Shift)
            {
                // Shift+F5 is tested before plain F5 because the F5 branch ignores modifiers.
                MenuItem_OnStop(null);
            }
            else if (e.Key == Key.F5)
            {
                MenuItem_OnRun(null);
            }
            else if (e.Key == Key.F2)
            {
                RenameAtomCommand?.Execute(null);
            }
            else if (e.Key == Key.Space)
            {
                // Auto-repeat while Space is held is ignored because pan mode is already on. The
                // flag marks the mode as Space-owned for the key-up handler.
                if (!IsMoveCursor)
                {
                    _isSpaceMoving = true;
                    IsMoveCursor = true;
                }
            }
            else if (e.Key == Key.F && e.KeyboardDevice.Modifiers == ModifierKeys.Control)
            {
                // The find-results window opens only when a result view model exists and
                // SearchOther authority is granted; otherwise the key does nothing.
                IRealTimeInteropService realtimeInteropService = ServiceManager.Instance.GetService<IRealTimeInteropService>();
                bool isShowFind = ServiceManager.Instance.GetService<IAccountAuthorityService>().GetSystemAuthorityEnable(SystemAuthorities.SearchOther);
                if (realtimeInteropService.FindResultsViewModel != null && isShowFind)
                {
                    ServiceManager.Instance.GetService<IWindowPopupService>().ShowWindow(WindowType.FindResults);
                }
            }
            else
            {
                // Reached only when no earlier branch of the second chain matched; Ctrl+S saves
                // through the static helper.
                if (e.Key == Key.Z && e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                {
                    UndoCommand?.Execute(null);
                }
                else if (e.Key == Key.Y && e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                {
                    RedoCommand?.Execute(null);
                }
                else if (e.Key == Key.S && e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                {
                    ZalnovioSaveHelper.Save();
                }
            }
        }

        private void Designer_OnKeyUp(object sender, KeyEventArgs e)
        {
            // Leaves pan mode only if Space entered it; pan mode from the menu or from a hold is
            // left alone.
            if (e.Key == Key.Space)
            {
                if (_isSpaceMoving)
                {
                    _isSpaceMoving = false;
                    IsMoveCursor = false;
                }
            }
        }

        private void MenuItem_OnRun(object obj)
        {
            // Needs FlowChartRun authority and a status other than Running. From the keyboard,
            // FlowChartEdit has also been checked already; from the menu it has not.
            if (ServiceManager.Instance.GetService<IAccountAuthorityService>()
                .GetSystemAuthorityEnable(SystemAuthorities.FlowChartRun) &&
                _zalnovioService.Status != RunningStatus.Running)
            {
                _zalnovioService.Start();
            }
        }

        private void MenuItem_OnStop(object obj)
        {
            // No authority check; only a status of Stopping skips the call.
            if (_zalnovioService.Status != RunningStatus.Stopping)
            {
                _zalnovioService.Stop();
            }
        }

        private void MenuItem_OnZoomin(object obj)
        {
            Zoomin();
        }

        private void MenuItem_OnZoomout(object obj)
        {
            Zoomout();
        }

        private void MenuItem_OnFitScreen(object obj)
        {
            FitScreen(GetElementsRect());
        }

        private void MenuItem_OnResetSize(object obj)
        {
            ResetSize();
        }

        private void MenuItem_OnAddNote(object obj)
        {
            // From the canvas menu, this is the point where the right click opened it.
            AddNoteCommand?.Execute(_mouseLeftClickPoint.ToDPoint());
        }

        /// <summary>
        /// Shared by InitCanvasMenuItems and the update handlers to find entries by Tag.
        /// </summary>
        private string _runTag = "Run";
        private string _cursorTag = "Cursor";
        private void MenuItem_OnSwitchCursor(object obj)
        {
            // Only this handler refreshes the entry's text and icon, which name the mode the next
            // click switches to.
            IsMoveCursor = !IsMoveCursor;

            MenuItemViewModelBase vm = GetItem(_cursorTag);
            if (vm != null)
            {
                MenuItemViewModel item = vm as MenuItemViewModel;
                if (!IsMoveCursor)
                {
                    item.Description = "Atom.Designer.MenuItem.Move";
                    item.Icon = IconEnum.HandMode;
                }
                else
                {
                    item.Description = "Atom.Designer.MenuItem.Select";
                    item.Icon = IconEnum.MouseArrow;
                }
            }
        }

        private void MenuItem_OnPaste(object obj)
        {
            // Uses the last press point directly; unlike Ctrl+V, it has no fallback to the centre.
            PasteCommand?.Execute(_mouseLeftClickPoint.ToDPoint());
        }

        private void AddNoteButton_OnClick(object sender, RoutedEventArgs e)
        {
            // GetHostCanvas also fills _canvas, which TranslatePoint needs. The note goes at this
            // control's centre mapped into canvas coordinates.
            if (ServiceManager.Instance.GetService<IAccountAuthorityService>()
                .GetSystemAuthorityEnable(SystemAuthorities.FlowChartEdit) &&
                GetHostCanvas() != null)
            {
                var point = TranslatePoint(new Point(ActualWidth / 2, ActualHeight / 2), _canvas)
                    .ToDPoint();
                AddNoteCommand?.Execute(point);
            }
        }

        private void Designer_OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Undoes what Loaded attached. The ZIndexChanged removal reaches the handler only if
            // DataContext is still the same view model. Removing ZalnovioSaving on a group page,
            // where it was never added, has no effect.
            if (DataContext is DiagramDesignerViewModel vm)
            {
                vm.ZIndexChanged -= DataContext_OnZIndexChanged;
            }

            _zalnovioService.StatusChanged -= ZalnovioService_OnStatusChanged;
            _zalnovioService.ZalnovioSaving -= _zalnovioService_ZalnovioSaving;
            _zalnovioService.ZalnovioLoaded -= ZalnovioService_OnZalnovioLoaded;
        }

        private void Designer_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again each time the control re-enters the tree; the += subscriptions
            // below are matched by Unloaded.
            if (DataContext is DiagramDesignerViewModel vm)
            {
                vm.ZIndexChanged += DataContext_OnZIndexChanged;
            }
            if (_scrollViewer == null)
            {
                _scrollViewer = GetHostScrolViewer();
            }
            if (_canvas == null)
            {
                _canvas = GetHostCanvas();
            }
            // Focus moves to the canvas so keyboard shortcuts reach this page right away.
            if (_canvas != null)
            {
                _canvas.Focusable = true;
                Keyboard.Focus(_canvas);
            }

            _zalnovioService.StatusChanged += ZalnovioService_OnStatusChanged;
            _zalnovioService.ZalnovioLoaded += ZalnovioService_OnZalnovioLoaded;

            // Removing before adding guarantees exactly one saving handler. Group pages take no
            // snapshot and instead fit the view when they load.
            if (!(DataContext is GroupDiagramDesignerViewModel))
            {
                _zalnovioService.ZalnovioSaving -= _zalnovioService_ZalnovioSaving;
                _zalnovioService.ZalnovioSaving += _zalnovioService_ZalnovioSaving;
            }
            else
            {
                IDiagramDesignerService diagramDesignerService = ServiceManager.Instance.GetService<IDiagramDesignerService>();
                if (diagramDesignerService.GroupInnerFitAtom != null)
                {
                    // Matched by Atom.Id. A found atom is selected and fitted, then the pending
                    // value is cleared so later loads fit the whole diagram; if none is found, the
                    // pending value stays set.
                    AtomThumbnailViewModel atom = DesignerItems.OfType<AtomThumbnailViewModel>().
                        FirstOrDefault(v => v.Atom.Id.Equals(diagramDesignerService.GroupInnerFitAtom.Id));
                    if (atom != null)
                    {
                        atom.IsSelected = true;
                        FitScreen(new Rect()
                        {
                            X = atom.Left,
                            Y = atom.Top,
                            Width = atom.Width,
                            Height = atom.Height
                        });
                        diagramDesignerService.GroupInnerFitAtom = null;
                    }
                    else
                    {
                        OnLoadFitScreen();
                    }
                    
                }
                else
                {
                    OnLoadFitScreen();
                }
            }
        }

        /// <summary>
        /// Only a new value of 1 pulls keyboard focus back to the canvas; other values are ignored.
        /// </summary>
        private void DataContext_OnZIndexChanged(object sender, ValueChangedEventArgs<int> e)
        {
            if (_canvas != null)
            {
                if (e.NewValue == 1)
                {
                    _canvas.Focusable = true;
                    Keyboard.Focus(_canvas);
                }
            }
        }

        private void ZalnovioService_OnZalnovioLoaded(object sender, EventArgs e)
        {
            // Ignored while the service reports IsLoaded false.
            if (_zalnovioService.IsLoaded)
            {
                // ZalnovioLoaded may be raised off the UI thread, so the fit is run on this control's
                // dispatcher.
                Dispatcher.Invoke(new Action(() => { OnLoadFitScreen(); }));
            }
        }

        private void OnLoadFitScreen()
        {
            //当本身页面是流程图界面时才做适应窗口操作
            if (DataContext is DiagramDesignerViewModel && _canvas != null && _canvas.Children.Count > 0)
            {
                FitScreen(GetElementsRect());
            }
        }
        /// <summary>
        /// The attribute lets the catch blocks see corrupted-state exceptions on .NET Framework.
        /// First a queued step freezes the current look into MaskImage shown over the page, saves
        /// the zoom and scroll, and fits all items. Then the caller sleeps 500 ms to let that step
        /// run and layout settle before the grid is rendered and written. The finally block
        /// restores the view from the locals the first step filled.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private void CaptureAndSaveControlSnapshotHighSpeed(string path)
        {
            double oldScaleX = 1, oldScaleY = 1;
            double scrollX = 0, scrollY = 0;
            if (this.Dispatcher == null)
            {
                return;
            }
            try
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The overlay hides the temporary refit from the user while the real render is
                    // taken.
                    RenderTargetBitmap originalRender = new RenderTargetBitmap((int)ActualWidth,
                    (int)ActualHeight, 96, 96, PixelFormats.Pbgra32);
                    originalRender.Render(this);
                    RenderArea.Visibility = Visibility.Visible;
                    MaskImage.Source = originalRender;
                    oldScaleX = CanvasScaleX;
                    oldScaleY = CanvasScaleY;
                    scrollX = ScrollViewerHorizontalOffset;
                    scrollY = ScrollViewerVerticalOffset;
                    FitScreen(GetElementsRect());
                }));
                System.Threading.Thread.Sleep(500);
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // FlowPageDesignerGrid is rendered at its laid-out size, so only what the
                    // fitted view shows ends up in the image.
                    RenderTargetBitmap renderTargetBitmap = new RenderTargetBitmap((int)FlowPageDesignerGrid.ActualWidth,
                   (int)FlowPageDesignerGrid.ActualHeight, 96, 96, PixelFormats.Pbgra32);
                    renderTargetBitmap.Render(this.FlowPageDesignerGrid);
                    // Only the file name is taken from the given path. The file is always written
                    // into the ZALNOVIO WorkFolder, replacing any file already there with the same
                    // name.
                    FileInfo fileInfo = new FileInfo(path);
                    string xappath = System.IO.Path.Combine(ServiceManager.Instance.GetService<IZalnovioService>().WorkFolder,
                        fileInfo.Name);
                    PngBitmapEncoder pngImage = new PngBitmapEncoder();
                    pngImage.Frames.Add(BitmapFrame.Create(renderTargetBitmap));
                    using (FileStream fs = new FileStream(xappath, FileMode.Create))
                    {
                        pngImage.Save(fs);
                    }
                }));
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed; the finally block still restores the view.
                Logger.WriteLineError("渲染和保存图像的Invoke失败! : " + ex.ToString());
            }
            finally
            {
                try
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        CanvasScaleX = oldScaleX;
                        CanvasScaleY = oldScaleY;
                        ScrollViewerHorizontalOffset = scrollX;
                        ScrollViewerVerticalOffset = scrollY;
                        RenderArea.Visibility = Visibility.Collapsed;
                        MaskImage.Source = null;
                    }));
                }
                catch (Exception ex)
                {
                    Logger.WriteLineError("渲染和保存图像的finally失败! : " + ex.ToString());
                }
            }
        }
        /// <summary>
        /// Same freeze-and-restore flow as the speed path, but the setup step runs synchronously.
        /// It records the item bounds before ResetSize sets scale 1, so canvas pixels line up with
        /// item coordinates. The canvas background is replaced with an opaque solid colour for the
        /// render and restored in the finally block.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private void CaptureAndSaveControlSnapshotHightResolution(string path)
        {
            double oldScaleX = 1, oldScaleY = 1;
            double scrollX = 0, scrollY = 0;
            Rect chunkRect = new Rect(0, 0, 0, 0);
            Canvas targetControl = null;
            Brush bg = null;

            if (Application.Current.Dispatcher == null)
            {
                return;
            }

            try
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    RenderTargetBitmap originalRender = new RenderTargetBitmap((int)ActualWidth,
                    (int)ActualHeight, 96, 96, PixelFormats.Pbgra32);
                    originalRender.Render(this);
                    RenderArea.Visibility = Visibility.Visible;
                    MaskImage.Source = originalRender;
                    oldScaleX = CanvasScaleX;
                    oldScaleY = CanvasScaleY;
                    scrollX = ScrollViewerHorizontalOffset;
                    scrollY = ScrollViewerVerticalOffset;
                    chunkRect = GetElementsRect();
                    targetControl = GetHostCanvas();
                    bg = targetControl.Background;
                    // Opaque fill so empty areas of the PNG are not transparent.
                    targetControl.Background = new SolidColorBrush(Color.FromArgb(255, 28, 28, 28));
                    ResetSize();
                }));

                System.Threading.Thread.Sleep(500);
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    RenderAndSaveHightResolutionImage(targetControl, chunkRect, path);
                }));
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("渲染和保存图像的Invoke失败! : " + ex.ToString());
            }
            finally
            {
                try
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        CanvasScaleX = oldScaleX;
                        CanvasScaleY = oldScaleY;
                        ScrollViewerHorizontalOffset = scrollX;
                        ScrollViewerVerticalOffset = scrollY;
                        RenderArea.Visibility = Visibility.Collapsed;
                        MaskImage.Source = null;
                        targetControl.Background = bg;
                    }));
                }
                catch (Exception ex)
                {
                    Logger.WriteLineError("渲染和保存图像的finally失败! : " + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Renders the whole canvas at its actual size (15000×10000 with the default settings),
        /// then crops around the items. The crop is at least 640×360, widened to 4:3, given a
        /// 160×90 margin, kept inside the bitmap and centred on the items. Example: items 800×300
        /// at (1000,2000) give 800×360, then 800×600 for 4:3, then 960×690, cropped from
        /// (920,1805).
        /// </summary>
        private void RenderAndSaveHightResolutionImage(Canvas targetControl, Rect chunkRect, string path)
        {
            RenderTargetBitmap originalRender = new RenderTargetBitmap((int)targetControl.ActualWidth,
                                (int)targetControl.ActualHeight, 96, 96, PixelFormats.Pbgra32);
            originalRender.Render(targetControl);

            //界面的原图分辨率
            int width = 640, height = 360;
            double aspectratio = 4.0 / 3;

            //检查区域是否满足封面的宽高比
            double chunkWidth = Math.Max(chunkRect.Width, width);
            double chunkHeight = Math.Max(chunkRect.Height, height);

            // Example: 800/360 ≈ 2.22 exceeds 4/3, so the height becomes 800 / (4/3) = 600.
            if (chunkWidth / chunkHeight > aspectratio)//区域宽高比大于封面宽高比，需要调整高度
            {
                chunkHeight = chunkWidth / aspectratio;
            }
            else//区域宽高比小于等于封面宽高比，需要调整宽度
            {
                chunkWidth = chunkHeight * aspectratio;
            }
            chunkHeight += 90;
            chunkWidth += 160;

            //检查区域是否会超出原图的边界
            double chunkX = chunkRect.TopLeft.X;
            double chunkY = chunkRect.TopLeft.Y;
            // Shortens the crop when it would run past the right or bottom edge of the render.
            if (chunkRect.TopLeft.X + chunkWidth > originalRender.Width)
            {
                chunkWidth = originalRender.Width - chunkRect.TopLeft.X;
            }
            if (chunkRect.TopLeft.Y + chunkHeight > originalRender.Height)
            {
                chunkHeight = originalRender.Height - chunkRect.TopLeft.Y;
            }
            // Near the left or top edge, chunkX and chunkY are set so the centred crop below
            // starts exactly at 0.
            if (chunkRect.TopLeft.X - (chunkWidth - chunkRect.Width) / 2 < 0)
            {
                chunkX = (chunkWidth - chunkRect.Width) / 2;
            }
            if (chunkRect.TopLeft.Y - (chunkHeight - chunkRect.Height) / 2 < 0)
            {
                chunkY = (chunkHeight - chunkRect.Height) / 2;
            }
            // Centres the enlarged crop on the item bounds by moving it left and up by half the
            // added size on each axis.
            chunkRect = new Rect(chunkX - (chunkWidth - chunkRect.Width) / 2, chunkY - (chunkHeight - chunkRect.Height) / 2, chunkWidth, chunkHeight);

            FileInfo fileInfo = new FileInfo(path);
            string xappath = System.IO.Path.Combine(ServiceManager.Instance.GetService<IZalnovioService>().WorkFolder, fileInfo.Name);

            try
            {
                // CroppedBitmap needs a source rectangle inside the render, and the values are
                // truncated to whole pixels.
                var croppedBitmap = new CroppedBitmap(originalRender,
                 new Int32Rect((int)chunkRect.TopLeft.X, (int)chunkRect.TopLeft.Y, (int)chunkRect.Width, (int)chunkRect.Height));
                PngBitmapEncoder pngImage = new PngBitmapEncoder();
                pngImage.Frames.Add(BitmapFrame.Create(croppedBitmap));
                using (FileStream fs = new FileStream(xappath, FileMode.Create))
                {
                    pngImage.Save(fs);
                }
            }
            catch
            {
                // Any failure while cropping or writing falls back to saving the uncropped canvas
                // render to the same file.
                PngBitmapEncoder pngImage = new PngBitmapEncoder();
                pngImage.Frames.Add(BitmapFrame.Create(originalRender));
                using (FileStream fs = new FileStream(xappath, FileMode.Create))
                {
                    pngImage.Save(fs);
                }
            }
        }
    }
}
