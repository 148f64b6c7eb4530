/*
 * Edits a LineROI through thumbs: one at each end moves the start or end point, a pair per caliper
 * resizes the caliper rectangles, and a dashed move thumb laid along the line drags the whole
 * line. Every handler reads the mouse on MainCanvas and maps it through the inverse
 * DomainTransform, so all edits happen in the ROI's domain coordinates. Resize edits then call
 * Update to re-arrange. UpdateResizeHeightThumbs keeps both caliper thumb lists and
 * mRectangelCenterOnLine at CaliperCount entries, and the three share indexes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using DALMELIO.Presentation.Shell.Common.Graphic.ControlBases.Adorners;
using DALMELIO.Presentation.Shell.Common.Graphic.CustomGeometries;
using DALMELIO.Presentation.Shell.Common.Graphic.Helpers;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ROIs
{
    public class LineAdorner : ResizableAdorner
    {
        /// <summary>
        /// Bound to the move thumb's StrokeThickness in CreateMoveThumbShape and reset to the ROI
        /// element's stroke thickness on each ArrangeMoveThumb; it defaults to 2.
        /// </summary>
        public double MoveThumbStrokeThickness
        {
            get { return (double)GetValue(MoveThumbStrokeThicknessProperty); }
            set { SetValue(MoveThumbStrokeThicknessProperty, value); }
        }

        public static readonly DependencyProperty MoveThumbStrokeThicknessProperty =
           DependencyProperty.Register("MoveThumbStrokeThickness", typeof(double), typeof(CaliperLineAdorner), new PropertyMetadata(2d));

        protected readonly Thumb mLeftThumb;
        protected readonly Thumb mRightThumb;
        private LineROI mCaliperRectangleROI;
        /// <summary>
        /// Index i in either caliper thumb list pairs with index i in mRectangelCenterOnLine, the
        /// caliper centre used when measuring width.
        /// </summary>
        protected readonly List<Thumb> mLeftResizeHeightThumbList = new List<Thumb>();
        protected readonly List<Thumb> mRightResizeHeightThumbList = new List<Thumb>();
        protected readonly List<Point> mRectangelCenterOnLine = new List<Point>();
        /// <summary>
        /// Last mouse point in domain coordinates during a move drag; each move delta is measured
        /// from here.
        /// </summary>
        private Point mMoveDragStartPoint;

        public LineAdorner(LineROI adorned) : base(adorned)
        {
            MoveThumbColor = Brushes.Green;
            mCaliperRectangleROI = adorned;
            mLeftThumb = CreateAndRegistResizeThumb(Cursors.SizeAll, HorizontalAlignment.Left,
                VerticalAlignment.Center);
            mRightThumb = CreateAndRegistResizeThumb(Cursors.SizeAll, HorizontalAlignment.Right,
                VerticalAlignment.Center);
            // Creates the initial caliper thumbs to match CaliperCount.
            UpdateResizeHeightThumbs();

            mMoveThumb.DragStarted += MMoveThumb_DragStarted;
        }

        /// <summary>
        /// This adorner uses half the base thumb size.
        /// </summary>
        protected override double ThumbSize => base.ThumbSize / 2;

        protected override void OnResizeDragDelta(Thumb thumb, DragDeltaEventArgs e)
        {
            var h = 0.0;
            var v = 0.0;

            // Deltas at or below MinimalDelt count as zero and the rest are rounded, so a change
            // of 0.4 above the threshold still rounds to 0. These values only decide whether to
            // react; the new geometry comes from the mouse position.
            if (Math.Abs(e.HorizontalChange) > MinimalDelt)
                h = Math.Round(e.HorizontalChange);

            if (Math.Abs(e.VerticalChange) > MinimalDelt)
                v = Math.Round(e.VerticalChange);

            if (h == 0 && v == 0)
                return;

            if (thumb == mLeftThumb)
            {
                var p = mCaliperRectangleROI.DomainTransform.Inverse.Transform(Mouse.GetPosition(mCaliperRectangleROI.MainCanvas));
                mCaliperRectangleROI.MoveStartPoint(p);
            }
            else if (thumb == mRightThumb)
            {
                var p = mCaliperRectangleROI.DomainTransform.Inverse.Transform(Mouse.GetPosition(mCaliperRectangleROI.MainCanvas));
                mCaliperRectangleROI.MoveEndPoint(p);
            }

            else if (mLeftResizeHeightThumbList.Contains(thumb))
            {
                var p = mCaliperRectangleROI.DomainTransform.Inverse.Transform(Mouse.GetPosition(mCaliperRectangleROI.MainCanvas));
                var index = mLeftResizeHeightThumbList.IndexOf(thumb);
                var thumbPos = mRectangelCenterOnLine[index];
                // Height is twice the perpendicular distance from the mouse to the line, so a
                // mouse 15 units off the line gives 30.
                var height = GeometryHelper.GetUnsignedDistance(mCaliperRectangleROI.StartPoint,
                    mCaliperRectangleROI.EndPoint,
                    p)*2;

                var angle = GeometryHelper.GetAngleOfLine(mCaliperRectangleROI.StartPoint, mCaliperRectangleROI.EndPoint);
                // Width is twice the distance from the mouse to the line through the caliper
                // centre at right angles to the main line, i.e. how far along the line the mouse
                // sits from that centre.
                var width = GeometryHelper.GetUnsignedDistance(thumbPos, angle + 90, p) * 2;

                // Values at or below the minimum are dropped and the previous size is kept.
                if (width > mCaliperRectangleROI.MinRectangleWidth)
                    mCaliperRectangleROI.RectangleWidth = width;

                if (height > mCaliperRectangleROI.MinRectangleHeight)
                    mCaliperRectangleROI.RectangleHeight = height;
            }
            else if (mRightResizeHeightThumbList.Contains(thumb))
            {
                // Same measurement as for the left thumbs; both lists index the same caliper
                // centres.
                var p = mCaliperRectangleROI.DomainTransform.Inverse.Transform(Mouse.GetPosition(mCaliperRectangleROI.MainCanvas));
                var index = mRightResizeHeightThumbList.IndexOf(thumb);
                var thumbPos = mRectangelCenterOnLine[index];
                var height = GeometryHelper.GetUnsignedDistance(mCaliperRectangleROI.StartPoint,
                    mCaliperRectangleROI.EndPoint,
                    p)*2;

                var angle = GeometryHelper.GetAngleOfLine(mCaliperRectangleROI.StartPoint, mCaliperRectangleROI.EndPoint);
                var width = GeometryHelper.GetUnsignedDistance(thumbPos, angle + 90, p) * 2;

                if (width > mCaliperRectangleROI.MinRectangleWidth)
                    mCaliperRectangleROI.RectangleWidth = width;

                if (height > mCaliperRectangleROI.MinRectangleHeight)
                    mCaliperRectangleROI.RectangleHeight = height;
            }

            else
            {
                // Thumbs not handled above return without calling Update.
                return;
            }
            Update();
        }
        /// <summary>
        /// Anchors the move drag in domain coordinates so the first delta is measured from the
        /// press point.
        /// </summary>
        private void MMoveThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            var l = mCaliperRectangleROI.DomainTransform.Inverse.Transform(Mouse.GetPosition(mCaliperRectangleROI.MainCanvas));
            mMoveDragStartPoint = l;
        }
        protected override void OnMoveDragDelta(Thumb thumb, DragDeltaEventArgs e)
        {
            var h = 0.0;
            var v = 0.0;
            // The shape is hidden while both points move and shown again once Update has run.
            mCaliperRectangleROI.mShape.Visibility = Visibility.Hidden;
            var p = mCaliperRectangleROI.DomainTransform.Inverse.Transform(Mouse.GetPosition(mCaliperRectangleROI.MainCanvas));
            // Incremental delta from the previous mouse point: moving from (50,50) to (53,48)
            // shifts both ends by (3,-2). Storing p afterwards keeps the next step relative to
            // this one.
            h = p.X - mMoveDragStartPoint.X;
            v = p.Y - mMoveDragStartPoint.Y;
            var np = new Point(mCaliperRectangleROI.StartPoint.X + h, mCaliperRectangleROI.StartPoint.Y + v);
            mCaliperRectangleROI.MoveStartPoint(np);
            np = new Point(mCaliperRectangleROI.EndPoint.X + h, mCaliperRectangleROI.EndPoint.Y + v);
            mCaliperRectangleROI.MoveEndPoint(np);
            Update();
            mMoveDragStartPoint = p;
            mCaliperRectangleROI.mShape.Visibility = Visibility.Visible;
        }

        protected override void ArrangeResizeThumb()
        {
            var angle = GeometryHelper.GetAngleOfLine(mCaliperRectangleROI.StartPoint, mCaliperRectangleROI.EndPoint);

            ArrangeThumb(mLeftThumb, mCaliperRectangleROI.StartPoint, false);
            ArrangeThumb(mRightThumb, mCaliperRectangleROI.EndPoint, false);

            // Both end thumbs turn by the line angle about (ThumbOffset, ThumbOffset), so they
            // stay aligned with the line.
            var matrix = new Matrix();
            matrix.RotateAt(angle, ThumbOffset, ThumbOffset);
            mLeftThumb.RenderTransform = new MatrixTransform(matrix);
            mRightThumb.RenderTransform = new MatrixTransform(matrix);

            // Caliper thumbs are only resynchronised with CaliperCount when the ROI element is an
            // RLine.
            if (mCaliperRectangleROI.ROIElement is RLine)
            {
                UpdateResizeHeightThumbs();
            }
        }

        protected override FrameworkElementFactory CreateMoveThumbShape()
        {
            var shape = base.CreateMoveThumbShape();
            // A dash pattern of 2 on and 2 off, which WPF measures in multiples of the stroke
            // thickness.
            shape.SetValue(Shape.StrokeDashArrayProperty, new DoubleCollection(new[] { 2.0, 2.0 }));
            shape.SetBinding(Shape.StrokeThicknessProperty, new Binding("MoveThumbStrokeThickness"));

            return shape;
        }

        protected override void ArrangeMoveThumb()
        {
            // Atan2 gives radians, which are converted to degrees for RotateAt; a line from (0,0)
            // to (0,50) gives pi/2, i.e. 90 degrees.
            var angle = Math.Atan2(mCaliperRectangleROI.EndPoint.Y - mCaliperRectangleROI.StartPoint.Y,
                mCaliperRectangleROI.EndPoint.X - mCaliperRectangleROI.StartPoint.X);

            var start = mCaliperRectangleROI.CenterPoint;

            MoveThumbStrokeThickness = mROIBase.ROIElement.StrokeThickness;
            // The thumb spans the full line length and the caliper rectangle height.
            mMoveThumb.Width = GeometryHelper.GetDistance(mCaliperRectangleROI.StartPoint, mCaliperRectangleROI.EndPoint);
            mMoveThumb.Height = mCaliperRectangleROI.RectangleHeight;
            mMoveThumb.Arrange(new Rect(new Size(mMoveThumb.Width, mMoveThumb.Height)));

            // The translation puts the thumb's middle on CenterPoint before it is rotated about
            // that point. DomainTransform is appended last so the thumb lands in canvas space like
            // the ROI itself.
            var lineMatrix = new Matrix();
            lineMatrix.Translate(start.X - mMoveThumb.Width / 2, start.Y - mMoveThumb.Height / 2);
            lineMatrix.RotateAt(GeometryHelper.RadianToAngle(angle), start.X, start.Y);
            var transGroup = new TransformGroup();
            transGroup.Children.Add(new MatrixTransform(lineMatrix));
            transGroup.Children.Add(mROIBase.DomainTransform);
            mMoveThumb.RenderTransform = transGroup;
        }

        protected override Thumb CreateAndRegistResizeThumb(Cursor cur, HorizontalAlignment hor, VerticalAlignment ver)
        {
            // Resize thumbs are ellipses and are added to mResizeThumbs, so caliper thumbs created
            // here are included in the base's resize-thumb handling.
            var result = CreateResizeThumb<Ellipse>(cur, hor, ver);
            RegistThumb(result);
            mResizeThumbs.Add(result);
            return result;
        }

        internal void UpdateResizeHeightThumbs()
        {
            // Surplus entries are removed from the front of each list; with 5 thumbs and
            // CaliperCount 3, the first two are unregistered and removed.
            while (mLeftResizeHeightThumbList.Count > mCaliperRectangleROI.CaliperCount)
            {
                UnRegistThumb(mLeftResizeHeightThumbList[0]);
                mLeftResizeHeightThumbList.RemoveAt(0);
            }
            while (mRightResizeHeightThumbList.Count > mCaliperRectangleROI.CaliperCount)
            {
                UnRegistThumb(mRightResizeHeightThumbList[0]);
                mRightResizeHeightThumbList.RemoveAt(0);
            }
            while (mRectangelCenterOnLine.Count > mCaliperRectangleROI.CaliperCount)
            {
                mRectangelCenterOnLine.RemoveAt(0);
            }
            // Missing entries are appended at the end, and new caliper centres start at (0,0).
            while (mLeftResizeHeightThumbList.Count < mCaliperRectangleROI.CaliperCount)
            {
                Thumb point = CreateAndRegistResizeThumb(Cursors.SizeAll, HorizontalAlignment.Center,
                    VerticalAlignment.Center);
                mLeftResizeHeightThumbList.Add(point);
            }
            while (mRightResizeHeightThumbList.Count < mCaliperRectangleROI.CaliperCount)
            {
                Thumb point = CreateAndRegistResizeThumb(Cursors.SizeAll, HorizontalAlignment.Center,
                    VerticalAlignment.Center);
                mRightResizeHeightThumbList.Add(point);
            }
            while (mRectangelCenterOnLine.Count < mCaliperRectangleROI.CaliperCount)
            {
                mRectangelCenterOnLine.Add(new Point());
            }
        }
    }
}
