/*
 * Handles for a fixed-length vector ROI. The move thumb sits on the origin at (5,5) in shape
 * coordinates, the rotate thumb sits near the tip, and rotation pivots on that origin.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using DALMELIO.Presentation.Shell.Common.Graphic.ControlBases.Adorners;
using DALMELIO.Presentation.Shell.Common.Graphic.Helpers;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ROIs
{
    public class VectorAdorner : RotatableAdorner
    {
        public VectorAdorner(VectorROI adorned)
            : base(adorned)
        {
            // The move thumb takes the resize colour.
            MoveThumbColor = ResizeThumbColor;
        }

        protected override Point GetRotateCenter()
        {
            // Pivot is the vector origin, matching VectorROI's OriginOffsetX and OriginOffsetY,
            // mapped through the ROI's Transform.
            return mROIBase.Transform.Transform(new Point(5, 5));
        }

        protected override Point GetRotateThumbLocation(Thumb thumb)
        {
            if (thumb == mRotateThumb)
            {
                // Reported location is (105,5), while ArrangeRotateThumb places the thumb at
                // (100,5).
                return TransformPointToCanvas(new Point(105, 5));
            }

            return new Point();
        }

        protected override FrameworkElementFactory CreateMoveThumbShape()
        {
            return ThumbHelper.CreateShapeElementFactory<System.Windows.Shapes.Ellipse>(
                ThumbHelper.CreateBrushFromString(MoveShapeString, Brushes.Transparent), MoveThumbColor, 2);
        }

        protected override void ArrangeRotateThumb()
        {
            ArrangeThumb(mRotateThumb, new Point(100, 5), true);
        }

        protected override void ArrangeMoveThumb()
        {
            // The move thumb is sized to a ThumbSize square before it is arranged on the origin.
            mMoveThumb.Width = ThumbSize;
            mMoveThumb.Height = ThumbSize;
            ArrangeThumb(mMoveThumb, new Point(5, 5), true);
        }
    }
}
