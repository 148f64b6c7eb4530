/*
 * Provides the editing handles for a CaliperLineROI. There are two end thumbs that drag the line's
 * start and end, and a pair of corner thumbs per caliper rectangle that resize every rectangle's
 * width and height together. A dashed move thumb covers the line and shifts both ends. Drag
 * handlers map the mouse position into ROI coordinates through the inverse of DomainTransform,
 * write back through the ROI's Move methods or rectangle size properties, then call the base
 * Update. UpdateResizeHeightThumbs keeps the per-caliper thumb lists and cached rectangle centers
 * at CaliperCount entries, and ArrangeResizeThumb must fill the centers before a corner drag reads
 * them.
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
    /// <summary>
    /// 卡尺适配器
    /// </summary>
    public class CaliperLineAdorner : ResizableAdorner
    {
        #region 属性
        #region 移动区域画笔厚度
        /// <summary>
        /// Outline thickness of the move thumb, default 2. The dashed move-thumb shape binds its
        /// StrokeThickness to this property, and ArrangeMoveThumb overwrites it with the ROI
        /// element's StrokeThickness on each arrange.
        /// </summary>
        public double MoveThumbStrokeThickness
        {
            get { return (double)GetValue(MoveThumbStrokeThicknessProperty); }
            set { SetValue(MoveThumbStrokeThicknessProperty, value); }
        }
        public static readonly DependencyProperty MoveThumbStrokeThicknessProperty =
            DependencyProperty.Register("MoveThumbStrokeThickness", typeof(double), typeof(CaliperLineAdorner), new PropertyMetadata(2d));
        #endregion

        #endregion // Properties

        #region Variables

        // Resize Rectangle's height thumb
        protected readonly List<Thumb> mLeftResizeHeightThumbList = new List<Thumb>();
        /// <summary>
        /// Corner thumbs on the right side of each caliper rectangle. Entry i belongs to caliper i,
        /// as does entry i of the left list above and of the center list below.
        /// </summary>
        protected readonly List<Thumb> mRightResizeHeightThumbList = new List<Thumb>();
        /// <summary>
        /// Center of each caliper rectangle, copied from the shape's CaliperLocationInfos in
        /// ArrangeResizeThumb. A corner drag reads the entry at its thumb's index, so a drag before
        /// the first arrange sees the default point (0,0).
        /// </summary>
        protected readonly List<System.Windows.Point> mRectangelCenterOnLine = new List<System.Windows.Point>();
        /// <summary>
        /// End thumbs placed at StartPoint and EndPoint; dragging one moves that end to the mouse
        /// position.
        /// </summary>
        protected readonly Thumb mLeftThumb;
        protected readonly Thumb mRightThumb;

        #endregion
        /// <summary>
        /// The adorned ROI kept with its concrete type, so line ends, rectangle sizes and the
        /// shape's caliper data are reachable without casts.
        /// </summary>
        private CaliperLineROI mCaliperRectangleROI;

        /// <summary>
        /// 初始化.
        /// </summary>
        /// <param name="adorned">The adorned ROI.</param>
        public CaliperLineAdorner(CaliperLineROI adorned)
            : base(adorned)
        {
            this.MoveThumbColor = Brushes.Green;

            // Stored before any thumb is created, because UpdateResizeHeightThumbs reads
            // CaliperCount from it.
            this.mCaliperRectangleROI = adorned;
            this.mLeftThumb = this.CreateAndRegistResizeThumb(Cursors.SizeAll, HorizontalAlignment.Left, VerticalAlignment.Center);
            this.mRightThumb = this.CreateAndRegistResizeThumb(Cursors.SizeAll, HorizontalAlignment.Right, VerticalAlignment.Center);

            // Builds CaliperCount left and right corner thumbs and as many center slots.
            this.UpdateResizeHeightThumbs();

            // The move handler works from mouse positions rather than drag offsets, so it needs an
            // anchor recorded when the drag begins.
            this.mMoveThumb.DragStarted += this.MMoveThumb_DragStarted;
        }


        /// <summary>
        /// End and corner thumbs are drawn at half the base size.
        /// </summary>
        protected override double ThumbSize { get { return base.ThumbSize / 2.0; } }
        /// <summary>
        /// The drag change only decides whether anything happens. The new geometry always comes
        /// from the current mouse position mapped into ROI coordinates, so the handle follows the
        /// pointer itself.
        /// </summary>
        protected override void OnResizeDragDelta(Thumb thumb, DragDeltaEventArgs e)
        {
            double deltH = 0;
            double deltV = 0;
            // A change no larger than MinimalDelt in both directions is ignored, so tiny jitters
            // cause no update.
            if (Math.Abs(e.HorizontalChange) > this.MinimalDelt)
            {
                deltH = Math.Round(e.HorizontalChange);
            }

            if (Math.Abs(e.VerticalChange) > this.MinimalDelt)
            {
                deltV = Math.Round(e.VerticalChange);
            }
            if (deltH == 0 && deltV == 0)
            {
                return;
            }
            if (thumb == this.mLeftThumb)
            {
                // The inverse DomainTransform maps the canvas position into the coordinates where
                // StartPoint and EndPoint live. MoveStartPoint drops the point if the line would
                // be ROIMinimalSize long or shorter.
                var newStartPoint = this.mCaliperRectangleROI.DomainTransform.Inverse.Transform(Mouse.GetPosition(this.mCaliperRectangleROI.MainCanvas));
                this.mCaliperRectangleROI.MoveStartPoint(newStartPoint);
            }
            else if (thumb == this.mRightThumb)
            {
                var newEndPoint = this.mCaliperRectangleROI.DomainTransform.Inverse.Transform(Mouse.GetPosition(this.mCaliperRectangleROI.MainCanvas));
                this.mCaliperRectangleROI.MoveEndPoint(newEndPoint);
            }
            else if (this.mLeftResizeHeightThumbList.Contains(thumb))
            {
                System.Windows.Point mouse = this.mCaliperRectangleROI.DomainTransform.Inverse.Transform(Mouse.GetPosition(this.mCaliperRectangleROI.MainCanvas));

                // The thumb's index in its list picks the matching caliper center.
                var index = this.mLeftResizeHeightThumbList.IndexOf(thumb);
                System.Windows.Point centerPoint = this.mRectangelCenterOnLine[index];
                // Height is twice the helper's distance from the mouse to the line through both
                // ends, so the rectangle stays symmetric about the line: a mouse 6 units off the
                // line gives height 12.
                var newHeight = GeometryHelper.GetUnsignedDistance(this.mCaliperRectangleROI.StartPoint, this.mCaliperRectangleROI.EndPoint, mouse) * 2;
                var angle = GeometryHelper.GetAngleOfLine(this.mCaliperRectangleROI.StartPoint, this.mCaliperRectangleROI.EndPoint);
                // Width is twice the distance from the mouse to a line through this caliper's
                // center at the main line's angle plus 90. A mouse 4 units past the center along
                // the line gives width 8.
                var newWidth = GeometryHelper.GetUnsignedDistance(centerPoint, angle + 90, mouse) * 2;

                // Each size is applied only above its zoom-dependent minimum, independently of the
                // other. Setting the property makes the ROI forward it to the shape and update the
                // adorner.
                if (newWidth > this.mCaliperRectangleROI.MinRectangleWidth)
                {
                    this.mCaliperRectangleROI.RectangleWidth = newWidth;
                }
                if (newHeight > this.mCaliperRectangleROI.MinRectangleHeight)
                {
                    this.mCaliperRectangleROI.RectangleHeight = newHeight;
                }
            }
            else if (this.mRightResizeHeightThumbList.Contains(thumb))
            {
                // The right-side corner thumbs are handled exactly as the left ones; only the list
                // searched for the index differs.
                System.Windows.Point mouse = this.mCaliperRectangleROI.DomainTransform.Inverse.Transform(Mouse.GetPosition(this.mCaliperRectangleROI.MainCanvas));

                var index = this.mRightResizeHeightThumbList.IndexOf(thumb);
                System.Windows.Point centerPoint = this.mRectangelCenterOnLine[index];
                var newHeight = GeometryHelper.GetUnsignedDistance(this.mCaliperRectangleROI.StartPoint, this.mCaliperRectangleROI.EndPoint, mouse) * 2;
                var angle = GeometryHelper.GetAngleOfLine(this.mCaliperRectangleROI.StartPoint, this.mCaliperRectangleROI.EndPoint);
                var newWidth = GeometryHelper.GetUnsignedDistance(centerPoint, angle + 90, mouse) * 2;

                if (newWidth > this.mCaliperRectangleROI.MinRectangleWidth)
                {
                    this.mCaliperRectangleROI.RectangleWidth = newWidth;
                }
                if (newHeight > this.mCaliperRectangleROI.MinRectangleHeight)
                {
                    this.mCaliperRectangleROI.RectangleHeight = newHeight;
                }
            }
            else
            {
                // A thumb not created by this adorner is ignored without an update.
                return;
            }
            this.Update();
        }
        /// <summary>
        /// Last mouse position in ROI coordinates during a move drag. It is set at drag start and
        /// advanced after every step, so each step adds only the new motion.
        /// </summary>
        private Point mMoveDragStartPoint;
        private void MMoveThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            this.mMoveDragStartPoint = this.mCaliperRectangleROI.DomainTransform.Inverse.Transform(Mouse.GetPosition(this.mCaliperRectangleROI.MainCanvas));
        }

        /// <summary>
        /// Called when [move drag delta].
        /// </summary>
        /// <param name="thumb">The thumb.</param>
        /// <param name="e">The <see cref="DragDeltaEventArgs"/> instance containing the event data.</param>
        protected override void OnMoveDragDelta(Thumb thumb, DragDeltaEventArgs e)
        {
            double x = 0;
            double y = 0;


            // Offset since the previous step, in ROI coordinates: an anchor of (10,10) and a mouse
            // at (13,8) shift both ends by (3,-2).
            System.Windows.Point mouse = this.mCaliperRectangleROI.DomainTransform.Inverse.Transform(Mouse.GetPosition(this.mCaliperRectangleROI.MainCanvas));
            x = mouse.X - this.mMoveDragStartPoint.X;
            y = mouse.Y - this.mMoveDragStartPoint.Y;

            // The start moves first and is checked against the end's old position, then the end
            // moves. Each Move method keeps its point only if the line stays longer than
            // ROIMinimalSize.
            var newStartPoint = new System.Windows.Point(this.mCaliperRectangleROI.StartPoint.X + x, this.mCaliperRectangleROI.StartPoint.Y + y);
            this.mCaliperRectangleROI.MoveStartPoint(newStartPoint);

            newStartPoint = new System.Windows.Point(this.mCaliperRectangleROI.EndPoint.X + x, this.mCaliperRectangleROI.EndPoint.Y + y);
            this.mCaliperRectangleROI.MoveEndPoint(newStartPoint);

            this.Update();

            // The anchor advances even when a Move call dropped its point.
            this.mMoveDragStartPoint = mouse;
        }

        /// <summary>
        /// Places the end thumbs at the line's ends and turns them by the line's angle about
        /// ThumbOffset. Then, for a CaliperLine element, it puts a pair of corner thumbs on each
        /// caliper rectangle.
        /// </summary>
        protected override void ArrangeResizeThumb()
        {
            var angle = GeometryHelper.GetAngleOfLine(this.mCaliperRectangleROI.StartPoint, this.mCaliperRectangleROI.EndPoint);
            this.ArrangeThumb(this.mLeftThumb, this.mCaliperRectangleROI.StartPoint, false);
            this.ArrangeThumb(this.mRightThumb, this.mCaliperRectangleROI.EndPoint, false);
            var matrix = new System.Windows.Media.Matrix();
            matrix.RotateAt(angle, this.ThumbOffset, this.ThumbOffset);
            this.mLeftThumb.RenderTransform = new MatrixTransform(matrix);
            this.mRightThumb.RenderTransform = new MatrixTransform(matrix);

            // The lists are first resized to CaliperCount. The loop then reads
            // CaliperLocationInfos[i] for every i below CaliperCount, so the shape must supply at
            // least that many entries.
            if (this.mCaliperRectangleROI.ROIElement is CaliperLine)
            {
                this.UpdateResizeHeightThumbs();
                for (int i = 0; i < this.mCaliperRectangleROI.CaliperCount; i++)
                {
                    CaliperInfo info = this.mCaliperRectangleROI.mShape.CaliperLocationInfos[i];
                    // Cached for OnResizeDragDelta, which measures the new width from this center.
                    this.mRectangelCenterOnLine[i] = info.CenterPoint;

                    var mLeft0ResizeHeightThumb = this.mLeftResizeHeightThumbList[i];

                    // IsArrowTowardOutside, set by the ROI from the arrow direction, chooses
                    // whether the thumbs sit on the top or the bottom corners of the rectangle.
                    var location = this.mCaliperRectangleROI.mShape.IsArrowTowardOutside ? info.TopLeft : info.BottomLeft;
                    this.ArrangeThumb(mLeft0ResizeHeightThumb, location, false);
                    // The thumb takes the ROI's render transform, then turns about its own center
                    // by the line's angle measured after MixedTransform.
                    var transform = new TransformGroup();
                    transform.Children.Add(this.mROIBase.RenderTransform);
                    var mStartPoint = this.mROIBase.MixedTransform.Transform(this.mCaliperRectangleROI.StartPoint);
                    var mEndPoint = this.mROIBase.MixedTransform.Transform(this.mCaliperRectangleROI.EndPoint);
                    transform.Children.Add(new RotateTransform(GeometryHelper.GetAngleOfLine(mStartPoint, mEndPoint), mLeft0ResizeHeightThumb.Width / 2, mLeft0ResizeHeightThumb.Height / 2));
                    mLeft0ResizeHeightThumb.RenderTransform = transform;


                    // Same placement for the right-side thumb, using the right corners.
                    var mRight0ResizeHeightThumb = this.mRightResizeHeightThumbList[i];

                    location = this.mCaliperRectangleROI.mShape.IsArrowTowardOutside ? info.TopRight : info.BottomRight;
                    this.ArrangeThumb(mRight0ResizeHeightThumb, location, false);
                    transform = new TransformGroup();
                    transform.Children.Add(this.mROIBase.RenderTransform);
                    mStartPoint = this.mROIBase.MixedTransform.Transform(this.mCaliperRectangleROI.StartPoint);
                    mEndPoint = this.mROIBase.MixedTransform.Transform(this.mCaliperRectangleROI.EndPoint);
                    transform.Children.Add(new RotateTransform(GeometryHelper.GetAngleOfLine(mStartPoint, mEndPoint), mRight0ResizeHeightThumb.Width / 2, mRight0ResizeHeightThumb.Height / 2));
                    mRight0ResizeHeightThumb.RenderTransform = transform;
                }
            }
        }
        /// <summary>
        /// The move thumb's shape is dashed (2 on, 2 off). Its thickness is bound by name to
        /// MoveThumbStrokeThickness, resolved through the shape's data context.
        /// </summary>
        protected override FrameworkElementFactory CreateMoveThumbShape()
        {
            var thumb = base.CreateMoveThumbShape();
            thumb.SetValue(Shape.StrokeDashArrayProperty, new DoubleCollection(new double[] { 2, 2 }));

            var s = new Binding() { Path = new PropertyPath("MoveThumbStrokeThickness") };
            thumb.SetBinding(Shape.StrokeThicknessProperty, s);
            return thumb;
        }
        /// <summary>
        /// Arranges the move thumb.
        /// </summary>
        protected override void ArrangeMoveThumb()
        {
            // Line angle in radians from Atan2, converted to degrees before rotating.
            var aline = Math.Atan2(this.mCaliperRectangleROI.EndPoint.Y - this.mCaliperRectangleROI.StartPoint.Y, this.mCaliperRectangleROI.EndPoint.X - this.mCaliperRectangleROI.StartPoint.X);
            var center = this.mCaliperRectangleROI.CenterPoint;
            this.MoveThumbStrokeThickness = this.mROIBase.ROIElement.StrokeThickness;

            // The move thumb covers the line, with the line's length as its width and
            // RectangleHeight as its height.
            this.mMoveThumb.Width = GeometryHelper.GetDistance(this.mCaliperRectangleROI.StartPoint, this.mCaliperRectangleROI.EndPoint);
            this.mMoveThumb.Height = this.mCaliperRectangleROI.RectangleHeight;
            this.mMoveThumb.Arrange(new Rect(new Size(this.mMoveThumb.Width, this.mMoveThumb.Height)));

            // Translates the thumb so its center lands on the line's center, then rotates about
            // that center, with DomainTransform applied last. For StartPoint (0,0), EndPoint
            // (100,0) and height 10, the thumb is 100 by 10, shifted to (0,-5) and not rotated.
            var transform = new System.Windows.Media.Matrix();
            transform.Translate(center.X - this.mMoveThumb.Width / 2, center.Y - this.mMoveThumb.Height / 2);
            transform.RotateAt(GeometryHelper.RadianToAngle(aline), center.X, center.Y);

            TransformGroup group = new TransformGroup();
            group.Children.Add(new MatrixTransform(transform));
            group.Children.Add(this.mROIBase.DomainTransform);
            this.mMoveThumb.RenderTransform = group;
        }
        /// <summary>
        /// End and corner thumbs are ellipses; each is registered and kept in mResizeThumbs.
        /// </summary>
        protected override Thumb CreateAndRegistResizeThumb(Cursor cur, HorizontalAlignment hor, VerticalAlignment ver)
        {
            var tumb = this.CreateResizeThumb<Ellipse>(cur, hor, ver);
            this.RegistThumb(tumb);
            this.mResizeThumbs.Add(tumb);
            return tumb;
        }
        /// <summary>
        /// Keeps the left, right and center lists at exactly CaliperCount entries. Extras are
        /// dropped from the front, unregistering their thumbs, and missing entries are appended as
        /// new thumbs and (0,0) centers. Going from 4 to 2 removes entries 0 and 1, so the
        /// survivors shift down. A count of zero or below leaves all three lists empty.
        /// </summary>
        internal void UpdateResizeHeightThumbs()
        {
            while (this.mLeftResizeHeightThumbList.Count > this.mCaliperRectangleROI.CaliperCount)
            {
                UnRegistThumb(this.mLeftResizeHeightThumbList[0]);
                this.mLeftResizeHeightThumbList.RemoveAt(0);
            }
            while (this.mRightResizeHeightThumbList.Count > this.mCaliperRectangleROI.CaliperCount)
            {
                UnRegistThumb(this.mRightResizeHeightThumbList[0]);
                this.mRightResizeHeightThumbList.RemoveAt(0);
            }
            while (this.mRectangelCenterOnLine.Count > this.mCaliperRectangleROI.CaliperCount)
            {
                this.mRectangelCenterOnLine.RemoveAt(0);
            }

            while (this.mLeftResizeHeightThumbList.Count < this.mCaliperRectangleROI.CaliperCount)
            {
                var thumb = this.CreateAndRegistResizeThumb(Cursors.SizeAll, HorizontalAlignment.Center, VerticalAlignment.Center);
                this.mLeftResizeHeightThumbList.Add(thumb);
            }
            while (this.mRightResizeHeightThumbList.Count < this.mCaliperRectangleROI.CaliperCount)
            {
                var thumb = this.CreateAndRegistResizeThumb(Cursors.SizeAll, HorizontalAlignment.Center, VerticalAlignment.Center);
                this.mRightResizeHeightThumbList.Add(thumb);
            }
            while (this.mRectangelCenterOnLine.Count < this.mCaliperRectangleROI.CaliperCount)
            {
                this.mRectangelCenterOnLine.Add(default(Point));
            }
        }
    }
}
