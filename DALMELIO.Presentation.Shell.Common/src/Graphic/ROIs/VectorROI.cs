/*
 * Vector ROI whose look comes entirely from the "vectorStyle" style resource. Its height is pinned
 * to 10, and its origin sits at (5,5) in shape space.
 */
using System;
using System.Windows;
using System.Windows.Shapes;
using DALMELIO.Presentation.Shell.Common.Graphic.Common;
using DALMELIO.Presentation.Shell.Common.Graphic.ControlBases.Adorners;
using DALMELIO.Presentation.Shell.Common.Graphic.ControlBases.ROI;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ROIs
{
    public class VectorROI : RotateROIBase
    {
        private Path mAxisPath;
        public const double OriginOffsetX = 5;
        public const double OriginOffsetY = 5;
        public const double VectorLength = 100.0;

        public const double ArrowProjectLength = 5.0;

        protected override Shape CreateROI()
        {
            // The path is created once and reused. If the style resource is absent, an exception
            // is thrown.
            if (mAxisPath == null)
            {
                if (GeometryResourceManager.Instance.TryGetStyle("vectorStyle", out var style))
                {
                    mAxisPath = new Path { Style = style };
                }
                else
                {
                    throw new Exception("缺少必要的Style");
                }
            }

            return mAxisPath;
        }

        protected override void InitROI()
        {
            base.InitROI();
            ShapeHeight = 10;
        }

        protected override Point GetCenterPoint()
        {
            var point = Transform.Transform(new Point(OriginOffsetX, OriginOffsetY));
            // The centre is the transformed origin rounded to whole units. Math.Round defaults to
            // banker's rounding, so (12.4, 7.6) gives (12, 8) and 2.5 gives 2.
            return new Point(Math.Round(point.X, 0), Math.Round(point.Y, 0));
        }

        protected override AdornerBase CreateAdorner()
        {
            return new VectorAdorner(this);
        }

        /// <summary>
        /// The argument is ignored and the height is always 10. The adorner is updated only if one
        /// exists.
        /// </summary>
        protected override void SetROIHeight(double width)
        {
            ROIElement.Height = 10;
            Adorner?.Update();
        }
    }
}
