/*
 * Provides a drag handle that resizes an HMI window in the designer through its bound
 * HMIWindowViewModel. Each drag delta adds the pointer movement to the window's Width if the thumb
 * is right-aligned, and to its Height if it is bottom-aligned; a thumb aligned both ways resizes
 * both. Neither dimension can drop below 50.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DALMELIO.Presentation.ViewModels.HMI;

namespace DALMELIO.Presentation.Shell.UserControls.HMI.Designer.OperationKits
{
    public class ResizeWindowThumb : Thumb
    {
        /// <summary>
        /// Lower bound in pixels for both width and height; it also keeps the later uint cast
        /// non-negative.
        /// </summary>
        private int mMinSize = 50;
        public ResizeWindowThumb()
        {
            DragDelta += ResizeWindowThumb_DragDelta;
        }

        static ResizeWindowThumb()
        {
            // Makes WPF look up a default style keyed by this type rather than the base Thumb
            // style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ResizeWindowThumb),
                new FrameworkPropertyMetadata(typeof(ResizeWindowThumb)));
        }

        void ResizeWindowThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (DataContext is HMIWindowViewModel vmHMIWindow)
            {
                //向右拖动
                if (HorizontalAlignment == HorizontalAlignment.Right)
                {
                    var nNewWidth = vmHMIWindow.Width + e.HorizontalChange;
                    if (nNewWidth < mMinSize)
                    {
                        nNewWidth = mMinSize;
                    }
                    // The cast truncates the fraction, so Width 100 dragged by +20.7 becomes 120;
                    // dragging 60 by −30 gives 30, which is clamped to 50.
                    vmHMIWindow.Width = (uint) nNewWidth;
                }


                if (VerticalAlignment == VerticalAlignment.Bottom)
                {
                    var nNewHeight = vmHMIWindow.Height + e.VerticalChange;
                    if (nNewHeight < mMinSize)
                    {
                        nNewHeight = mMinSize;
                    }
                    vmHMIWindow.Height = (uint) nNewHeight;
                }
            }
        }
    }
}
