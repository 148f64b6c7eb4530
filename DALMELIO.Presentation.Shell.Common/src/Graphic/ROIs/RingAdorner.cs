/*
 * Editing handles for a ring-sector ROI. Three resize thumbs sit on the sector's bisector at the
 * outer, middle and inner radius, and two rotate thumbs sit on the outer edge at the start and end
 * angles. The outer and inner thumbs set a radius from the mouse's distance to the ring centre.
 * The middle thumb pins the two mid-radius end points and moves the centre along their
 * perpendicular bisector, which bends or flattens the arc. Each edit writes to the RingROI, calls
 * RefreshROI to rebuild the shape, and calls Update so the thumbs follow.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using DALMELIO.Presentation.Shell.Common.Graphic.ControlBases.Adorners;
using DALMELIO.Presentation.Shell.Common.Graphic.Helpers;
using Cursors = System.Windows.Input.Cursors;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using VerticalAlignment = System.Windows.VerticalAlignment;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ROIs
{
    //圆环可平移，可旋转，可改大小，改形状
    public class RingAdorner : RotatableAdorner
    {
        /// <summary>
        /// Canvas-space points at the mid radius on the start and end angles. They are captured
        /// when the middle drag starts and held fixed for the rest of that drag.
        /// </summary>
        private Point mFixPoint1;
        private Point mFixPoint2;
        /// <summary>
        /// Midpoint of the chord between the two fixed points; the line the mouse is projected onto
        /// passes through it.
        /// </summary>
        private Point mFixCenterPoint;
        /// <summary>
        /// Mouse position at drag start, projected onto that line. Its side of the chord is
        /// compared with the live mouse to decide when the sweep flips.
        /// </summary>
        private Point mStartPointOnCircle;
        /// <summary>
        /// Slope of the line through the chord midpoint that is perpendicular to the chord,
        /// computed as -dx/dy of the chord.
        /// </summary>
        private double mCenterSolpe;
        protected readonly Thumb mBigResizeThumb; //大圆调整大小
        protected readonly Thumb mSmallResizeThumb; //小圆调整大小        
        protected readonly Thumb mMidResizeThumb; //中间的可移动圆调整整体
        protected readonly Thumb mStartRotateThumb; //开始角度的旋转Thumb
        protected readonly Thumb mEndRotateThumb; //结束角度的旋转Thumb

        /// <summary>
        /// The outer, middle and inner resize thumbs are created with top, centre and bottom
        /// alignment and later placed by ArrangeResizeThumb. The rotate thumbs are registered
        /// separately, and RotateROI and GetRotateThumbLocation tell them apart by reference.
        /// </summary>
        public RingAdorner(RingROI adorned)
            : base(adorned)
        {
            mBigResizeThumb = CreateAndRegistResizeThumb(Cursors.SizeAll,
                HorizontalAlignment.Center, VerticalAlignment.Top);
            mMidResizeThumb = CreateAndRegistResizeThumb(Cursors.SizeAll,
                HorizontalAlignment.Center, VerticalAlignment.Center);
            mSmallResizeThumb = CreateAndRegistResizeThumb(Cursors.SizeAll,
                HorizontalAlignment.Center, VerticalAlignment.Bottom);

            // Only the outer and inner thumbs get the radius swap on completion; the middle thumb
            // has its own start, delta and completion handlers.
            mBigResizeThumb.DragCompleted += ResizeThumb_DragCompleted;
            mSmallResizeThumb.DragCompleted += ResizeThumb_DragCompleted;
            mMidResizeThumb.DragStarted += MMidResizeThumb_DragStarted;
            mMidResizeThumb.DragDelta += MMidResizeThumb_DragDelta;
            mMidResizeThumb.DragCompleted += MMidResizeThumb_DragCompleted;
            // All thumbs share the ROI's MixedTransform, so positions arranged in shape-local
            // coordinates around CircleCenter are drawn where the ROI is.
            DoSomethingForAllResizeThumbs(t => { t.RenderTransform = mRingROI.MixedTransform; });

            mStartRotateThumb = CreateRotateThumb();
            mEndRotateThumb = CreateRotateThumb();
            RegistThumb(mStartRotateThumb);
            RegistThumb(mEndRotateThumb);
            mStartRotateThumb.RenderTransform = mRingROI.MixedTransform;
            mEndRotateThumb.RenderTransform = mRingROI.MixedTransform;
        }

        /// <summary>
        /// Rotation pivots on the ring centre, mapped from shape coordinates to canvas coordinates.
        /// </summary>
        protected override Point GetRotateCenter()
        {
            return TransformPointToCanvas(mRingROI.CircleCenter);
        }

        /// <summary>
        /// 拖动开始的时候，要先把两个固定点计算出来。
        /// </summary>
        private void MMidResizeThumb_DragStarted(Object sender, DragStartedEventArgs e)
        {
            // Full-ring drawing is turned off during the drag, so a sweep that normalizes to zero
            // still draws as a sector and the middle thumb stays visible. DragCompleted turns it
            // back on.
            mRingROI.mAutoDrawCircle = false;
            // fixY is the mid radius between the two circles; for example, radii 100 and 60 give
            // 80.
            var fixY = Math.Abs(mRingROI.BigCircleRadius + mRingROI.SmallCircleRadius) / 2;
            mFixPoint1 = GeometryHelper.GetPointOnCircle(mRingROI.CircleCenter, fixY, mRingROI.StartAngle);
            mFixPoint2 = GeometryHelper.GetPointOnCircle(mRingROI.CircleCenter, fixY, mRingROI.EndAngle);
            // Both points are moved to canvas coordinates, where the mouse position is read.
            mFixPoint1 = TransformPointToCanvas(mFixPoint1);
            mFixPoint2 = TransformPointToCanvas(mFixPoint2);
            mFixCenterPoint = new Point((mFixPoint1.X + mFixPoint2.X) / 2, (mFixPoint1.Y + mFixPoint2.Y) / 2);
            // Example: fixed points (0,0) and (10,10) give (0-10)/(10-0) = -1, which is
            // perpendicular to the chord's slope of 1.
            mCenterSolpe = (mFixPoint1.X - mFixPoint2.X) / (mFixPoint2.Y - mFixPoint1.Y);
            mStartPointOnCircle = GeometryHelper.GetProjectivePoint(mFixCenterPoint, mCenterSolpe,
                Mouse.GetPosition(mRingROI.MainCanvas));
            Console.WriteLine($"Fix1:{mFixPoint1},Fix2:{mFixPoint2}");
        }

        private void MMidResizeThumb_DragDelta(Object sender, DragDeltaEventArgs e)
        {
            // Each step reprojects the mouse onto the bisector line, so only movement toward or
            // away from the chord has an effect.
            var currentMousePoint = Mouse.GetPosition(mRingROI.MainCanvas);
            var projectivePoint =
                GeometryHelper.GetProjectivePoint(mFixCenterPoint, mCenterSolpe, currentMousePoint);
            // The new centre comes from the projected point and the two fixed points. The new mid
            // radius is its distance to the first fixed point, with both points mapped through the
            // ROI's Transform.
            var newCircleCenter = GeometryHelper.GetCircleCenter(projectivePoint, mFixPoint1, mFixPoint2);
            var newRadius = GeometryHelper.GetDistance(mRingROI.Transform.Transform(newCircleCenter),
                mRingROI.Transform.Transform(mFixPoint1));
            // Ring width is preserved: outer 100 and inner 60 (width 40) with a new mid radius of
            // 150 give 170 and 130.
            var deltaRadius = mRingROI.BigCircleRadius - mRingROI.SmallCircleRadius;
            mRingROI.BigCircleRadius = newRadius + deltaRadius / 2;
            mRingROI.SmallCircleRadius = newRadius - deltaRadius / 2;
            // An inner radius of zero or below is replaced by MinimalSize; the outer radius keeps
            // its computed value.
            if (mRingROI.SmallCircleRadius <= 0)
            {
                mRingROI.SmallCircleRadius = MinimalSize;
            }

            // The angles of the fixed points as seen from the new centre, rounded to whole values,
            // become the new start and end angles.
            mRingROI.StartAngle =
                Math.Round(GeometryHelper.GetAngleOfLine(mRingROI.Transform.Transform(newCircleCenter),
                    mRingROI.Transform.Transform(mFixPoint1)));
            mRingROI.EndAngle =
                Math.Round(GeometryHelper.GetAngleOfLine(mRingROI.Transform.Transform(newCircleCenter),
                    mRingROI.Transform.Transform(mFixPoint2)));
            // CenterPoint receives the canvas-space centre; RefreshROI keeps it while it resizes
            // the shape box.
            mRingROI.CenterPoint = newCircleCenter;
            // A negative product means the drag-start point and the current mouse lie on opposite
            // sides of the chord line. In that case start and end are exchanged, so the sweep runs
            // the other way between the fixed points.
            if (GeometryHelper.JudgePointInLine(mFixPoint1, mFixPoint2, mStartPointOnCircle) *
                GeometryHelper.JudgePointInLine(mFixPoint1, mFixPoint2, currentMousePoint) < 0)
            {
                var temp = mRingROI.StartAngle;
                mRingROI.StartAngle = mRingROI.EndAngle;
                mRingROI.EndAngle = temp;
            }

            Console.WriteLine($"Fix1:{mFixPoint1},Fix2:{mFixPoint2},新的圆心:{newCircleCenter}");
            // RefreshROI rebuilds the shape and its box, then Update rearranges the thumbs for the
            // new radii and angles.
            mRingROI.RefreshROI();
            Update();
        }

        private void MMidResizeThumb_DragCompleted(Object sender, DragCompletedEventArgs e)
        {
            mRingROI.mAutoDrawCircle = true;
        }

        private void ResizeThumb_DragCompleted(Object sender, DragCompletedEventArgs e)
        {
            // During a drag the inner radius can pass the outer one. On release they are swapped
            // so BigCircleRadius is the larger; for example, 100 and 120 become 120 and 100.
            if (mRingROI.SmallCircleRadius > mRingROI.BigCircleRadius)
            {
                var temp = mRingROI.SmallCircleRadius;
                mRingROI.SmallCircleRadius = mRingROI.BigCircleRadius;
                mRingROI.BigCircleRadius = temp;
            }
        }

        /// <summary>
        /// The angle change is added only to the edge whose thumb is dragged, so the sweep grows or
        /// shrinks. The middle thumb returns without a refresh, and any other thumb only refreshes.
        /// </summary>
        protected override void RotateROI(Thumb thumb, double angle)
        {
            if (thumb == mStartRotateThumb)
            {
                mRingROI.StartAngle += angle;
                Console.WriteLine(
                    $"开始角度为:{mRingROI.StartAngle},结束角度为:{mRingROI.EndAngle},相差的角度为:{GeometryHelper.GetNormaizeAngle(mRingROI.EndAngle - mRingROI.StartAngle)}");
            }
            else if (thumb == mEndRotateThumb)
            {
                mRingROI.EndAngle += angle;
                Console.WriteLine(
                    $"开始角度为:{mRingROI.StartAngle},结束角度为:{mRingROI.EndAngle},相差的角度为:{GeometryHelper.GetNormaizeAngle(mRingROI.EndAngle - mRingROI.StartAngle)}");
            }
            else if (thumb == mMidResizeThumb)

            {
                return;
            }

            mRingROI.RefreshROI();
        }

        /// <summary>
        /// Rotate thumbs sit on the circle of BigCircleRadius at their own angle, mapped to canvas
        /// coordinates; any other thumb gets the origin.
        /// </summary>
        protected override Point GetRotateThumbLocation(Thumb thumb)
        {
            if (thumb == mStartRotateThumb)
            {
                return TransformPointToCanvas(
                    GeometryHelper.GetPointOnCircle(mRingROI.CircleCenter, mRingROI.BigCircleRadius,
                        mRingROI.StartAngle));
            }

            if (thumb == mEndRotateThumb)
            {
                return TransformPointToCanvas(
                    GeometryHelper.GetPointOnCircle(mRingROI.CircleCenter, mRingROI.BigCircleRadius,
                        mRingROI.EndAngle));
            }

            return new Point();
        }

        /// <summary>
        /// The new radius is the canvas distance from the mouse to the ring centre. Changes no
        /// larger than MinimalDelt are ignored, which skips redraws for tiny moves. The inner thumb
        /// may pass the outer radius until drag completion swaps them.
        /// </summary>
        protected override void OnResizeDragDelta(Thumb thumb, DragDeltaEventArgs e)
        {
            var radius = GeometryHelper.GetDistance(Mouse.GetPosition(mRingROI.MainCanvas),
                TransformPointToCanvas(mRingROI.CircleCenter));
            if (thumb == mBigResizeThumb)
            {
                if (Math.Abs(radius - mRingROI.BigCircleRadius) > MinimalDelt)
                {
                    mRingROI.BigCircleRadius = radius;
                    mRingROI.RefreshROI();
                    Update();
                }
            }
            else if (thumb == mSmallResizeThumb)
            {
                if (Math.Abs(radius - mRingROI.SmallCircleRadius) > MinimalDelt)
                {
                    mRingROI.SmallCircleRadius = radius;
                    mRingROI.RefreshROI();
                    Update();
                }
            }
        }

        /// <summary>
        /// Example: start 0 and end 270 give a normalized sweep of 270, so all three thumbs line up
        /// at 135.
        /// </summary>
        protected override void ArrangeResizeThumb()
        {
            var size = new Size(ThumbSize, ThumbSize);
            var bigResizeCircleRadius = mRingROI.BigCircleRadius;
            var middleCircleRadius = (mRingROI.BigCircleRadius + mRingROI.SmallCircleRadius) / 2;
            var smallResizeCircleRadius = mRingROI.SmallCircleRadius;
            var angle = mRingROI.StartAngle + 
                        GeometryHelper.GetNormaizeAngle(mRingROI.EndAngle - mRingROI.StartAngle) / 2;
            bool drawToCircle = false;
            // When the half sweep normalizes to zero, as for a closed ring, the thumbs move to the
            // opposite side. The middle thumb is hidden there, because the two end points its drag
            // pins would coincide.
            if (mRingROI.mAutoDrawCircle &&
                GeometryHelper.GetNormaizeAngle(angle - mRingROI.StartAngle) == 0)
            {
                angle += 180;
                drawToCircle = true;
            }

            // If the radii are crossed mid-drag, the outer thumb is still placed on the larger
            // circle and the inner thumb on the smaller.
            if (mRingROI.BigCircleRadius < mRingROI.SmallCircleRadius)
            {
                bigResizeCircleRadius = mRingROI.SmallCircleRadius;
                smallResizeCircleRadius = mRingROI.BigCircleRadius;
            }

            var bigResizeCenterPoint = GeometryHelper.GetPointOnCircle(mRingROI.CircleCenter,
                bigResizeCircleRadius, angle);
            var middleResizeCenterPoint = GeometryHelper.GetPointOnCircle(mRingROI.CircleCenter,
                middleCircleRadius, angle);
            var smallResizeCenterPoint = GeometryHelper.GetPointOnCircle(mRingROI.CircleCenter,
                smallResizeCircleRadius, angle);
            // Each Rect is shifted by ThumbOffset so the thumb is centred on its point.
            mBigResizeThumb.Arrange(new Rect(
                new Point(bigResizeCenterPoint.X - ThumbOffset, bigResizeCenterPoint.Y - ThumbOffset), size));
            if (!drawToCircle)
            {
                mMidResizeThumb.Visibility = Visibility.Visible;
                mMidResizeThumb.Arrange(new Rect(
                    new Point(middleResizeCenterPoint.X - ThumbOffset, middleResizeCenterPoint.Y - ThumbOffset),
                    size));
            }
            else
            {
                mMidResizeThumb.Visibility = Visibility.Collapsed;
            }

            mSmallResizeThumb.Arrange(new Rect(
                new Point(smallResizeCenterPoint.X - ThumbOffset, smallResizeCenterPoint.Y - ThumbOffset),
                size));
        }

        /// <summary>
        /// Rotate thumbs use the larger of the two radii, so they stay on the outer edge even while
        /// the radii are crossed.
        /// </summary>
        protected override void ArrangeRotateThumb()
        {
            var radius = mRingROI.BigCircleRadius > mRingROI.SmallCircleRadius
                ? mRingROI.BigCircleRadius
                : mRingROI.SmallCircleRadius;
            var humbSize = new Size(ThumbSize, ThumbSize);
            var start = GeometryHelper.GetPointOnCircle(mRingROI.CircleCenter, radius, mRingROI.StartAngle);
            var end = GeometryHelper.GetPointOnCircle(mRingROI.CircleCenter, radius, mRingROI.EndAngle);
            mStartRotateThumb.Arrange(new Rect(new Point(start.X - ThumbOffset, start.Y - ThumbOffset),
                humbSize));
            mEndRotateThumb.Arrange(new Rect(new Point(end.X - ThumbOffset, end.Y - ThumbOffset),
                humbSize));
        }

        /// <summary>
        /// A dashed arc along the mid radius shows the curve the middle thumb controls. Its
        /// large-arc flag is set for sweeps over 180, and MixedTransform places it with the ROI.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            var pen = new Pen(ResizeThumbColor, 2.0) {DashStyle = DashStyles.Dash};
            var circleRadius = Math.Abs(mRingROI.BigCircleRadius + mRingROI.SmallCircleRadius) / 2;
            var start = GeometryHelper.GetPointOnCircle(mRingROI.CircleCenter, circleRadius, mRingROI.StartAngle);
            var end = GeometryHelper.GetPointOnCircle(mRingROI.CircleCenter, circleRadius, mRingROI.EndAngle);

            var centerLineShape = DrawingHelper.CreateArc(start, end,
                circleRadius, circleRadius,
                GeometryHelper.GetNormaizeAngle(mRingROI.EndAngle - mRingROI.StartAngle) > 180);
            centerLineShape.Transform = mRingROI.MixedTransform;
            drawingContext.DrawGeometry(Brushes.Transparent, pen, centerLineShape);
        }

        protected override FrameworkElementFactory CreateMoveThumbShape()
        {
            return ThumbHelper.CreateShapeElementFactory<System.Windows.Shapes.Ellipse>(
                ThumbHelper.CreateBrushFromString(MoveShapeString, Brushes.Transparent), MoveThumbColor, 2);
        }

        /// <summary>
        /// Typed view of the adorned ROI; the as-cast yields null for any other ROI type.
        /// </summary>
        private RingROI mRingROI => mROIBase as RingROI;
    }
}
