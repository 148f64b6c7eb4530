using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace DALMELIO.Presentation.Shell.Common.Graphic.CustomGeometries
{
    /// <summary>
    /// The line segment of a line region, from StartPoint to EndPoint. It also holds the size of
    /// the measuring boxes along it and which of them are hidden, for the shapes built on it.
    /// </summary>
    public class RLine : Shape
    {
        public static readonly DependencyProperty StartPointProperty = DependencyProperty.Register(
            nameof(StartPoint), typeof(Point), typeof(RLine), new FrameworkPropertyMetadata(new Point(), GeometryChanged));

        public static readonly DependencyProperty EndPointProperty = DependencyProperty.Register(
            nameof(EndPoint), typeof(Point), typeof(RLine), new FrameworkPropertyMetadata(new Point(), GeometryChanged));

        public static readonly DependencyProperty RectangleWidthProperty = DependencyProperty.Register(
            nameof(RectangleWidth), typeof(double), typeof(RLine), new FrameworkPropertyMetadata(10.0, GeometryChanged));

        public static readonly DependencyProperty RectangleHeightProperty = DependencyProperty.Register(
            nameof(RectangleHeight), typeof(double), typeof(RLine), new FrameworkPropertyMetadata(10.0, GeometryChanged));

        public static readonly DependencyProperty HideRectanglesProperty = DependencyProperty.Register(
            nameof(HideRectangles), typeof(List<int>), typeof(RLine), new FrameworkPropertyMetadata(new List<int>(), GeometryChanged));

        public Point StartPoint
        {
            get { return (Point)GetValue(StartPointProperty); }
            set { SetValue(StartPointProperty, value); }
        }

        public Point EndPoint
        {
            get { return (Point)GetValue(EndPointProperty); }
            set { SetValue(EndPointProperty, value); }
        }

        public double RectangleWidth
        {
            get { return (double)GetValue(RectangleWidthProperty); }
            set { SetValue(RectangleWidthProperty, value); }
        }

        public double RectangleHeight
        {
            get { return (double)GetValue(RectangleHeightProperty); }
            set { SetValue(RectangleHeightProperty, value); }
        }

        /// <summary>Indexes of the measuring boxes that are not drawn.</summary>
        public List<int> HideRectangles
        {
            get { return (List<int>)GetValue(HideRectanglesProperty); }
            set { SetValue(HideRectanglesProperty, value); }
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                var geometry = new GeometryGroup();
                geometry.Children.Add(new LineGeometry(StartPoint, EndPoint));
                AddToGeometry(geometry);
                return geometry;
            }
        }

        /// <summary>Adds what a derived shape draws beside the line.</summary>
        protected virtual void AddToGeometry(GeometryGroup geometry)
        {
        }

        /// <summary>Called after any property that changes the drawing has changed.</summary>
        protected virtual void OnGeometryChanged()
        {
            InvalidateMeasure();
            InvalidateVisual();
        }

        protected static void GeometryChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((RLine)d).OnGeometryChanged();
        }
    }
}
