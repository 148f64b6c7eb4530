/*
 * Adds a single resize handle to a circular ROI and turns dragging it into a new radius. When a
 * drag starts, the ROI's center is stored. Each drag delta maps the pointer back through the
 * inverse of the ROI's DomainTransform and writes the distance to that stored center into
 * CircleROI.Radius. The radius change then resizes and re-centers the shape. The handle and the
 * move thumb are drawn as ellipses, and the handle's stroke thickness and fill are bound to
 * data-context properties.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using DALMELIO.Presentation.Shell.Common.Graphic.ControlBases.Adorners;
using DALMELIO.Presentation.Shell.Common.Graphic.ControlBases.ROI;
using DALMELIO.Presentation.Shell.Common.Graphic.Helpers;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ROIs
{
    public class CircleAdorner : ResizableAdorner
    {
        protected readonly Thumb mRightThumb;
        private Point mCircleCenter;
        public CircleAdorner(ROIBase adorned) : base(adorned)
        {
            // The only resize handle sits at the middle of the right edge, so one drag direction
            // is enough to set the radius.
            mRightThumb = CreateAndRegistResizeThumb(Cursors.SizeAll, HorizontalAlignment.Right, VerticalAlignment.Center);
            // The center has to be stored before any DragDelta arrives, because OnResizeDragDelta
            // measures from this stored value.
            mRightThumb.DragStarted += MRightThumb_DragStarted;
        }

        protected override void ResizeROIOnHorizontal(Thumb thumb, double deltH)
        {
            // A circle must stay as wide as it is tall, so each edge change is applied to the
            // matching second edge as well, with the same delta.
            switch (thumb.HorizontalAlignment)
            {
                case HorizontalAlignment.Left:
                    mROIBase.ResizeROILeft(deltH);
                    mROIBase.ResizeROITop(deltH);
                    Update();
                    break;
                case HorizontalAlignment.Right:
                    mROIBase.ResizeROIRight(deltH);
                    mROIBase.ResizeROIBottom(deltH);
                    Update();
                    break;
            }
        }

        protected override void ResizeROIOnVertical(Thumb thumb, double deltV)
        {
            switch (thumb.VerticalAlignment)
            {
                case VerticalAlignment.Top:
                    mROIBase.ResizeROITop(deltV);
                    mROIBase.ResizeROILeft(deltV);
                    Update();
                    break;
                case VerticalAlignment.Bottom:
                    mROIBase.ResizeROIBottom(deltV);
                    mROIBase.ResizeROIRight(deltV);
                    Update();
                    break;
            }
        }

        private void MRightThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            // The center is taken once per drag, so every delta measures from the same point even
            // while the shape's width and height change.
            mCircleCenter = mROIBase.CenterPoint;
        }

        protected override void OnResizeDragDelta(Thumb thumb, DragDeltaEventArgs e)
        {
            // The pointer position on the main canvas is mapped through the inverse
            // DomainTransform, which puts it in the ROI's coordinates before it is compared with
            // the stored center.
            var point = mROIBase.DomainTransform.Inverse.Transform(Mouse.GetPosition(mROIBase.MainCanvas));
            var d = GeometryHelper.GetDistance(point, mCircleCenter);
            // A zero distance is ignored, so the radius is never set to 0. For example, center
            // (100,100) and pointer (130,140) give d = 50, so Radius becomes 50.
            if (d == 0) return;
            mCircleROI.Radius = System.Math.Abs(d);
        }

        protected override Thumb CreateAndRegistResizeThumb(Cursor cur, HorizontalAlignment hor, VerticalAlignment ver)
        {
            // The base thumb's template is replaced with an ellipse. With no Source set, the
            // StrokeThickness and Fill bindings resolve against properties of those names on the
            // thumb's data context. The thumb is then registered and kept in mResizeThumbs.
            var thumb = CreateResizeThumb<Ellipse>(cur, hor, ver);
            var shapeFactory = ThumbHelper.CreateShapeElementFactory<Ellipse>(ThumbHelper.CreateBrushFromString(ResizeShapeString, ResizeThumbColor),
                    ResizeThumbColor, 2);
            var binding = new System.Windows.Data.Binding("StrokeThickness");
            shapeFactory.SetBinding(Ellipse.StrokeThicknessProperty, binding);
            var brushBinding = new System.Windows.Data.Binding("ResizeThumbColor");
            shapeFactory.SetBinding(Shape.FillProperty, brushBinding);
            thumb.Template = new ControlTemplate(typeof(Thumb))
            {
                VisualTree = shapeFactory
            };
            RegistThumb(thumb);
            mResizeThumbs.Add(thumb);
            return thumb;
        }
        protected override void ArrangeResizeThumb()
        {
            // The handle goes at (ShapeWidth, ShapeHeight / 2), the middle of the right side of
            // the bounding box. For a radius of 50 that is (100, 50).
            ArrangeThumb(mRightThumb, new Point(mROIBase.ShapeWidth, mROIBase.ShapeHeight / 2), false);
        }

        protected override FrameworkElementFactory CreateMoveThumbShape()
        {
            // The move thumb is an ellipse, and its brush falls back to transparent.
            return ThumbHelper.CreateShapeElementFactory<Ellipse>(ThumbHelper.CreateBrushFromString(MoveShapeString, Brushes.Transparent),
                MoveThumbColor, 2);
        }

        private CircleROI mCircleROI => mROIBase as CircleROI;
    }
}
