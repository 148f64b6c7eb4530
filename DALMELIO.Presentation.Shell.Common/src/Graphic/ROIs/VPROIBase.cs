/*
 * Abstract UserControl base for ROI controls that holds a geometry view model, a zoom factor and a
 * pixel transform as dependency properties. Setting TransformToPixel triggers a static callback
 * that copies its six matrix values into a WPF MatrixTransform, wraps it in a TransformGroup and
 * stores the result in ROIRenderTransform, so that property tracks the pixel transform. No other
 * code in this class writes ROIRenderTransform.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DALMELIO.Core.Geometry;
using DALMELIO.Presentation.ViewModels.Geometry;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ROIs
{
    /// <summary>
    ///  VPROIBase 用于小节点操作的各类ROI操作的基类
    /// </summary>
    public abstract class VPROIBase : UserControl
    {
        #region DependencyProperties     

        public static readonly DependencyProperty GeometryVMProperty =
            DependencyProperty.Register("GeometryVM", typeof(VPGeometryViewModel), typeof(VPROIBase),
                new PropertyMetadata(null));

        public VPGeometryViewModel GeometryVM
        {
            get => (VPGeometryViewModel)GetValue(GeometryVMProperty);
            set => SetValue(GeometryVMProperty, value);
        }

        /// <summary>
        /// Defaults to 1.0; there is no callback or validation, so any double, including zero or
        /// negative, is stored as given.
        /// </summary>
        public static readonly DependencyProperty ZoomProperty =
            DependencyProperty.Register("Zoom", typeof(double), typeof(VPROIBase), new PropertyMetadata(1.0));

        public double Zoom
        {
            get => (double)GetValue(ZoomProperty);
            set => SetValue(ZoomProperty, value);
        }

        /// <summary>
        /// The callback runs only when a different value is assigned, so changing fields on the
        /// same VPTransform object does not rebuild ROIRenderTransform.
        /// </summary>
        public static readonly DependencyProperty TransformToPixelProperty =
            DependencyProperty.Register("TransformToPixel", typeof(VPTransform), typeof(VPROIBase),
                new PropertyMetadata(null, TransformToPixelChanged));

        public VPTransform TransformToPixel
        {
            get => (VPTransform)GetValue(TransformToPixelProperty);
            set => SetValue(TransformToPixelProperty, value);
        }

        public static readonly DependencyProperty ROIRenderTransformProperty =
            DependencyProperty.Register("ROIRenderTransform", typeof(Transform), typeof(VPROIBase),
                new PropertyMetadata(null));

        public Transform ROIRenderTransform
        {
            get => (Transform)GetValue(ROIRenderTransformProperty);
            set => SetValue(ROIRenderTransformProperty, value);
        }

        /// <summary>
        /// Rebuilds the render transform from the pixel transform's matrix each time it changes; a
        /// null new value clears the render transform.
        /// </summary>
        private static void TransformToPixelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The property is registered on VPROIBase, so d is this type or a subclass; the
            // pattern just gives a typed reference.
            if (d is VPROIBase roi)
            {
                VPTransform t = (VPTransform)e.NewValue;
                if (t == null)
                {
                    roi.ROIRenderTransform = null;
                    return;
                }
                // Argument order follows WPF Matrix: M11, M12, M21, M22, OffsetX, OffsetY.
                MatrixTransform mt = new MatrixTransform(t.M11, t.M12, t.M21, t.M22, t.OffsetX, t.OffsetY);
                // Wrapped in a group so more transforms can be added to the same render transform.
                TransformGroup tg = new TransformGroup();
                // A fresh group replaces the previous one on every change, so transforms added to
                // the old group are dropped.
                tg.Children.Add(mt);
                roi.ROIRenderTransform = tg;
            }
        }

        #endregion DependencyProperties
    }
}
