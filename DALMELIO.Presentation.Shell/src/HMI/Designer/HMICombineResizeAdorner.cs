/*
 * Draws one shared resize frame over a canvas for several combined HMI items, with W and H number
 * boxes below it and a translucent layer over the frame. Thumb drags from the view model's
 * DragDelta reach ChangeResizeDecoratorSize, which moves or resizes _drawRect, keeps it above a
 * minimum size and inside the canvas, then calls InvalidateVisual. Arrange and render then read
 * _drawRect; OnRender copies its size into the decorator, the grid and the
 * ResizeWidth/ResizeHeight backing fields. A typed width or height goes through the property
 * setters to OnResizeSizeChanged, which resizes the unlocked combined items and grows the frame
 * from its right or bottom edge. A click on the translucent layer raises FinishResize, and Dispose
 * detaches both handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using DALMELIO.Core;
using DALMELIO.Core.DataTypes;
using DALMELIO.Infrastructure;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Presentation.Shell.UserControls.HMI.Designer.OperationKits;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.HMI;
using DALMELIO.Windows.Infrastructure.Utilities;
using DALMELIO.Presentation.Controls.CustomControls;
using System.Windows.Data;
using DALMELIO.Presentation.Controls.Primitives;

namespace DALMELIO.Presentation.Shell.UserControls.HMI.Designer
{
    /// <summary>
    /// 多个元素的组合Resize装饰器
    /// </summary>
    public class HMICombineResizeAdorner : Adorner, INotifyPropertyChanged
    {
        #region 字段

        /// <summary>
        /// Holds only the grid, and VisualChildrenCount and GetVisualChild expose it as the
        /// adorner's single visual child.
        /// </summary>
        private VisualCollection _visuals;
        private ResizeDecorator _resizeDecorator;
        /// <summary>
        /// Frame position and size in canvas coordinates. ArrangeOverride and OnRender read it, and
        /// only ChangeResizeDecoratorSize replaces it.
        /// </summary>
        private Rect _drawRect;
        private HMIToolResizeViewModel _resizeVM;
        /// <summary>
        /// Set by an `as` cast. It is used for the LineStyle lookup, for finding the window view
        /// model and for the canvas bounds check.
        /// </summary>
        private AdornerCanvas _hostCanvas;

        private Grid _grid;
        private Border _backgroundBorder;
        /// <summary>
        /// Backing fields for ResizeWidth/ResizeHeight. OnRender writes them directly, skipping the
        /// setters, so a redraw never starts a combined resize.
        /// </summary>
        private double _resizeWidth;
        private double _resizeHeight;
        /// <summary>
        /// Extra height below the frame for the W/H panel. The grid is always the frame height plus
        /// this value.
        /// </summary>
        private const double PANEL_HEIGHT = 40;

        #endregion

        #region 构造函数

        public HMICombineResizeAdorner(UIElement adornedElement, Rect rect, HMIToolResizeViewModel resizeVM)
            : base(adornedElement)
        {
            // These fields must be set before InitializeGridLayout, which reads _drawRect,
            // _resizeVM and _hostCanvas.
            _resizeVM = resizeVM;
            _drawRect = rect;
            _resizeWidth = rect.Width;
            _resizeHeight = rect.Height;
            _hostCanvas = adornedElement as AdornerCanvas;

            InitializeGridLayout();

            _visuals = new VisualCollection(this) { _grid };

            // The view model holds this handler until Dispose removes it, so the owner has to call
            // Dispose when it removes the adorner.
            _resizeVM.DragDelta += new EventHandler<DragDeltaArgs>(OnDragDelta);
        }

        #endregion

        #region 公共属性

        #region ResizeWidth

        /// <summary>
        /// 调整宽度属性
        /// </summary>
        public double ResizeWidth
        {
            get => _resizeWidth;
            set
            {
                // An equal value does nothing, so writing back the same number never resizes.
                if (_resizeWidth != value)
                {
                    // Example: width 200 typed as 250 gives change 50, which is applied as a
                    // right-edge horizontal change.
                    var change = value - _resizeWidth;
                    _resizeWidth = value;
                    RaisePropertyChanged("ResizeWidth");
                    OnResizeSizeChanged(change, 0, ResizeDirectionEnums.Right);
                }
            }
        }

        #endregion

        #region ResizeHeight

        /// <summary>
        /// 调整高度属性
        /// </summary>
        public double ResizeHeight
        {
            get => _resizeHeight;
            set
            {
                if (_resizeHeight != value)
                {
                    // Example: height 100 typed as 80 gives change -20, which moves the bottom
                    // edge up 20.
                    var change = value - _resizeHeight;
                    _resizeHeight = value;
                    RaisePropertyChanged("ResizeHeight");
                    OnResizeSizeChanged(0, change, ResizeDirectionEnums.Bottom);
                }
            }
        }

        #endregion

        #endregion

        #region 公共事件

        /// <summary>
        /// 属性改变事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised with null arguments when the translucent layer is left-clicked.
        /// </summary>
        public EventHandler FinishResize;

        #endregion

        #region 公共方法

        /// <summary>
        /// Not part of an interface, so the owner must call it explicitly.
        /// </summary>
        public void Dispose()
        {
            _resizeVM.DragDelta -= OnDragDelta;
            _backgroundBorder.MouseLeftButtonDown -= BackgroundBorder_MouseLeftButtonDown;
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected override int VisualChildrenCount
        {
            get => _visuals.Count;
        }

        protected override Visual GetVisualChild(int index)
        {
            return _visuals[index];
        }

        /// <summary>
        /// 布局适配调整后的尺寸及位置
        /// </summary>
        /// <param name="finalSize"></param>
        /// <returns></returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            _resizeDecorator.Arrange(_drawRect);
            // The grid shares the frame's origin but is PANEL_HEIGHT taller, so row 1 places the
            // W/H panel just under the frame.
            _grid.Arrange(new Rect(_drawRect.Left, _drawRect.Top, _drawRect.Width, _drawRect.Height + PANEL_HEIGHT));
            return base.ArrangeOverride(finalSize);
        }

        /// <summary>
        /// 重写OnRender方法：重绘尺寸及位置
        /// </summary>
        /// <param name="drawingContext"></param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // Keeps the decorator, the number boxes and the grid in step with _drawRect after
            // every drag or typed change.
            _resizeDecorator.Width = _drawRect.Width;
            _resizeDecorator.Height = _drawRect.Height;
            _resizeHeight = _drawRect.Height;
            _resizeWidth = _drawRect.Width;
            // Notifies the two-way bindings so the number boxes show the new size.
            RaisePropertyChanged("ResizeHeight");
            RaisePropertyChanged("ResizeWidth");

            _grid.Width = _drawRect.Width;
            _grid.Height = _drawRect.Height + PANEL_HEIGHT;
            base.OnRender(drawingContext);
        }

        #endregion

        #region 私有方法

        private void InitializeGridLayout()
        {
            _grid = CreateMainGrid();

            // 创建尺寸显示面板（宽度和高度）
            var dimensionsPanel = CreateDimensionsPanel();

            // 创建半透明背景
            _backgroundBorder = CreateBackgroundBorder();
            // Clicking the translucent layer is the only thing that raises FinishResize.
            _backgroundBorder.MouseLeftButtonDown += BackgroundBorder_MouseLeftButtonDown;

            _resizeDecorator = CreateResizeDecorator(_drawRect, _resizeVM);
            // Replaces the decorator's LineStyle with the one the host canvas resolves; if none is
            // found, the key stays removed.
            _resizeDecorator.Resources.Remove("LineStyle");
            var lineStyle = _hostCanvas.TryFindResource("LineStyle");
            if (lineStyle != null)
            {
                _resizeDecorator.Resources.Add("LineStyle", lineStyle);
            }

            _grid.Children.Add(dimensionsPanel);
            _grid.Children.Add(_resizeDecorator);
            // Added after the decorator in the same row 0, so it draws on top of the frame area.
            _grid.Children.Add(_backgroundBorder);
            Grid.SetRow(dimensionsPanel, 1);
            Grid.SetRow(_resizeDecorator, 0);
            Grid.SetRow(_backgroundBorder, 0);
        }

        private void BackgroundBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //触发Resize完成事件
            FinishResize?.Invoke(this, null);
        }

        private Grid CreateMainGrid()
        {
            var grid = new Grid();
            // Two Auto rows: row 0 for the frame and translucent layer, row 1 for the W/H panel.
            GridHelper.SetRows(grid, "Auto Auto");
            return grid;
        }

        private ResizeDecorator CreateResizeDecorator(Rect rect, HMIToolResizeViewModel viewModel)
        {
            return new ResizeDecorator
            {
                Width = rect.Width,
                Height = rect.Height,
                ThumbViewModel = viewModel
            };
        }

        private StackPanel CreateDimensionsPanel()
        {
            return new StackPanel
            {
                HorizontalAlignment = HorizontalAlignment.Right,
                Orientation = Orientation.Horizontal,
                VerticalAlignment = VerticalAlignment.Center,
                Height = PANEL_HEIGHT,
                Children =
                {
                    CreateDimensionControl("W", true),
                    CreateDimensionControl("H", false)
                }
            };
        }

        private StackPanel CreateDimensionControl(string label, bool isWidth)
        {
            var stackPanel = new StackPanel
            {
                Orientation = Orientation.Horizontal
            };
            // Only the W control gets a right margin of 8, which separates it from H.
            stackPanel.Margin = new Thickness(0, 0, isWidth ? 8 : 0, 0);

            var textBlock = new TextBlock
            {
                Text = label,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(0, 0, 5, 0)
            };

            var numberBox = new NumberBox
            {
                Width = 60,
            };
            // Two-way to this adorner's ResizeWidth or ResizeHeight; the typed value is written
            // back when the box loses focus.
            var binding = new Binding
            {
                Source = this,
                Path = new PropertyPath(isWidth ? "ResizeWidth" : "ResizeHeight"),
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.LostFocus
            };
            numberBox.SetBinding(NumberBox.ValueProperty, binding);

            stackPanel.Children.Add(textBlock);
            stackPanel.Children.Add(numberBox);

            return stackPanel;
        }

        private Border CreateBackgroundBorder()
        {
            return new Border
            {
                Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#2EA2F8")),
                Opacity = 0.1,
                Cursor = Cursors.No
            };
        }

        /// <summary>
        /// 调整Resize装饰器尺寸
        /// </summary>
        /// <param name="horizontalChange"></param>
        /// <param name="verticalChange"></param>
        /// <param name="direction"></param>
        private void OnResizeSizeChanged(double horizontalChange, double verticalChange, ResizeDirectionEnums direction)
        {
            // Looks up the window view model through the host canvas's parent data contexts.
            // Without one, a typed value changes neither the items nor the frame.
            var windowViewModel = DALMELIO.Windows.Infrastructure.Utilities.Utility.GetParentDataContext<HMIWindowViewModel>(_hostCanvas);
            if (windowViewModel != null)
            {
                // Only items that are marked for combined resize and are not locked take part.
                var viewModels = windowViewModel.Items.Where(it => it.IsResizeCombined && !it.IsLocked).ToList();
                // With one or no such item, a typed value is stored and shown but nothing is
                // resized.
                if (viewModels.Count() > 1)
                {
                    // Sends every item's HMITool, the delta and the edge direction to the resize
                    // controller, with the window size as the limit.
                    ServiceManager.Instance.GetService<IHMIService>().HMIWindowSet.HMIResizeController
                        .CombineResize(viewModels.Select(x => x.HMITool), horizontalChange, verticalChange, direction,
                            new DSize(windowViewModel.Width, windowViewModel.Height));

                    // The frame then grows or shrinks by the same delta from its right and bottom
                    // edges, so its top-left corner stays put.
                    ChangeResizeDecoratorSize(horizontalChange, verticalChange, ResizeDirectionEnums.Right | ResizeDirectionEnums.Bottom);
                }
            }
        }

        private void OnDragDelta(object sender, DragDeltaArgs e)
        {
            // Drag deltas only reshape the frame; this path does not call the resize controller.
            ChangeResizeDecoratorSize(e.DragDelta.HorizontalChange, e.DragDelta.VerticalChange, e.ResizeDirection);
        }

        /// <summary>
        /// 根据调整方向计算Resize装饰器新的绘制区域
        /// </summary>
        /// <param name="horizontalChange"></param>
        /// <param name="verticalChange"></param>
        /// <param name="direction"></param>
        private void ChangeResizeDecoratorSize(double horizontalChange, double verticalChange, ResizeDirectionEnums direction)
        {
            // Width and height may shrink only while the result stays above 7; growing is always
            // allowed.
            var min = 7;// 8是thumb尺寸 最小调整不应该小于该尺寸
            //防止水平或垂直方向调整后小于最小值

            var drawRect = new Rect(_drawRect.Left, _drawRect.Top, _resizeDecorator.ActualWidth, _resizeDecorator.ActualHeight);

            #region 计算新的绘制区域计算
            //方向1与方向2的处理逻辑复制 ，判断条件为相反
            if ((direction & ResizeDirectionEnums.Left) == ResizeDirectionEnums.Left)
            {
                // The right edge stays fixed. Example: left 10, width 100, change -30 gives left
                // -20, so X becomes 0 and width becomes 110, the old right edge.
                var right = drawRect.Left + drawRect.Width;
                // Example of a rejected shrink: width 100 with change +95 gives 5, which is not
                // above 7 and not a growth, so nothing changes.
                var width = drawRect.Width - horizontalChange;

                //左边界小于0或宽度小于最小值的情况下,让左边界紧贴0或右边界紧贴左侧
                if (width > min || horizontalChange < 0)
                {
                    var left = drawRect.Left + horizontalChange;

                    if (left < 0)
                    {
                        drawRect.X = 0;
                        drawRect.Width = right;
                    }
                    else
                    {
                        drawRect.X = left;
                        drawRect.Width = width;
                    }
                }
            }
            else if ((direction & ResizeDirectionEnums.Right) == ResizeDirectionEnums.Right)
            {
                // Example: width 10 with change -5 gives 5, which is rejected; with change +5 it
                // gives 15, which is applied.
                var width = drawRect.Width + horizontalChange;
                if (width > min || horizontalChange > 0)
                {
                    drawRect.Width = drawRect.Width + horizontalChange;
                }
            }

            if ((direction & ResizeDirectionEnums.Top) == ResizeDirectionEnums.Top)
            {
                // Same as the left edge, vertically: the bottom stays fixed, and a top that would
                // go below 0 is pinned at 0 with height equal to the old bottom.
                var bottom = drawRect.Top + drawRect.Height;
                var height = drawRect.Height - verticalChange;
                if (height > min || verticalChange < 0)
                {
                    var top = drawRect.Top + verticalChange;

                    if (top < 0)
                    {
                        drawRect.Y = 0;
                        drawRect.Height = bottom;
                    }
                    else
                    {
                        drawRect.Y = top;
                        drawRect.Height = height;
                    }
                }
            }
            else if ((direction & ResizeDirectionEnums.Bottom) == ResizeDirectionEnums.Bottom)
            {
                // Bottom edge, same rule as the right edge: a shrink is ignored when the height
                // would be 7 or less.
                var height = drawRect.Height + verticalChange;
                if (height > min || verticalChange > 0)
                {
                    drawRect.Height = drawRect.Height + verticalChange;
                }
            }
            #endregion

            #region 避免图形绘制超出框体
            // Clamped only once the canvas has a laid-out size. Example: canvas width 800, left
            // 700, width 150 gives width 100; a frame whose left is already at or past 800 is not
            // clamped.
            if (_hostCanvas.ActualWidth > 0 && _hostCanvas.ActualHeight > 0)
            {
                //防止调整左边界或右边界后尺寸已经超过主画布尺寸，保证图形不会超出主画布
                if (drawRect.Left + drawRect.Width > _hostCanvas.ActualWidth && _hostCanvas.ActualWidth > drawRect.Left)
                {
                    drawRect.Width = _hostCanvas.ActualWidth - drawRect.Left;
                }
                //防止调整上边界或下边界是尺寸已经超过主画布尺寸
                if (drawRect.Top + drawRect.Height > _hostCanvas.ActualHeight && _hostCanvas.ActualHeight > drawRect.Top)
                {
                    drawRect.Height = _hostCanvas.ActualHeight - drawRect.Top;
                }
            }
            #endregion
            _drawRect = drawRect;
            // Triggers arrange and render again, which apply the new _drawRect.
            InvalidateVisual();
        }

        #endregion
    }
}
