/*
 * Provides the interactive handles for an arc-shaped caliper region. End thumbs move the arc's
 * start and end points, a center thumb moves its midpoint, two bar-shaped thumbs change the start
 * and end angles, and a pair of thumbs per caliper set the shared caliper rectangle width and
 * height. Each handler reads the pointer on the ROI's main canvas, maps it into domain coordinates
 * through the inverse DomainTransform, and writes the result into the CaliperArcROI before calling
 * Update. ArrangeResizeThumb syncs the per-caliper lists to CaliperCount and records each
 * caliper's arc center, and the resize drag later reads those centers by index.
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
using DALMELIO.Presentation.Shell.Common.Graphic.ControlBases;
using DALMELIO.Presentation.Shell.Common.Graphic.Helpers;
using DALMELIO.Presentation.Shell.Common.Graphic.ControlBases.Adorners;
using DALMELIO.Presentation.Shell.Common.Graphic.CustomGeometries;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ROIs
{
    /// <summary>
    /// Handles here are built around a CaliperArcROI passed to the constructor, and every handler
    /// reads and writes that ROI directly.
    /// </summary>
    public class CaliperArcAdorner : ResizableAdorner
    {
        public double MoveThumbStrokeThickness
        {
            get { return (double)GetValue(MoveThumbStrokeThicknessProperty); }
            set { SetValue(MoveThumbStrokeThicknessProperty, value); }
        }
        /// <summary>
        /// Defaults to 2. The move thumb's template binds to this property, and ArrangeMoveThumb
        /// overwrites it with the ROI element's StrokeThickness on each arrangement.
        /// </summary>
        public static readonly DependencyProperty MoveThumbStrokeThicknessProperty =
            DependencyProperty.Register("MoveThumbStrokeThickness", typeof(double), typeof(CaliperArcAdorner), new PropertyMetadata(2d));

        /// <summary>
        /// Domain-space vector from the circle center to the reference point of a rotate drag. Each
        /// applied angle step resets it to the current pointer, so angle changes are incremental
        /// rather than measured from the drag start.
        /// </summary>
        private Vector startVector;
        /// <summary>
        /// Guide lines drawn on the main canvas while a rotate thumb is dragged: the start line
        /// joins the dragged end point to the center, and the end line joins the center to the live
        /// pointer. Both are removed when the drag completes.
        /// </summary>
        Line rotateStartLine = new Line { Stroke = Brushes.Gray };
        Line rotateEndLine = new Line { Stroke = Brushes.Gray };

        protected readonly Thumb mLeftThumb;

        protected readonly Thumb mRightThumb;
        protected readonly Thumb mCenterThumb;

        protected readonly Thumb mLeftRotateThumb;
        protected readonly Thumb mRightRotateThumb;

        /// <summary>
        /// Indexed by caliper: entry i of each list is one side handle of caliper i, matching entry
        /// i of mRectangelCenterOnArc.
        /// </summary>
        protected readonly List<Thumb> mLeftResizeHeightThumbList = new List<Thumb>();
        protected readonly List<Thumb> mRightResizeHeightThumbList = new List<Thumb>();

        /// <summary>
        /// Domain-space center of each caliper rectangle on the arc. It is written during
        /// ArrangeResizeThumb and read by OnResizeDragDelta, so the values are only as current as
        /// the last arrangement.
        /// </summary>
        protected readonly List<Point> mRectangelCenterOnArc = new List<Point>();

        private CaliperArcROI mCaliperCircleROI;
        /// <summary>
        /// Last pointer position in domain coordinates during a move drag. MoveROI shifts the ROI
        /// by the difference from this point, then replaces it.
        /// </summary>
        private Point mMoveDragStartPoint;

        public CaliperArcAdorner(CaliperArcROI adorned)
            : base(adorned)
        {
            this.MoveThumbColor = System.Windows.Media.Brushes.Green;
            mCaliperCircleROI = adorned;
            mLeftThumb = CreateAndRegistResizeThumb(Cursors.SizeAll, HorizontalAlignment.Left, VerticalAlignment.Center);
            mRightThumb = CreateAndRegistResizeThumb(Cursors.SizeAll, HorizontalAlignment.Right, VerticalAlignment.Center);
            mLeftRotateThumb = CreateAndRegistResizeAngleThumb(Cursors.SizeAll, HorizontalAlignment.Center, VerticalAlignment.Center);
            mRightRotateThumb = CreateAndRegistResizeAngleThumb(Cursors.SizeAll, HorizontalAlignment.Center, VerticalAlignment.Center);
            mCenterThumb = CreateAndRegistResizeThumb(Cursors.SizeAll, HorizontalAlignment.Center, VerticalAlignment.Center);
            // Creates the initial per-caliper handle pairs from the ROI's current CaliperCount.
            UpdateResizeHeightThumbs();

            mMoveThumb.DragStarted += MMoveThumb_DragStarted;

            // Rotate thumbs are sized as thin bars, RotateLineLength long and 2/Zoom thick.
            // ArrangeThumb passes the same size again on each arrangement.
            mLeftRotateThumb.Height = RotateLineStrokeThickness;
            mLeftRotateThumb.Width = RotateLineLength;

            mRightRotateThumb.Height = RotateLineStrokeThickness;
            mRightRotateThumb.Width = RotateLineLength;
        }

        protected override double ThumbSize
        {
            get
            {
                // Halving the base size also halves RotateLineLength, which is derived from this
                // value.
                return base.ThumbSize / 2;
            }
        }

        private void MMoveThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            // Records the move-drag reference point so the first MoveROI step measures from where
            // the press happened.
            mMoveDragStartPoint = mCaliperCircleROI.DomainTransform.Inverse.Transform(Mouse.GetPosition(mCaliperCircleROI.MainCanvas));
        }

        protected override void OnResizeDragDelta(Thumb thumb, DragDeltaEventArgs e)
        {
            double horizontalChange = 0, verticalChange = 0;

            // A component counts only when its magnitude exceeds MinimalDelt, and it is then
            // rounded (for example 2.6 becomes 3). The values only decide whether to proceed;
            // every branch below uses the absolute pointer position instead.
            if (Math.Abs(e.HorizontalChange) > MinimalDelt)
            {
                horizontalChange = Math.Round(e.HorizontalChange);
            }
            if (Math.Abs(e.VerticalChange) > MinimalDelt)
            {
                verticalChange = Math.Round(e.VerticalChange);
            }

            if (horizontalChange == 0 && verticalChange == 0)
                return;

            if (thumb == mLeftThumb)
            {
                // The pointer becomes the new arc start point. UpdateCenterPoint then recomputes
                // the midpoint that mCenterThumb sits on.
                Point _cur = mCaliperCircleROI.DomainTransform.Inverse.Transform(Mouse.GetPosition(mCaliperCircleROI.MainCanvas));
                mCaliperCircleROI.MoveStartPoint(_cur);
                mCaliperCircleROI.UpdateCenterPoint();
            }
            else if (thumb == mRightThumb)
            {
                Point _cur = mCaliperCircleROI.DomainTransform.Inverse.Transform(Mouse.GetPosition(mCaliperCircleROI.MainCanvas));
                mCaliperCircleROI.MoveEndPoint(_cur);
                mCaliperCircleROI.UpdateCenterPoint();
            }
            else if (thumb == mCenterThumb)
            {
                Point _cur = mCaliperCircleROI.DomainTransform.Inverse.Transform(Mouse.GetPosition(mCaliperCircleROI.MainCanvas));
                mCaliperCircleROI.MoveCenterPoint(_cur);
                mCaliperCircleROI.UpdateCenterPoint();
            }
            else if (mLeftResizeHeightThumbList.Contains(thumb))
            {
                // Width is twice the distance from the pointer to the radial line through the
                // circle center and this caliper's arc center. Height is twice the distance to the
                // line through the arc center at 90 degrees to that radial line. For example, a
                // pointer 5 units off the radial line gives width 10.
                Point _cur = mCaliperCircleROI.DomainTransform.Inverse.Transform(Mouse.GetPosition(mCaliperCircleROI.MainCanvas));
                int _index = mLeftResizeHeightThumbList.IndexOf(thumb);
                Point _center = mRectangelCenterOnArc[_index];
                double _width = GeometryHelper.GetUnsignedDistance(mCaliperCircleROI.CircleCenter, _center, _cur) * 2;
                double _angle = GeometryHelper.GetAngleOfLine(mCaliperCircleROI.CircleCenter, _center);
                double _height = GeometryHelper.GetUnsignedDistance(_center, _angle + 90, _cur) * 2;

                // Each dimension is written only when strictly between its min and max. Outside
                // that range the previous value is kept rather than clamped, so a drag past a
                // limit leaves that dimension where it last was.
                if (_width > mCaliperCircleROI.MinRectangleWidth && _width < mCaliperCircleROI.MaxRectangleWidth)
                {
                    mCaliperCircleROI.RectangleWidth = _width;
                }
                if (_height > mCaliperCircleROI.MinRectangleHeight && _height < mCaliperCircleROI.MaxRectangleHeight)
                {
                    mCaliperCircleROI.RectangleHeight = _height;
                }
            }
            else if (mRightResizeHeightThumbList.Contains(thumb))
            {
                // Same computation as the left side. RectangleWidth and RectangleHeight belong to
                // the ROI, not the caliper, so dragging any caliper's handle resizes all of them.
                Point _cur = mCaliperCircleROI.DomainTransform.Inverse.Transform(Mouse.GetPosition(mCaliperCircleROI.MainCanvas));
                int _index = mRightResizeHeightThumbList.IndexOf(thumb);
                Point _center = mRectangelCenterOnArc[_index];
                double _width = GeometryHelper.GetUnsignedDistance(mCaliperCircleROI.CircleCenter, _center, _cur) * 2;
                double _angle = GeometryHelper.GetAngleOfLine(mCaliperCircleROI.CircleCenter, _center);
                double _height = GeometryHelper.GetUnsignedDistance(_center, _angle + 90, _cur) * 2;

                if (_width > mCaliperCircleROI.MinRectangleWidth && _width < mCaliperCircleROI.MaxRectangleWidth)
                {
                    mCaliperCircleROI.RectangleWidth = _width;
                }
                if (_height > mCaliperCircleROI.MinRectangleHeight && _height < mCaliperCircleROI.MaxRectangleHeight)
                {
                    mCaliperCircleROI.RectangleHeight = _height;
                }
            }
            else
                return;

            // Reached only when one of the known thumbs was handled; an unrecognised thumb returns
            // above without an update.
            Update();
        }

        /// <summary>
        /// deltX and deltY are ignored in favor of the pointer's domain-space displacement since
        /// the last step. For example, a previous point of (10,10) and a current point of (13,8)
        /// move the circle center by (3,-2).
        /// </summary>
        protected override void MoveROI(double deltX, double deltY)
        {
            Point _cur = mCaliperCircleROI.DomainTransform.Inverse.Transform(Mouse.GetPosition(mCaliperCircleROI.MainCanvas));
            mCaliperCircleROI.MoveCircleCenter(_cur.X - mMoveDragStartPoint.X, _cur.Y - mMoveDragStartPoint.Y);
            mCaliperCircleROI.UpdateCenterPoint();
            if (mCaliperCircleROI.Adorner != null)
                mCaliperCircleROI.Adorner.Update();
            mMoveDragStartPoint = _cur;
        }

        protected override void ArrangeResizeThumb()
        {
            // A normalized sweep of 360 is a full circle, where start and end coincide, so the end
            // handles are hidden and not arranged.
            if (GeometryHelper.GetNormaizeAngle(mCaliperCircleROI.EndAngle - mCaliperCircleROI.StartAngle) == 360)
            {
                mLeftThumb.Visibility = Visibility.Collapsed;
                mRightThumb.Visibility = Visibility.Collapsed;
            }
            else
            {
                mLeftThumb.Visibility = Visibility.Visible;
                mRightThumb.Visibility = Visibility.Visible;
                ArrangeThumb(mLeftThumb, mCaliperCircleROI.StartPoint);
                ArrangeThumb(mRightThumb, mCaliperCircleROI.EndPoint);
            }
            ArrangeThumb(mCenterThumb, mCaliperCircleROI.CenterPointOnArc);

            // Rotate bars are placed at the arc's start and end points, then turned below to the
            // angle of the radial line, measured in canvas coordinates through DomainTransform.
            ArrangeThumb(mLeftRotateThumb, new Point(mCaliperCircleROI.StartPoint.X, mCaliperCircleROI.StartPoint.Y), new Size(RotateLineLength, RotateLineStrokeThickness));
            ArrangeThumb(mRightRotateThumb, new Point(mCaliperCircleROI.EndPoint.X, mCaliperCircleROI.EndPoint.Y), new Size(RotateLineLength, RotateLineStrokeThickness));

            Point center = mCaliperCircleROI.DomainTransform.Transform(mCaliperCircleROI.CircleCenter);
            Point point = mCaliperCircleROI.DomainTransform.Transform(mCaliperCircleROI.StartPoint);
            double angle = GeometryHelper.GetAngleOfLine(center, point);

            Matrix matrix = new Matrix();
            matrix.Rotate(angle);
            matrix.Translate(RotateLineLength / 2, 0);
            mLeftRotateThumb.RenderTransform = new MatrixTransform(matrix);

            center = mCaliperCircleROI.DomainTransform.Transform(mCaliperCircleROI.CircleCenter);
            point = mCaliperCircleROI.DomainTransform.Transform(mCaliperCircleROI.EndPoint);
            angle = GeometryHelper.GetAngleOfLine(center, point);
            matrix = new Matrix();
            matrix.Rotate(angle);
            matrix.Translate(RotateLineLength / 2, 0);
            mRightRotateThumb.RenderTransform = new MatrixTransform(matrix);

            // Each caliper covers an equal share of the sweep. For example, a 90 degree sweep with
            // 3 calipers gives 30, putting caliper centers at 15, 45 and 75 degrees past
            // StartAngle through the (i + 0.5) offset.
            double _splitAngle = GeometryHelper.GetNormaizeAngle((mCaliperCircleROI.EndAngle - mCaliperCircleROI.StartAngle)) / mCaliperCircleROI.CaliperCount;
            if (mCaliperCircleROI.ROIElement is CaliperCircle)
            {
                // Syncs list lengths to CaliperCount first, so the indexing below stays within
                // range of all three lists.
                UpdateResizeHeightThumbs();
                for (int i = 0; i < mCaliperCircleROI.CaliperCount; i++)
                {
                    CaliperInfo _info = mCaliperCircleROI.mShape.CaliperLocationInfos[i];
                    Thumb _leftThumb = mLeftResizeHeightThumbList[i];
                    // IsArrowTowardOutside selects which edge of the caliper rectangle carries the
                    // handles: the bottom corners when true, the top corners otherwise.
                    Point _sidePoint = mCaliperCircleROI.IsArrowTowardOutside ? _info.BottomLeft : _info.TopLeft;
                    Point _centerPointOnArc = GeometryHelper.GetPointOnCircle(mCaliperCircleROI.CircleCenter, mCaliperCircleROI.Radius, mCaliperCircleROI.StartAngle + _splitAngle * (i + 0.5));
                    // Stored in domain space before the transform below, because OnResizeDragDelta
                    // compares it with domain-space pointer positions.
                    mRectangelCenterOnArc[i] = _centerPointOnArc;
                    _centerPointOnArc = mROIBase.MixedTransform.Transform(_centerPointOnArc);
                    // The radial angle plus 90 gives the tangent direction, rounded to two
                    // decimals. It is measured after MixedTransform so the rotation matches
                    // on-screen geometry.
                    angle = Math.Round(GeometryHelper.GetAngleOfLine(mROIBase.MixedTransform.Transform(mCaliperCircleROI.CircleCenter), _centerPointOnArc) + 90, 2); //旋转角    
                    ArrangeThumb(_leftThumb, _sidePoint);
                    // Applies the ROI's render transform first, then rotates the handle about its
                    // own center so it lies along the arc.
                    TransformGroup group = new TransformGroup();
                    group.Children.Add(mROIBase.RenderTransform);
                    group.Children.Add(new RotateTransform(angle, _leftThumb.Width / 2, _leftThumb.Height / 2));
                    _leftThumb.RenderTransform = group;

                    // The right-side handle reuses the same arc angle and transform layout with
                    // the opposite corner.
                    _leftThumb = mRightResizeHeightThumbList[i];
                    _sidePoint = mCaliperCircleROI.IsArrowTowardOutside ? _info.BottomRight : _info.TopRight;
                    ArrangeThumb(_leftThumb, _sidePoint);
                    group = new TransformGroup();
                    group.Children.Add(mROIBase.RenderTransform);
                    group.Children.Add(new RotateTransform(angle, _leftThumb.Width / 2, _leftThumb.Height / 2));
                    _leftThumb.RenderTransform = group;
                }
            }

        }
        protected override FrameworkElementFactory CreateMoveThumbShape()
        {
            FrameworkElementFactory moveThumbShape = base.CreateMoveThumbShape();
            // Dashes of 2 on, 2 off distinguish the move outline. Its thickness follows
            // MoveThumbStrokeThickness through a binding.
            moveThumbShape.SetValue(Line.StrokeDashArrayProperty, new DoubleCollection { 2, 2 });
            moveThumbShape.SetBinding(Line.StrokeThicknessProperty, new Binding("MoveThumbStrokeThickness"));
            return moveThumbShape;
        }

        protected override void ArrangeMoveThumb()
        {
            // When no bounding rectangle is found, the move thumb keeps its previous size and
            // placement.
            if (GeometryHelper.TryGetArcMinBoundRectangle(mCaliperCircleROI.CircleCenter, mCaliperCircleROI.Radius, mCaliperCircleROI.StartAngle, mCaliperCircleROI.EndAngle, out Size rectSize, out Point center, out double angle))
            {
                MoveThumbStrokeThickness = mROIBase.ROIElement.StrokeThickness;
                // Raises the height to at least RectangleHeight so the outline covers the caliper
                // rectangles, even on a shallow arc.
                if (rectSize.Height < mCaliperCircleROI.RectangleHeight)
                {
                    rectSize.Height = mCaliperCircleROI.RectangleHeight;
                }

                mMoveThumb.Width = rectSize.Width;
                mMoveThumb.Height = rectSize.Height;
                // The thumb is arranged at the origin; the matrix then centers it on the rectangle
                // center and rotates it there, and DomainTransform maps the result onto the
                // canvas.
                mMoveThumb.Arrange(new Rect(new Size(mMoveThumb.Width, mMoveThumb.Height)));
                Matrix mtx = new Matrix();
                mtx.Translate(center.X - mMoveThumb.Width / 2, center.Y - mMoveThumb.Height / 2);
                mtx.RotateAt(angle, center.X, center.Y);
                TransformGroup _newGroup = new TransformGroup();
                _newGroup.Children.Add(new MatrixTransform(mtx));
                _newGroup.Children.Add(mROIBase.DomainTransform);
                mMoveThumb.RenderTransform = _newGroup;
            }
        }

        protected override Thumb CreateAndRegistResizeThumb(Cursor cur, HorizontalAlignment hor, VerticalAlignment ver)
        {
            // Builds an ellipse-templated handle whose stroke thickness and fill are bound,
            // registers it with the base class and adds it to mResizeThumbs.
            Thumb thumb = CreateResizeThumb<Ellipse>(cur, hor, ver);
            FrameworkElementFactory elementFactory = ThumbHelper.CreateShapeElementFactory<Ellipse>(ThumbHelper.CreateBrushFromString(ResizeShapeString, ResizeThumbColor), ResizeThumbColor, 2);
            elementFactory.SetBinding(Shape.StrokeThicknessProperty, new Binding("StrokeThickness"));
            elementFactory.SetBinding(Shape.FillProperty, new Binding("ResizeThumbColor"));
            thumb.Template = new ControlTemplate(typeof(Thumb)) { VisualTree = elementFactory };
            RegistThumb(thumb);
            mResizeThumbs.Add(thumb);
            return thumb;
        }

        /// <summary>
        /// Same construction as a resize handle, plus its own drag handlers that change the arc's
        /// angles. In OnResizeDragDelta these thumbs match no branch and return without changes.
        /// </summary>
        protected Thumb CreateAndRegistResizeAngleThumb(Cursor cur, HorizontalAlignment hor, VerticalAlignment ver)
        {
            Thumb thumb = CreateResizeThumb<Ellipse>(cur, hor, ver);
            FrameworkElementFactory elementFactory = ThumbHelper.CreateShapeElementFactory<Ellipse>(ThumbHelper.CreateBrushFromString(ResizeShapeString, ResizeThumbColor), ResizeThumbColor, 2);
            elementFactory.SetBinding(Shape.StrokeThicknessProperty, new Binding("StrokeThickness"));
            elementFactory.SetBinding(Shape.FillProperty, new Binding("ResizeThumbColor"));
            thumb.Template = new ControlTemplate(typeof(Thumb)) { VisualTree = elementFactory };
            thumb.DragStarted += Thumb_DragStarted;
            thumb.DragDelta += Thumb_DragDelta;
            thumb.DragCompleted += Thumb_DragCompleted;
            RegistThumb(thumb);
            mResizeThumbs.Add(thumb);
            return thumb;
        }

        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            Thumb thumb = sender as Thumb;
            if (thumb != null)
            {
                Canvas canvas = mCaliperCircleROI.MainCanvas;
                Point p = mCaliperCircleROI.DomainTransform.Inverse.Transform(Mouse.GetPosition(canvas));
                Point center = mCaliperCircleROI.CircleCenter;
                Vector cur = Point.Subtract(p, center);
                // Vector.AngleBetween gives the signed angle in degrees from the reference vector
                // to the current pointer vector, rounded here to whole degrees.
                double angle = Math.Round(Vector.AngleBetween(startVector, cur));

                // Steps below half of MinimalDelt return without resetting startVector, so small
                // movements accumulate until they pass the threshold.
                if (Math.Abs(angle) < MinimalDelt / 2)
                    return;

                if (thumb == mLeftRotateThumb)
                {
                    mCaliperCircleROI.StartAngle += angle;

                    // If the start is dragged onto or past the end, the sweep collapses. The start
                    // is then set a full turn behind the end; for example, EndAngle 90 gives
                    // StartAngle -270, which makes a full circle.
                    if (GeometryHelper.GetNormaizeAngle(mCaliperCircleROI.EndAngle - mCaliperCircleROI.StartAngle) < MinimalDelt)
                    {
                        mCaliperCircleROI.StartAngle = mCaliperCircleROI.EndAngle - 360;
                    }
                    // Recomputes the start and end points from the new angles before the reference
                    // vector is reset and the handles are re-laid out.
                    mCaliperCircleROI.UpdatePointsByAngle();
                    startVector = Point.Subtract(p, center);
                    Update();
                }
                else if (thumb == mRightRotateThumb)
                {
                    mCaliperCircleROI.EndAngle += angle;

                    // Mirror of the start-angle rule: a collapsed sweep becomes a full circle by
                    // putting the end a full turn past the start.
                    if (GeometryHelper.GetNormaizeAngle(mCaliperCircleROI.EndAngle - mCaliperCircleROI.StartAngle) < MinimalDelt)
                    {
                        mCaliperCircleROI.EndAngle = mCaliperCircleROI.StartAngle + 360;
                    }
                    mCaliperCircleROI.UpdatePointsByAngle();
                    startVector = Point.Subtract(p, center);
                    Update();
                }
                // The end guide line follows the pointer on each delta that passes the threshold.
                SetLineLocation(rotateEndLine, mCaliperCircleROI.DomainTransform.Transform(center), mCaliperCircleROI.DomainTransform.Transform(p));
            }
        }

        private void Thumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Clears both guide lines when either rotate drag ends.
            RemoveLine(rotateStartLine);
            RemoveLine(rotateEndLine);
        }

        private void Thumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            Thumb thumb = sender as Thumb;
            if (thumb != null)
            {
                // The reference vector uses the dragged end point, not the pointer, so the first
                // delta also absorbs any offset between where the bar was grabbed and the end
                // point.
                Point point = new Point(), center = mCaliperCircleROI.CircleCenter;
                if (thumb == mLeftRotateThumb)
                {
                    point = mCaliperCircleROI.StartPoint;
                }
                else if (thumb == mRightRotateThumb)
                {
                    point = mCaliperCircleROI.EndPoint;
                }
                else
                {
                    return;
                }
                startVector = Point.Subtract(point, center);
                SetLineLocation(rotateStartLine, mCaliperCircleROI.DomainTransform.Transform(point), mCaliperCircleROI.DomainTransform.Transform(center));
            }
        }

        /// <summary>
        /// Handles beyond CaliperCount are removed from the front: each is unregistered and has its
        /// handlers detached. Missing ones are appended at the end with fresh handlers. Afterwards
        /// both lists and mRectangelCenterOnArc hold exactly CaliperCount entries.
        /// </summary>
        internal void UpdateResizeHeightThumbs()
        {
            while (mLeftResizeHeightThumbList.Count > mCaliperCircleROI.CaliperCount)
            {
                UnRegistThumb(mLeftResizeHeightThumbList[0]);
                mLeftResizeHeightThumbList[0].DragStarted -= Tmp_DragStarted;
                mLeftResizeHeightThumbList[0].DragCompleted -= Tmp_DragCompleted;
                mLeftResizeHeightThumbList.RemoveAt(0);
            }
            while (mRightResizeHeightThumbList.Count > mCaliperCircleROI.CaliperCount)
            {
                UnRegistThumb(mRightResizeHeightThumbList[0]);
                mRightResizeHeightThumbList[0].DragStarted -= Tmp_DragStarted;
                mRightResizeHeightThumbList[0].DragCompleted -= Tmp_DragCompleted;
                mRightResizeHeightThumbList.RemoveAt(0);
            }
            while (mRectangelCenterOnArc.Count > mCaliperCircleROI.CaliperCount)
            {
                mRectangelCenterOnArc.RemoveAt(0);
            }

            while (mLeftResizeHeightThumbList.Count < mCaliperCircleROI.CaliperCount)
            {
                Thumb _tmp = CreateAndRegistResizeThumb(Cursors.SizeAll, HorizontalAlignment.Center, VerticalAlignment.Center);
                _tmp.DragStarted += Tmp_DragStarted;
                _tmp.DragCompleted += Tmp_DragCompleted;
                mLeftResizeHeightThumbList.Add(_tmp);
            }

            while (mRightResizeHeightThumbList.Count < mCaliperCircleROI.CaliperCount)
            {
                Thumb _tmp = CreateAndRegistResizeThumb(Cursors.SizeAll, HorizontalAlignment.Center, VerticalAlignment.Center);
                _tmp.DragStarted += Tmp_DragStarted;
                _tmp.DragCompleted += Tmp_DragCompleted;
                mRightResizeHeightThumbList.Add(_tmp);
            }

            // Placeholder centers are filled in on the next ArrangeResizeThumb pass.
            while (mRectangelCenterOnArc.Count < mCaliperCircleROI.CaliperCount)
            {
                mRectangelCenterOnArc.Add(new Point());
            }
        }

        private void Tmp_DragCompleted(object sender, DragCompletedEventArgs e)
        {

        }

        private void Tmp_DragStarted(object sender, DragStartedEventArgs e)
        {
            // Records the press position in domain coordinates into the base class's resize start
            // point.
            mResizeDragStartPoint = mCaliperCircleROI.DomainTransform.Inverse.Transform(Mouse.GetPosition(mCaliperCircleROI.MainCanvas));
        }

        void SetLineLocation(Line line, Point startPoint, Point endPoint)
        {
            // Adds the line on first use only, so repeated calls just move the existing line.
            if (!mROIBase.MainCanvas.Children.Contains(line))
            {
                mROIBase.MainCanvas.Children.Add(line);
            }

            // Divides by Zoom; for example, StrokeThickness 2 at Zoom 4 gives 0.5.
            line.StrokeThickness = mROIBase.StrokeThickness / mROIBase.Zoom;
            line.X1 = startPoint.X;
            line.Y1 = startPoint.Y;
            line.X2 = endPoint.X;
            line.Y2 = endPoint.Y;
        }

        void RemoveLine(Line line)
        {
            // A null line or one not on the canvas is ignored, so calling this when no drag was in
            // progress does nothing.
            if (line == null)
            {
                return;
            }
            if (mROIBase.MainCanvas.Children.Contains(line))
            {
                mROIBase.MainCanvas.Children.Remove(line);
            }
        }

        private double RotateLineLength
        {
            // Four times the halved ThumbSize, so the rotate bar is twice the base thumb size.
            get { return 4 * ThumbSize; }
        }
        private double RotateLineStrokeThickness
        {
            // Thickness is 2 divided by Zoom, so the bar thins as Zoom grows.
            get { return 2.0 / mROIBase.Zoom; }
        }
    }
}
