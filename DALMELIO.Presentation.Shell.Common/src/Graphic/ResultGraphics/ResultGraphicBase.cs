/*
 * Base WPF element that draws one geometry of type T, holding the zoom, selection, a
 * model-to-pixel transform and the geometry as dependency properties. Changing Zoom or IsSelected
 * only invalidates the visual. A new TransformToPixel is copied into RenderTransform and also
 * refreshes the tooltip from the geometry. Helpers give a stroke width that cancels the
 * transform's scale and a frozen brush taken from the geometry's colour strings.
 */
namespace DALMELIO.Presentation.Shell.Common.Graphic.ResultGraphics
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using DALMELIO.Core.Geometry;

    /// <summary>
    /// Class ResultGraphicBase
    /// </summary>
    internal class ResultGraphicBase<T> : FrameworkElement
        where T : VPGeometry
    {
        /// <summary>
        /// The zoom property
        /// </summary>
        public static readonly DependencyProperty ZoomProperty =
            DependencyProperty.Register(nameof(Zoom), typeof(double), typeof(ResultGraphicBase<T>),
                new PropertyMetadata(1.0, DataChanged));

        /// <summary>
        /// The is selected property
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register(nameof(IsSelected), typeof(bool), typeof(ResultGraphicBase<T>),
                new PropertyMetadata(false, DataChanged));

        /// <summary>
        /// The transform to pixel property
        /// </summary>
        public static readonly DependencyProperty TransformToPixelProperty =
            DependencyProperty.Register(nameof(TransformToPixel), typeof(VPTransform), typeof(ResultGraphicBase<T>),
                new PropertyMetadata(null, TransformToPixelChanged));

        /// <summary>
        /// The geometry property
        /// </summary>
        public static readonly DependencyProperty GeometryProperty =
            DependencyProperty.Register(nameof(Geometry), typeof(T), typeof(ResultGraphicBase<T>), new PropertyMetadata(null));

        /// <summary>
        /// Has no change callback of its own; it only decides whether PropertyChanged redraws the
        /// element.
        /// </summary>
        public static readonly DependencyProperty MonitoringDetailNotificationProperty =
          DependencyProperty.Register(nameof(MonitoringDetailNotification), typeof(bool), typeof(ResultGraphicBase<T>), new PropertyMetadata(false));

        /// <summary>
        /// Defaults to 5.0 and is exposed through BackgroundThicknessRatio as a plain field, so
        /// changing it does not trigger a redraw.
        /// </summary>
        protected double _backgroundThicknessRatio = 5.0;
        /// <summary>
        /// The convertor
        /// </summary>
        protected static BrushConverter Convertor = new BrushConverter();


        public double Zoom
        {
            get => (double)GetValue(ZoomProperty);
            set => SetValue(ZoomProperty, value);
        }

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        public VPTransform TransformToPixel
        {
            get => (VPTransform)GetValue(TransformToPixelProperty);
            set => SetValue(TransformToPixelProperty, value);
        }

        public T Geometry
        {
            get => (T)GetValue(GeometryProperty);
            set => SetValue(GeometryProperty, value);
        }

        public bool MonitoringDetailNotification
        {
            get => (bool)GetValue(MonitoringDetailNotificationProperty);
            set => SetValue(MonitoringDetailNotificationProperty, value);
        }

        public double BackgroundThicknessRatio
        {
            get => _backgroundThicknessRatio;
            set => _backgroundThicknessRatio = value;
        }

        /// <summary>
        /// Stored on the geometry: with no geometry, reads return 0 and writes are ignored, and
        /// writes do not invalidate the visual.
        /// </summary>
        public double Thickness
        {
            get => Geometry?.Thickness ?? 0;
            set
            {
                if (Geometry == null) return;
                Geometry.Thickness = value;
            }
        }



        /// <summary>
        /// Gets the thickness.
        /// </summary>
        /// <returns>System.Double.</returns>
        protected double GetThickness()
        {
            // Requires TransformToPixel to be set; dividing by the transformed length makes the
            // RenderTransform built from the same matrix scale it back to Thickness pixels over
            // Zoom, e.g. Thickness 2 mapped to (8,0) gives 4 / 8 / 1 = 0.5 at Zoom 1.
            return Math.Pow(Thickness, 2) / TransformToPixel.Transform(new VPVector(Thickness, 0)).GetLength() / Zoom;
        }

        /// <summary>
        /// Gets the brush.
        /// </summary>
        /// <returns>Brush.</returns>
        public Brush GetBrush()
        {
            Brush rawBrush = null;
            // Selection picks SelectedColor, otherwise Color; both go through the shared
            // BrushConverter, so Geometry must be set and both strings must be valid brush text.
            if (IsSelected)
            {
                rawBrush = (Brush)Convertor.ConvertFromString(Geometry.SelectedColor);
            }
            else
            {
                rawBrush = (Brush)Convertor.ConvertFromString(Geometry.Color);
            }
            // A frozen brush is read-only, so WPF can skip change tracking and share it across
            // threads.
            rawBrush.Freeze();
            return rawBrush;
        }

        /// <summary>
        /// Datas the changed.
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The e.</param>
        private static void DataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ResultGraphicBase<T>)d).InvalidateVisual();
        }

        /// <summary>
        /// Turns the new VPTransform into a WPF RenderTransform. Setting the property to null
        /// resets the RenderTransform to identity.
        /// </summary>
        private static void TransformToPixelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var instance = (ResultGraphicBase<T>)d;
            var value = (VPTransform)e.NewValue;
            // A null transform falls back to identity and redraws, leaving ToolTip as it was.
            if (value == null)
            {
                instance.RenderTransform = Transform.Identity;
                instance.InvalidateVisual();
                return;
            }
            // The six affine components are copied one to one into a WPF matrix and wrapped in a
            // TransformGroup before being set as RenderTransform.
            var flipY = new MatrixTransform(value.M11, value.M12, value.M21, value.M22, value.OffsetX, value.OffsetY);
            var group = new TransformGroup();
            group.Children.Add(flipY);
            instance.RenderTransform = group;
            // The tooltip is refreshed only here, so it shows Geometry.Tip as of the last non-null
            // transform change.
            if (instance.Geometry != null)
                instance.ToolTip = instance.Geometry.Tip;
            instance.InvalidateVisual();
        }

        /// <summary>
        /// Has the signature of a property change callback and redraws only while
        /// MonitoringDetailNotification is true.
        /// </summary>
        public static void PropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var instance = (ResultGraphicBase<T>)d;
            if (instance.MonitoringDetailNotification)
            {
                instance.InvalidateVisual();
            }
        }
    }
}
