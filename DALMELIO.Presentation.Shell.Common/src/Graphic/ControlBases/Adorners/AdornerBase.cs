/*
 * Hosts Thumb controls over a ROIBase shape and places them in the canvas coordinates the shape is
 * drawn in. Derived adorners add their thumbs to a shared visual collection, which also serves as
 * this adorner's visual children. They then position the thumbs with the ArrangeThumb overloads.
 * Those overloads map ROI-space points or rects through the ROI's MixedTransform and the adorner's
 * desired transform. Thumb size shrinks in canvas units as the ROI's Zoom grows. Update asks the
 * ROI's adorner layer to run layout again, which is how thumbs follow a moved or resized shape.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using DALMELIO.Presentation.Shell.Common.Graphic.ControlBases.ROI;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ControlBases.Adorners
{
    public class AdornerBase : Adorner
    {
        #region protected property
        /// <summary>
        /// Clamped to at least 1 so a very high Zoom never gives sub-unit thumbs. For example, Zoom
        /// 32 gives 16/32 = 0.5, which is raised to 1, while Zoom 2 gives 8.
        /// </summary>
        protected virtual double ThumbSize
        {
            get
            {
                if (this.mThumbSize < 1)
                {
                    return 1;
                }
                else
                {
                    return this.mThumbSize;
                }
            }
        }

        protected double ThumbOffset { get => ThumbSize / 2.0; }


        /// <summary>
        /// Both values divide by the ROI's domain scale: with a scale of 4, MinimalDelt is 0.5 and
        /// MinimalSize is 5 in ROI units.
        /// </summary>
        protected double MinimalDelt => 2.0 / mROIBase.TransformZoomX;
        protected double MinimalSize => 20.0 / mROIBase.TransformZoomY;

        protected readonly VisualCollection mVisualCollection;
        protected ROIBase mROIBase;

        #endregion
        /// <summary>
        /// Unclamped base thumb size: 16 divided by the ROI's Zoom, so 16 at Zoom 1 and 4 at Zoom
        /// 4.
        /// </summary>
        private double mThumbSize { get => 16.0 / mROIBase.Zoom; }
        private double mThumbOffset { get => mThumbSize / 2.0; }

        public AdornerBase(ROIBase adornedElement) : base(adornedElement)
        {
            // The collection is parented to this adorner, so thumbs added to it later become this
            // adorner's visual children.
            mVisualCollection = new VisualCollection(this);
            mROIBase = adornedElement;
            if (mROIBase == null)
            {
                return;
            }

            IsClipEnabled = true;

        }
        #region protected function
        /// <summary>
        /// The rect's bounds are mapped to canvas space for placement, but the thumb's Width and
        /// Height come from the untransformed rect.
        /// </summary>
        protected void ArrangeThumb(Thumb thumb, Rect rect, bool isUseROIDomainTransform = true)
        {
            var newRect = TransformBoundsIToCanvas(rect);

            thumb.Height = rect.Height;
            thumb.Width = rect.Width;
            thumb.Arrange(newRect);
        }

        protected void ArrangeThumb(Thumb thumb, Point centerPoint, bool isUseROIDomainTransform = true)
        {
            ArrangeThumb(thumb, centerPoint, new Size(ThumbSize, ThumbSize), isUseROIDomainTransform);
        }
        /// <summary>
        /// With isUseROIDomainTransform, the requested size is divided by the domain scale before
        /// the thumb is centred on the transformed point. For example, size 16 with scale 2 gives
        /// 8×8; if the centre maps to (100,50), the arrange rect is (96,46,8,8).
        /// </summary>
        protected void ArrangeThumb(Thumb thumb, Point centerPoint, Size size, bool isUseROIDomainTransform = true)
        {
            double width = size.Width;
            double height = size.Height;

            if (isUseROIDomainTransform)
            {
                width /= mROIBase.TransformZoomX;
                height /= mROIBase.TransformZoomY;
            }

            double offsetX = width / 2.0;
            double offsetY = height / 2.0;

            Point p = TransformPointToCanvas(centerPoint);

            thumb.Width = width;
            thumb.Height = height;
            thumb.Arrange(new Rect(new Point(p.X - offsetX, p.Y - offsetY), new Size(width, height)));
        }

        /// <summary>
        /// Combines the ROI's MixedTransform (its own translation, then the domain matrix) with
        /// what GetDesiredTransform returns. TransformBounds yields the axis-aligned bounds, so a
        /// rotated input gives a larger enclosing rect.
        /// </summary>
        protected Rect TransformBoundsIToCanvas(Rect rect)
        {
            var gTransform = this.GetDesiredTransform(this.mROIBase.MixedTransform);
            return gTransform.TransformBounds(rect);
        }

        protected Point TransformPointToCanvas(Point p)
        {
            var gTransform = this.GetDesiredTransform(this.mROIBase.MixedTransform);
            return gTransform.Transform(p);
        }

        /// <summary>
        /// Updating the whole adorner layer re-arranges the thumbs; if the ROI has no adorner layer
        /// above it, nothing happens.
        /// </summary>
        protected internal virtual void Update()
        {
            AdornerLayer parentLayer = AdornerLayer.GetAdornerLayer(mROIBase);//Get Parent AdornerLayer
            if (parentLayer != null)//judged it is null
            {
                parentLayer.Update();//refresh the present AdornerLayer
            }
        }

        // Clip the adorner's rendering to the bounds of the main canvas
        protected override void OnRender(DrawingContext drawingContext)
        {
            // The clip starts at the canvas origin (0,0) and uses its RenderSize, so anything
            // beyond the canvas's rendered width and height is cut off. It requires MainCanvas to
            // be set.
            drawingContext.PushClip(new RectangleGeometry(new Rect(mROIBase.MainCanvas.RenderSize)));
        }

        /// <summary>
        /// Adds a thumb only once, ignoring duplicates, and makes it focusable so it can take
        /// keyboard focus.
        /// </summary>
        protected virtual void RegistThumb(Thumb thumb)
        {
            if (!mVisualCollection.Contains(thumb))
            {
                mVisualCollection.Add(thumb);
                thumb.Focusable = true;
            }
        }

        protected virtual void UnRegistThumb(Thumb thumb)
        {
            if (mVisualCollection.Contains(thumb))
            {
                mVisualCollection.Remove(thumb);
            }
        }
        #endregion

        #region Override Methods
        /// <summary>
        /// Only the registered thumbs are reported as visual children, so WPF renders and hit-tests
        /// them in addition to this adorner's own OnRender output.
        /// </summary>
        protected override int VisualChildrenCount => this.mVisualCollection.Count;

        protected override Visual GetVisualChild(int index)
        {
            return mVisualCollection[index];
        }

        #endregion
    }
}
