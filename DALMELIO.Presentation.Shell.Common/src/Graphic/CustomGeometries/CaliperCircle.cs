using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using DALMELIO.Presentation.Shell.Common.Graphic.Helpers;

namespace DALMELIO.Presentation.Shell.Common.Graphic.CustomGeometries
{
    /// <summary>
    /// A caliper arc: the arc of Radius about CenterPoint from StartAngle to EndAngle (degrees,
    /// clockwise on screen), with CaliperCount boxes at the middles of equal shares of the sweep,
    /// each RectangleWidth along the arc and RectangleHeight across it (its bottom side outward),
    /// and an arrow across the middle of the arc, outward or inward as IsArrowTowardOutside says.
    /// </summary>
    public class CaliperCircle : Shape
    {
        public static readonly DependencyProperty RadiusProperty = Register(nameof(Radius), 100.0);
        public static readonly DependencyProperty RectangleWidthProperty = Register(nameof(RectangleWidth), 10.0);
        public static readonly DependencyProperty RectangleHeightProperty = Register(nameof(RectangleHeight), 10.0);
        public static readonly DependencyProperty CaliperCountProperty = Register(nameof(CaliperCount), 4);
        public static readonly DependencyProperty IsArrowTowardOutsideProperty = Register(nameof(IsArrowTowardOutside), true);
        public static readonly DependencyProperty CenterPointProperty = Register(nameof(CenterPoint), new Point());
        public static readonly DependencyProperty StartAngleProperty = Register(nameof(StartAngle), 0.0);
        public static readonly DependencyProperty EndAngleProperty = Register(nameof(EndAngle), 180.0);
        public static readonly DependencyProperty IsLargeArcProperty = Register(nameof(IsLargeArc), false);

        private static DependencyProperty Register(string name, object defaultValue)
        {
            return DependencyProperty.Register(name, defaultValue.GetType(), typeof(CaliperCircle),
                new FrameworkPropertyMetadata(defaultValue, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender));
        }

        public double Radius
        {
            get { return (double)GetValue(RadiusProperty); }
            set { SetValue(RadiusProperty, value); }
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

        public int CaliperCount
        {
            get { return (int)GetValue(CaliperCountProperty); }
            set { SetValue(CaliperCountProperty, value); }
        }

        public bool IsArrowTowardOutside
        {
            get { return (bool)GetValue(IsArrowTowardOutsideProperty); }
            set { SetValue(IsArrowTowardOutsideProperty, value); }
        }

        public Point CenterPoint
        {
            get { return (Point)GetValue(CenterPointProperty); }
            set { SetValue(CenterPointProperty, value); }
        }

        public double StartAngle
        {
            get { return (double)GetValue(StartAngleProperty); }
            set { SetValue(StartAngleProperty, value); }
        }

        public double EndAngle
        {
            get { return (double)GetValue(EndAngleProperty); }
            set { SetValue(EndAngleProperty, value); }
        }

        public bool IsLargeArc
        {
            get { return (bool)GetValue(IsLargeArcProperty); }
            set { SetValue(IsLargeArcProperty, value); }
        }

        /// <summary>
        /// The boxes in order from StartAngle: box i is centred on the arc at
        /// StartAngle + sweep * (i + 0.5) / CaliperCount and turned to lie along the arc.
        /// </summary>
        public List<CaliperInfo> CaliperLocationInfos
        {
            get
            {
                var infos = new List<CaliperInfo>();
                double split = GeometryHelper.GetNormaizeAngle(EndAngle - StartAngle) / CaliperCount;
                for (int i = 0; i < CaliperCount; i++)
                {
                    double angle = StartAngle + split * (i + 0.5);
                    infos.Add(new CaliperInfo(GeometryHelper.GetPointOnCircle(CenterPoint, Radius, angle), angle - 90, RectangleWidth, RectangleHeight));
                }
                return infos;
            }
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                var geometry = new GeometryGroup();
                var figure = new PathFigure { StartPoint = GeometryHelper.GetPointOnCircle(CenterPoint, Radius, StartAngle) };
                figure.Segments.Add(new ArcSegment(GeometryHelper.GetPointOnCircle(CenterPoint, Radius, EndAngle),
                    new Size(Radius, Radius), 0, IsLargeArc, SweepDirection.Clockwise, true));
                geometry.Children.Add(new PathGeometry(new[] { figure }));

                foreach (var info in CaliperLocationInfos)
                {
                    geometry.Children.Add(CaliperShapes.CreateBox(info));
                }

                double middle = StartAngle + GeometryHelper.GetNormaizeAngle(EndAngle - StartAngle) / 2;
                double tipRadius = Radius + (IsArrowTowardOutside ? RectangleHeight : -RectangleHeight) / 2;
                geometry.Children.Add(CaliperShapes.CreateArrow(GeometryHelper.GetPointOnCircle(CenterPoint, Radius, middle),
                    GeometryHelper.GetPointOnCircle(CenterPoint, tipRadius, middle), RectangleHeight / 4));
                return geometry;
            }
        }
    }
}
