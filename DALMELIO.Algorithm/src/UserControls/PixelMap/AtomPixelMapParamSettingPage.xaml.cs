/*
 * Lets the user select and move points on a pixel-map canvas, passing the results to the page's
 * AtomPixelMapParamPageViewModel. Clicking a point's border makes its PixelMapDataViewModel the
 * selected one. Pressing on the canvas stores the start position and shows a cross cursor.
 * Dragging with the left button then sends each mouse delta to View_MovePoint and advances the
 * stored position, and releasing restores the arrow cursor. Thumb drags send their own deltas to
 * the same method.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DALMELIO.Algorithm.ViewModels.PixelMap;

namespace DALMELIO.Algorithm.UserControls.PixelMap
{
    /// <summary>
    /// AtomPixelMapParamSettingPage.xaml 的交互逻辑
    /// </summary>
    public partial class AtomPixelMapParamSettingPage : UserControl
    {
        public AtomPixelMapParamSettingPage()
        {
            InitializeComponent();
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var border = sender as Border;
            if(border != null)
            {
                var data = border.DataContext as DALMELIO.Algorithm.ViewModels.PixelMap.PixelMapDataViewModel; 
                if (data != null)
                {
                    var datacontext = this.DataContext as DALMELIO.Algorithm.ViewModels.PixelMap.AtomPixelMapParamPageViewModel; 
                    if(datacontext != null)
                    {
                        datacontext.SelectedPMData = data;
                    }
                }
                
            }           
        }

        /// <summary>
        /// Canvas position of the last press or handled move; each move's delta is measured from
        /// it, so a press on the canvas must set it before a drag.
        /// </summary>
        Point lastMousePosition;

        private void ItemsControl_MouseMove(object sender, MouseEventArgs e)
        {
            var control = sender as Canvas;
            if (control != null && e.LeftButton == MouseButtonState.Pressed)
            {
                var data = this.DataContext as AtomPixelMapParamPageViewModel;
                if (data != null)
                {
                    var currentPosition = e.GetPosition(control);
                    var deltaPosition = currentPosition - lastMousePosition;

                    // Horizontal movement is scaled by 1.2 and vertical movement is left as is: a
                    // 10 by 10 pixel move becomes a delta of (12, 10).
                    deltaPosition.X *= 1.2;
                    deltaPosition.Y *= 1;

                    data.View_MovePoint(deltaPosition);

                    lastMousePosition = currentPosition;
                }
            }
        }

        private void ItemsControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var control = sender as Canvas;
            if (control != null)
            {
                lastMousePosition = e.GetPosition(control);
                control.Cursor = Cursors.Cross;
            }
        }

        private void ItemsControl_MouseUp(object sender, MouseButtonEventArgs e)
        {
            var control = sender as Canvas;
            if (control != null)
            {               
                control.Cursor = Cursors.Arrow;
            }
        }

        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            Console.WriteLine($"Thumb_DragDelta : {e.HorizontalChange}, {e.VerticalChange}");
            var data = this.DataContext as AtomPixelMapParamPageViewModel;
            if(data != null)
            {
                // The vertical change is negated, so dragging up the screen gives a positive Y;
                // unlike the canvas drag, the horizontal change is not scaled.
                var delta = new Vector(e.HorizontalChange, -e.VerticalChange);
                data.View_MovePoint(delta);
            }
        }
    }
}
