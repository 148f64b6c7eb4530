/*
 * Adds a rotate thumb to the resizable adorner for a RotateROIBase. Rotation is measured in the
 * ROI's domain coordinates. When a drag starts, the ROI centre and the vector from it to the mouse
 * are recorded, and a gray guide line is drawn on MainCanvas. Each delta adds the signed angle
 * between the last vector and the new one to RotateAngle, moves a second guide line, makes the new
 * vector the reference and calls Update. When the drag ends, both lines are removed,
 * SetInLimitRect runs and RotateDelta is raised. The rotate thumb is arranged at the middle of the
 * shape's right edge, before the resize and move thumbs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using DALMELIO.Presentation.Shell.Common.Graphic.ControlBases.ROI;
using DALMELIO.Presentation.Shell.Common.Graphic.Extension;
using DALMELIO.Presentation.Shell.Common.Graphic.Helpers;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ControlBases.Adorners
{
    public class RotatableAdorner : ResizableAdorner
    {
        #region Constructor

        /// <summary>
        /// The base constructors run first, so the move thumb exists and is registered before the
        /// rotate thumb is created.
        /// </summary>
        public RotatableAdorner(RotateROIBase adornedElement) : base(adornedElement)
        {
            mRotateThumb = CreateRotateThumb();
            RegistThumb(mRotateThumb);
        }

        #endregion

        #region Property

        public Brush RotateThumbColor
        {
            get => (Brush)GetValue(RotateThumbColorProperty);
            set => SetValue(RotateThumbColorProperty, value);
        }

        protected RotateROIBase RotateROIBase
        {
            // Casts the adorned ROI, and the constructor requires a RotateROIBase for this reason.
            get { return mROIBase as RotateROIBase; }
        }

        #endregion

        #region Static Fields and Properties

        /// <summary>
        /// The default is LightBlue, and it is used for the fill brush and the outline of the
        /// rotate thumb.
        /// </summary>
        public static readonly DependencyProperty RotateThumbColorProperty =
            DependencyProperty.Register("RotateThumbColor", typeof(Brush), typeof(RotatableAdorner), new PropertyMetadata(Brushes.LightBlue));

        #endregion

        #region Thumb

        protected readonly Thumb mRotateThumb;
        /// <summary>
        /// The vector from the rotation centre to the mouse at the last processed step, in domain
        /// coordinates.
        /// </summary>
        private Vector startVector;
        /// <summary>
        /// Captured once at drag start and kept fixed for the rest of that drag.
        /// </summary>
        private Point centerPoint;
        /// <summary>
        /// Guide lines that are placed on MainCanvas during a rotate drag and removed when it ends.
        /// </summary>
        private Line rotateStartLine = new Line() { Stroke = Brushes.Gray };
        private Line rotateEndLine = new Line() { Stroke = Brushes.Gray };
        /// <summary>
        /// Path data for the rotate thumb's fill, passed to ThumbHelper.CreateBrushFromString.
        /// </summary>
        const string RotateShapeString = "M242 842l60-60c48 36 106 60 168 68v86c-86-8-164-42-228-94zM554 850c62-8 120-32 166-68l62 60c-64 52-142 86-228 94v-86zM782 722c36-48 60-104 68-166h86c-8 86-42 162-94 226zM640 512c0 70-58 128-128 128s-128-58-128-128 58-128 128-128 128 58 128 128zM174 554c8 62 32 120 68 166l-60 62c-52-64-86-142-94-228h86zM242 302c-36 48-60 106-68 168h-86c8-86 42-164 94-228zM850 470c-8-62-32-120-68-168l60-60c52 64 86 142 94 228h-86zM782 182l-60 60c-48-36-106-60-168-68v-86c86 8 164 42 228 94zM470 174c-62 8-120 32-168 68l-60-60c64-52 142-86 228-94v86z";

        protected virtual Thumb CreateRotateThumb()
        {
            Thumb thumb = ThumbHelper.CreateThumb(HorizontalAlignment.Center, VerticalAlignment.Center, Cursors.SizeAll, ThumbSize, ThumbSize);

            var shape = ThumbHelper.CreateShapeElementFactory<Ellipse>(
                ThumbHelper.CreateBrushFromString(RotateShapeString, RotateThumbColor), RotateThumbColor, 2);

            var thicknessBinding = new Binding("StrokeThickness");
            shape.SetBinding(Shape.StrokeThicknessProperty, thicknessBinding);

            var strokeBinding = new Binding("RotateThumbColor");
            shape.SetBinding(Shape.StrokeProperty, strokeBinding);

            thumb.Template = new ControlTemplate(typeof(Thumb))
            {
                VisualTree = shape
            };

            thumb.DragStarted += RotateThumb_DragStarted;
            thumb.DragDelta += RotateThumb_DragDelta;
            thumb.DragCompleted += RotateThumb_DragCompleted;
            // The DataContext is the ROI, not the adorner, so both template bindings above resolve
            // against the ROI's properties.
            thumb.DataContext = mROIBase;
            return thumb;
        }

        protected virtual void OnRotateDragStart(Thumb thumb, DragStartedEventArgs e)
        {
            var mainCanvas = mROIBase.MainCanvas;
            // Without a canvas, the centre and start vector keep their values from the previous
            // drag.
            if (mROIBase.MainCanvas != null)
            {
                centerPoint = GetRotateCenter();

                System.Windows.Point tempPoint = RotateROIBase.DomainTransform.Inverse.Transform(Mouse.GetPosition(mainCanvas));

                startVector = Point.Subtract(tempPoint, centerPoint);

                // The centre is mapped back through DomainTransform so the line starts at the ROI
                // centre in canvas coordinates.
                SetLineLocation(rotateStartLine, RotateROIBase.DomainTransform.Transform(centerPoint), GetRotateThumbLocation(thumb));
            }
        }

        protected virtual void OnRotateDragDelta(Thumb thumb, DragDeltaEventArgs e)
        {
            var element = AdornedElement as FrameworkElement;
            var mainCanvas = mROIBase.MainCanvas;
            if (element != null && mainCanvas != null)
            {
                Point currenPoint = RotateROIBase.DomainTransform.Inverse.Transform(Mouse.GetPosition(mainCanvas));

                Vector finishVector = Point.Subtract(currenPoint, centerPoint);

                // Vector.AngleBetween gives the signed angle in degrees. For example, from (10,0)
                // to (0,10) it is 90, which is then rounded to 2 decimals.
                double angle = Math.Round(Vector.AngleBetween(startVector, finishVector), 2);

                RotateROI(thumb, angle);
                SetLineLocation(rotateEndLine, RotateROIBase.DomainTransform.Transform(centerPoint), GetRotateThumbLocation(thumb));
                // Resetting the reference means the next delta adds only the new increment, not
                // the total since the drag started.
                startVector = Point.Subtract(currenPoint, centerPoint);
                Update();
            }
        }

        protected virtual void RotateROI(Thumb thumb, double angle)
        {
            // For example, a RotateAngle of 30 plus a 90-degree step passes 120 to
            // GetNormaizeAngle.
            RotateROIBase.RotateAngle = GeometryHelper.GetNormaizeAngle(RotateROIBase.RotateAngle + angle);
        }

        protected virtual System.Windows.Point GetRotateCenter()
        {
            return mROIBase.CenterPoint;
        }

        protected virtual System.Windows.Point GetRotateThumbLocation(Thumb thumb)
        {
            // A point in ROI local coordinates near the middle of the right edge. With width 100,
            // height 40, ThumbOffset 5 and ThumbSize 10, it is (100, 20).
            Point tempPoint = new Point(
                           mROIBase.ShapeWidth - ThumbOffset + ThumbSize / 2,
                           mROIBase.ShapeHeight / 2 - ThumbOffset + ThumbSize / 2);
            return TransformPointToCanvas(tempPoint);
        }


        private void RotateThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            var thumb = sender as Thumb;
            OnRotateDragStart(thumb, e);
        }

        private void RotateThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var thumb = sender as Thumb;
            OnRotateDragDelta(thumb, e);
        }

        private void RotateThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // The guide lines are removed before SetInLimitRect runs and before RotateDelta
            // handlers are called.
            RemoveLine(rotateStartLine);
            RemoveLine(rotateEndLine);

            mROIBase.SetInLimitRect();

            RotateDelta?.Invoke(this, e);
        }


        private void SetLineLocation(Line line, Point startPoint, Point endPoint)
        {
            // The line is added to the canvas once, and later calls only move it.
            if (!mROIBase.MainCanvas.Children.Contains(line))
            {
                mROIBase.MainCanvas.Children.Add(line);
            }

            // The stroke is divided by Zoom. For example, a stroke of 2 at zoom 4 gives a line
            // thickness of 0.5.
            line.StrokeThickness = mROIBase.StrokeThickness / mROIBase.Zoom;
            line.X1 = startPoint.X;
            line.Y1 = startPoint.Y;
            line.X2 = endPoint.X;
            line.Y2 = endPoint.Y;
        }

        private void RemoveLine(Line line)
        {
            if (line == null)
            {
                return;
            }

            if (mROIBase.MainCanvas.Children.Contains(line))
            {
                mROIBase.MainCanvas.Children.Remove(line);
            }
        }

        #endregion

        #region Offset

        protected override Size ArrangeOverride(Size finalSize)
        {

            // The rotate thumb is arranged first, then the resize thumbs and the move thumb
            // through the base calls.
            ArrangeRotateThumb();

            return base.ArrangeOverride(finalSize);
        }

        protected virtual void ArrangeRotateThumb()
        {
            ArrangeThumb(mRotateThumb, new Point(mROIBase.ShapeWidth, mROIBase.ShapeHeight / 2), false);
        }

        #endregion

        #region Evnet

        public event RotateDelegate RotateDelta;

        #endregion
    }

}
