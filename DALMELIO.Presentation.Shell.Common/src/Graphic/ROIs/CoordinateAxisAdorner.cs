/*
 * Adorner for a coordinate-axis ROI. It places one rotate thumb at the tip of the X axis and one
 * at the tip of the Y axis, and a small light-blue elliptical move thumb at the origin. Rotation
 * is about the ROI's CenterPoint. When a move starts, the pointer is mapped into ROI coordinates
 * through the inverse of MixedTransform, and a copy of that inverse is kept. Each later delta maps
 * the pointer through that copy and moves the ROI once either axis change reaches MinimalDelt.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using DALMELIO.Presentation.Shell.Common.Graphic.ControlBases.Adorners;
using DALMELIO.Presentation.Shell.Common.Graphic.CustomGeometries;
using DALMELIO.Presentation.Shell.Common.Graphic.Helpers;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ROIs
{
    public class CoordinateAxisAdorner : RotatableAdorner
    {
        private readonly Thumb mXRotateThumb;
        private readonly Thumb mYRotateThumb;

        private Point mMoveDragStartPoint;
        public CoordinateAxisAdorner(CoordinateAxisROI adorned) : base(adorned)
        {
            // Two separate rotate thumbs are created, and GetRotateThumbLocation tells them apart
            // by reference.
            mXRotateThumb = CreateRotateThumb();
            mYRotateThumb = CreateRotateThumb();

            RegistThumb(mXRotateThumb);
            RegistThumb(mYRotateThumb);

            MoveThumbColor = Brushes.LightBlue;
            mMoveThumb.DragStarted += MMoveThumb_DragStarted;
        }
        protected override Point GetRotateCenter()
        {
            return mROI.CenterPoint;
        }

        protected override Point GetRotateThumbLocation(Thumb thumb)
        {
            if (thumb == mXRotateThumb)
            {
                // The X tip is the origin offset plus the X axis length. For example, an offset of
                // (10,20) and a length of 100 give (110,20) before the point is converted to
                // canvas coordinates.
                return TransformPointToCanvas(new Point(mROI.OriginOffsetX + mROI.AxisLengthX, mROI.OriginOffsetY));
            }
            else if (thumb == mYRotateThumb)
            {
                return TransformPointToCanvas(new Point(mROI.OriginOffsetX, mROI.OriginOffsetY + mROI.AxisLengthY));
            }
            // A thumb that is neither rotate thumb gets the default (0,0).
            return default(Point);
        }
        protected override FrameworkElementFactory CreateMoveThumbShape()
        {
            return ThumbHelper.CreateShapeElementFactory<Ellipse>(ThumbHelper.CreateBrushFromString(MoveShapeString, Brushes.Transparent),
                MoveThumbColor, 2);
        }

        protected override void ArrangeRotateThumb()
        {
            ArrangeThumb(mXRotateThumb, new Point(mROI.OriginOffsetX + mROI.AxisLengthX, mROI.OriginOffsetY), false);
            ArrangeThumb(mYRotateThumb, new Point(mROI.OriginOffsetX, mROI.OriginOffsetY + mROI.AxisLengthY), false);
        }

        protected override void ArrangeMoveThumb()
        {
            // The move thumb is a ThumbSize square placed at the axis origin.
            mMoveThumb.Width = ThumbSize;
            mMoveThumb.Height = ThumbSize;
            ArrangeThumb(mMoveThumb, new Point(mROI.OriginOffsetX, mROI.OriginOffsetY), false);
        }

        protected override void OnMoveDragDelta(Thumb thumb, DragDeltaEventArgs e)
        {
            // The transform copied at drag start is used here, so the mapping stays fixed while
            // the ROI moves during the drag.
            var newPoint = mPreTransform.Transform(Mouse.GetPosition(mROI.MainCanvas));
            double deltX = newPoint.X - mMoveDragStartPoint.X;
            double deltY = newPoint.Y - mMoveDragStartPoint.Y;
            // When both changes are below MinimalDelt, the start point is kept. Small movements
            // then add up until one axis passes the threshold.
            if (System.Math.Abs(deltX) < MinimalDelt && System.Math.Abs(deltY) < MinimalDelt)
                return;
            mMoveDragStartPoint = newPoint;
            MoveROI(deltX, deltY);
            Update();
        }

        private void MMoveThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            mMoveDragStartPoint = mROI.MixedTransform.Inverse.Transform(Mouse.GetPosition(mROI.MainCanvas));
            // A copy of the inverse is kept for the whole drag, which separates it from later
            // changes to MixedTransform.
            mPreTransform = mROI.MixedTransform.Inverse.Clone();
        }

        private CoordinateAxisROI mROI => mROIBase as CoordinateAxisROI;
        private CoordinateAxis mCoordinate => mROI?.ROIElement as CoordinateAxis;
    }
}
