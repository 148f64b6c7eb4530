/*
 * Adds resize thumbs to the move adorner; the thumbs are created by subclasses through
 * CreateAndRegistResizeThumb. This class creates none itself, and its ArrangeResizeThumb is empty,
 * so placing the thumbs is left to each subclass. A thumb's HorizontalAlignment and
 * VerticalAlignment decide which ROI edges it moves. When a drag starts, the mouse position is
 * stored in the ROI's local frame, and a copy of the inverse transform is kept. Each delta maps
 * the mouse through that copy and resizes by the difference from the last point. When the drag
 * ends, SetInLimitRect runs and then ResizeDelta is raised. The move thumb still uses
 * MovableAdorner's own completion handler and raises TranslateDelta.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using DALMELIO.Presentation.Shell.Common.Graphic.ControlBases.ROI;
using DALMELIO.Presentation.Shell.Common.Graphic.Helpers;
using DALMELIO.Presentation.Shell.Common.Graphic.Extension;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ControlBases.Adorners
{
    public class ResizableAdorner : MovableAdorner
    {
        #region Static Fields and Properties

        /// <summary>
        /// The default is LightBlue, and it is applied to both the fill and the outline of new
        /// resize thumbs.
        /// </summary>
        public static readonly DependencyProperty ResizeThumbColorProperty =
            DependencyProperty.Register("ResizeThumbColor", typeof(Brush), typeof(ResizableAdorner), new PropertyMetadata(Brushes.LightBlue));

        #endregion

        #region Property

        public Brush ResizeThumbColor
        {
            get => (Brush)GetValue(ResizeThumbColorProperty);
            set => SetValue(ResizeThumbColorProperty, value);
        }

        #endregion

        #region Method

        /// <summary>
        /// The mouse position at the last processed step, in the frame given by mPreTransform.
        /// </summary>
        protected Point mResizeDragStartPoint;
        /// <summary>
        /// A copy of the inverse MixedTransform taken when the drag starts, so changes to
        /// MixedTransform during the drag do not shift the reference frame.
        /// </summary>
        protected GeneralTransform mPreTransform;
        /// <summary>
        /// Every thumb made through CreateAndRegistResizeThumb is kept here for
        /// DoSomethingForAllResizeThumbs.
        /// </summary>
        protected List<Thumb> mResizeThumbs = new List<Thumb>();
        protected const string ResizeShapeString = "M 0,0 A 6,6,0,1,1,0,0z";

        #endregion

        #region Constructor

        public ResizableAdorner(ROIBase adornedElement) : base(adornedElement)
        {
        }

        #endregion

        #region Thumb

        protected Thumb CreateResizeThumb<T>(Cursor cur, HorizontalAlignment hor, VerticalAlignment ver) where T : Shape
        {
            Thumb thumb = ThumbHelper.CreateThumb(hor, ver, cur, ThumbSize, ThumbSize);

            // Fill and stroke start as the colour current at creation. Only the stroke is bound
            // below, so later colour changes do not update the fill.
            var shape = ThumbHelper.CreateShapeElementFactory<T>(ResizeThumbColor, ResizeThumbColor, 2);

            var strokeBinding = new Binding("ResizeThumbColor");
            shape.SetBinding(Shape.StrokeProperty, strokeBinding);

            // Binding to the templated thumb's ActualHeight and ActualWidth makes the shape fill
            // the thumb at whatever size it is given.
            var heightBinding = new Binding("ActualHeight") { RelativeSource = new RelativeSource { Mode = RelativeSourceMode.TemplatedParent } };
            shape.SetBinding(HeightProperty, heightBinding);
            var widthBinding = new Binding("ActualWidth") { RelativeSource = new RelativeSource { Mode = RelativeSourceMode.TemplatedParent } };
            shape.SetBinding(WidthProperty, widthBinding);

            thumb.Template = new ControlTemplate(typeof(Thumb))
            {
                VisualTree = shape
            };

            thumb.DragStarted += Thumb_DragStarted;
            thumb.DragDelta += ResizeThumb_DragDelta;
            thumb.DragCompleted += Thumb_DragCompleted;
            thumb.DataContext = this;
            return thumb;
        }

        private void Thumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            // The mouse position relative to MainCanvas is mapped through the inverse transform
            // into the ROI's local coordinates.
            mResizeDragStartPoint = mROIBase.MixedTransform.Inverse.Transform(Mouse.GetPosition(mROIBase.MainCanvas));

            mPreTransform = mROIBase.MixedTransform.Inverse.Clone();
        }

        protected virtual void OnResizeDragDelta(Thumb thumb, DragDeltaEventArgs e)
        {
            double horChange = 0;
            double verChange = 0;
            if (Math.Abs(e.HorizontalChange) > MinimalDelt)
            {
                // These rounded values only decide whether to continue. For example, a change of
                // 0.4 on both axes rounds to 0, and the step is skipped.
                horChange = Math.Round(e.HorizontalChange);
            }
            if (Math.Abs(e.VerticalChange) > MinimalDelt)
            {
                verChange = Math.Round(e.VerticalChange);
            }

            if (horChange == 0 && verChange == 0)
            {
                return;
            }


            // Uses the copy taken at drag start, not the current MixedTransform.
            Point p = mPreTransform.Transform(Mouse.GetPosition(mROIBase.MainCanvas));

            // The real change comes from the mouse, not from the event. For example, a last point
            // of (10,20) and a current point of (13,18) give 3 and -2. The stored point becomes
            // (13,18), so the next step is measured from there.
            horChange = p.X - mResizeDragStartPoint.X;
            verChange = p.Y - mResizeDragStartPoint.Y;
            mResizeDragStartPoint = p;

            // Each axis is handled on its own. For example, a thumb with Right and Center
            // alignment changes only the right edge.
            ResizeROIOnHorizontal(thumb, horChange);
            ResizeROIOnVertical(thumb, verChange);
        }

        protected virtual void ResizeROIOnHorizontal(Thumb thumb, double deltH)
        {
            // Center and Stretch alignments leave width unchanged and do not call Update.
            switch (thumb.HorizontalAlignment)
            {
                case HorizontalAlignment.Left:
                    {
                        mROIBase.ResizeROILeft(deltH);
                        Update();
                        break;
                    }
                case HorizontalAlignment.Right:
                    {
                        mROIBase.ResizeROIRight(deltH);
                        Update();
                        break;
                    }
                default:
                    break;
            }
        }

        protected virtual void ResizeROIOnVertical(Thumb thumb, double deltV)
        {
            switch (thumb.VerticalAlignment)
            {
                case VerticalAlignment.Top:
                    {
                        mROIBase.ResizeROITop(deltV);
                        Update();
                        break;
                    }
                case VerticalAlignment.Bottom:
                    {
                        mROIBase.ResizeROIBottom(deltV);
                        Update();
                        break;
                    }
                default:
                    break;
            }
        }

        private void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var thumb = sender as Thumb;
            OnResizeDragDelta(thumb, e);
        }

        private void Thumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            mROIBase.SetInLimitRect();

            // ResizeDelta handlers run after SetInLimitRect.
            ResizeDelta?.Invoke(this, e);
        }

        #endregion

        #region Offset

        protected override Size ArrangeOverride(Size finalSize)
        {
            // The resize thumbs are arranged before the base class arranges the move thumb.
            ArrangeResizeThumb();

            return base.ArrangeOverride(finalSize);
        }

        /// <summary>
        /// Empty here. Subclasses that create resize thumbs override this method to place them.
        /// </summary>
        protected virtual void ArrangeResizeThumb()
        {
        }

        protected virtual Thumb CreateAndRegistResizeThumb(Cursor cur, HorizontalAlignment hor, VerticalAlignment ver)
        {
            // Every thumb made this way uses a Rectangle shape.
            var thumb = CreateResizeThumb<Rectangle>(cur, hor, ver);

            RegistThumb(thumb);

            // Adding the thumb to the list lets DoSomethingForAllResizeThumbs reach it.
            mResizeThumbs.Add(thumb);

            return thumb;
        }

        protected virtual void DoSomethingForAllResizeThumbs(Action<Thumb> action, IEnumerable<Thumb> excepts = null)
        {
            // Hands the action and the excepts list to the DoActionForCollection extension over
            // mResizeThumbs.
            mResizeThumbs.DoActionForCollection(action, excepts);
        }

        #endregion

        #region Event

        public event ResizeDelegate ResizeDelta;

        #endregion

        #region Override

        internal protected override void Update()
        {
            base.Update();
        }


        #endregion
    }

}
