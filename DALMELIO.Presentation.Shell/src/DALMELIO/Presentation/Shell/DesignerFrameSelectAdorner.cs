/*
 * Draws a dashed selection frame over a canvas and selects the items it touches. The constructor
 * takes the press point as the frame's start and adds the adorner to the canvas's adorner layer.
 * While the left button stays down, each move captures the mouse, takes the pointer as the frame's
 * end, sets every item's IsSelected from whether it intersects the frame, and redraws. Items that
 * are HMIToolThumbnailViewModel are also added to or removed from SelectionHelp.Instance to match.
 * On mouse up the adorner releases the mouse and removes itself from the layer, so one instance
 * serves one drag.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using DALMELIO.Core.DataTypes;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.ViewModels;

using DALMELIO.Presentation.ViewModels.HMI;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Windows.Infrastructure.Utilities;
using System.Collections.ObjectModel;

namespace DALMELIO.Presentation.Shell
{
    /// <summary>
    /// 框选
    /// </summary>
    public class DesignerFrameSelectAdorner<T>:Adorner where T: ISelectable,ISet
    {
        /// <summary>
        /// Tested again on every move; when null, the frame is still drawn but no selection
        /// changes.
        /// </summary>
        ReadOnlyObservableCollection<T> _items;
        Canvas _designerCanvas;
        Point? _startPoint = null;
        /// <summary>
        /// Stays null until the first move with the button down, so OnRender draws no frame before
        /// that.
        /// </summary>
        Point? _endPoint = null;
        Pen _pen;
        public DesignerFrameSelectAdorner(Canvas designerCanvas, Point  startPoint, ReadOnlyObservableCollection<T> items):base(designerCanvas)
        {
            _designerCanvas = designerCanvas;
            _items = items;
            _startPoint = startPoint;
            _pen = new Pen((Brush)new BrushConverter().ConvertFromString("#808489"), 1);//点击按住不放的绘制框颜色
            // Dash lengths are multiples of the pen's 1-unit thickness: the single entry {2} gives
            // 2-unit dashes and 2-unit gaps, shifted by 1.
            _pen.DashStyle = new DashStyle(new List<double> { 2 }, 1);//虚线框
            //将适配器添加到装饰器
            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(_designerCanvas);
            // Without an adorner layer the adorner is never shown and gets no mouse events.
            if (adornerLayer != null)
            {
                adornerLayer.Add(this);
            }
        }
        /// <summary>
        /// 鼠标移动事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (!this.IsMouseCaptured)
                {
                    // Capturing keeps move events coming here when the pointer leaves the canvas
                    // during the drag.
                    this.CaptureMouse();
                }
                if (_startPoint != null)
                {
                    _endPoint = e.GetPosition(_designerCanvas);
                    // The end may lie left of or above the start; WPF's Rect(Point, Point)
                    // normalises the drawn frame either way.
                    UpdateSelectedItems(new DRect(((Point)_startPoint).ToDPoint(), ((Point)_endPoint).ToDPoint()));
                }
                this.InvalidateVisual();
            }
            else
            {
                // Moving with the button already up only drops the capture; the frame and the
                // selection stay as they were.
                if (this.IsMouseCaptured)
                {
                    this.ReleaseMouseCapture();
                }
            }
            e.Handled = true;
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            if (this.IsMouseCaptured)
            {
                this.ReleaseMouseCapture();
            }

            //将适配器从装饰器移除
            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(_designerCanvas);
            if (adornerLayer != null)
            {
                // Removing the adorner ends the drag, and items keep the selection set on the last
                // move.
                adornerLayer.Remove(this);
            }
            e.Handled = true;
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);

            // The transparent fill over the whole render size makes the adorner hit-testable
            // everywhere, so it gets mouse events over the full canvas and not just on the frame's
            // edge.
            dc.DrawRectangle(Brushes.Transparent, null, new Rect(this.RenderSize));
            if (_startPoint.HasValue && _endPoint.HasValue)
            {
                dc.DrawRectangle(Brushes.Transparent, _pen, new Rect(_startPoint.Value, _endPoint.Value));
            }
        }

        private void UpdateSelectedItems(DRect rect)
        {
            if(_items != null)
            {
                foreach (T item in _items)
                {
                    // Every item is reassigned, so anything outside the frame is deselected and
                    // earlier selection is replaced, not extended.
                    item.IsSelected = item.HasIntersection(rect);
                    if(item is HMIToolThumbnailViewModel)
                    {
                        if (item.IsSelected)
                        {
                            SelectionHelp.Instance.Add(item);
                        }
                        else
                        {
                            SelectionHelp.Instance.Remove(item);
                        }
                    }
                }
            }
        
        }
    }
}
