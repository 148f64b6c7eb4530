/*
 * Ring or ring-sector ROI drawn as a Path, with angles, outer and inner radius rebuilt into
 * geometry on each refresh. Its box is a square twice the larger radius, with the ring centred in
 * it. When the sweep normalizes to zero and mAutoDrawCircle is set, a closed ring is drawn instead
 * of a sector.
 */
using System.Windows;
using System.Windows.Shapes;
using DALMELIO.Presentation.Shell.Common.Graphic.Common;
using DALMELIO.Presentation.Shell.Common.Graphic.ControlBases.Adorners;
using DALMELIO.Presentation.Shell.Common.Graphic.ControlBases.ROI;
using DALMELIO.Presentation.Shell.Common.Graphic.Helpers;
using Geometry = System.Windows.Media.Geometry;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ROIs
{
    public class RingROI : RotateROIBase
    {
        /// <summary>
        /// Created by CreateROI; ReDrawRing replaces its Data, so CreateROI must have run first.
        /// </summary>
        private Path mRing;

        public double StartAngle { get; set; }
        /// <summary>
        /// The defaults give a 270-degree sector between radii 100 and 60.
        /// </summary>
        public double EndAngle { get; set; } = 270;
        public double BigCircleRadius { get; set; } = 100;
        public double SmallCircleRadius { get; set; } = 60;
        public Point CircleCenter { get; set; }

        internal bool mAutoDrawCircle = true;

        protected override AdornerBase CreateAdorner()
        {
            return new RingAdorner(this);
        }

        protected override Shape CreateROI()
        {
            mRing = new Path { Data = CreateGeometry(StartAngle, EndAngle) };
            return mRing;
        }

        private Geometry CreateGeometry(double startAngle, double endAngle)
        {
            bool isLargeArc = false;
            // CircleCenter is reset to the box centre on every rebuild, so a value assigned from
            // outside lasts only until the next redraw.
            CircleCenter = new Point(ShapeWidth / 2, ShapeHeight / 2);
            var rotate = GeometryHelper.GetNormaizeAngle(endAngle - startAngle);
            if (mAutoDrawCircle && rotate == 0)
            {
                return DrawingHelper.CreateRing(CircleCenter, BigCircleRadius, SmallCircleRadius);
            }

            if (rotate > 180)
            {
                isLargeArc = true;
            }

            Point start = GeometryHelper.GetPointOnCircle(CircleCenter, BigCircleRadius, startAngle);
            Point end = GeometryHelper.GetPointOnCircle(CircleCenter, BigCircleRadius, endAngle);
            Point innerEnd = GeometryHelper.GetPointOnCircle(CircleCenter, SmallCircleRadius, startAngle);
            Point innerStart = GeometryHelper.GetPointOnCircle(CircleCenter, SmallCircleRadius, endAngle);

            return DrawingHelper.CreateAnnulus(start, end, innerEnd,
                innerStart,
                BigCircleRadius, SmallCircleRadius, isLargeArc);
        }

        protected internal override void RefreshROI()
        {
            base.RefreshROI();
            // The box becomes a square of twice the larger radius, for example 200 by 200 for
            // radii 100 and 60. CenterPoint is saved and restored around the resize so the ring
            // does not shift.
            var radius = BigCircleRadius > SmallCircleRadius ? BigCircleRadius : SmallCircleRadius;
            var centerPoint = CenterPoint;
            ShapeWidth = radius * 2;
            ShapeHeight = ShapeWidth;
            CenterPoint = centerPoint;
            ReDrawRing();
        }

        internal void ReDrawRing()
        {
            mRing.Data = CreateGeometry(StartAngle, EndAngle);
        }
    }
}
