using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace DALMELIO.Presentation.Shell.Common.Graphic.CustomGeometries
{
    /// <summary>
    /// A rectangle region of RectangleWidth by RectangleHeight from the shape's origin; with
    /// IsShowArrow it also shows the search direction, an arrow along its width through the
    /// middle, from the left side to the right.
    /// </summary>
    public class CaliperRectangle : Shape
    {
        public static readonly DependencyProperty RectangleWidthProperty = DependencyProperty.Register(
            nameof(RectangleWidth), typeof(double), typeof(CaliperRectangle),
            new FrameworkPropertyMetadata(100.0, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty RectangleHeightProperty = DependencyProperty.Register(
            nameof(RectangleHeight), typeof(double), typeof(CaliperRectangle),
            new FrameworkPropertyMetadata(100.0, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty IsShowArrowProperty = DependencyProperty.Register(
            nameof(IsShowArrow), typeof(bool), typeof(CaliperRectangle),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender));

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

        public bool IsShowArrow
        {
            get { return (bool)GetValue(IsShowArrowProperty); }
            set { SetValue(IsShowArrowProperty, value); }
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                var geometry = new GeometryGroup();
                geometry.Children.Add(new RectangleGeometry(new Rect(0, 0, RectangleWidth, RectangleHeight)));
                if (IsShowArrow)
                {
                    geometry.Children.Add(CaliperShapes.CreateArrow(new Point(0, RectangleHeight / 2),
                        new Point(RectangleWidth, RectangleHeight / 2), System.Math.Min(RectangleWidth, RectangleHeight) / 4));
                }
                return geometry;
            }
        }
    }
}
