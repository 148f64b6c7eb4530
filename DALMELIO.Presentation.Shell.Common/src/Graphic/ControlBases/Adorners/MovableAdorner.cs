/*
 * Puts one thumb over an ROIBase that drags the whole ROI, and raises TranslateDelta when a drag
 * ends. The constructor builds the thumb through the virtual CreateMoveThumb and registers it with
 * the base adorner. An override of that method runs before the derived constructor's own body.
 * During a drag, each delta is filtered by MinimalDelt, rounded, applied through MoveROI and
 * followed by Update. When the drag ends, SetInLimitRect runs before the event is raised.
 * ArrangeOverride sizes the thumb to the ROI shape and gives it the ROI's MixedTransform, so the
 * thumb sits on the drawn shape. Derived adorners arrange their own thumbs first and then call
 * this arrange.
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
using DALMELIO.Presentation.Shell.Common.Graphic.Helpers;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ControlBases.Adorners
{
    public class MovableAdorner : AdornerBase
    {

        #region Static Fields and Properties

        /// <summary>
        /// The default is Transparent, so the move thumb's outline is not visible unless a colour
        /// is set.
        /// </summary>
        public static readonly DependencyProperty MoveThumbColorProperty =
            DependencyProperty.Register("MoveThumbColor", typeof(Brush), typeof(MovableAdorner), new PropertyMetadata(Brushes.Transparent));

        #endregion

        #region Property

        public Brush MoveThumbColor
        {
            get => (Brush)GetValue(MoveThumbColorProperty);
            set => SetValue(MoveThumbColorProperty, value);
        }

        #endregion

        #region Method

        protected readonly Thumb mMoveThumb;
        /// <summary>
        /// Path data that CreateMoveThumbShape passes to ThumbHelper.CreateBrushFromString to build
        /// the fill.
        /// </summary>
        protected const string MoveShapeString = "M 0,6 h 12 M 6,0 v 12";
        
        

        #endregion

        #region Constructor

        public MovableAdorner(ROIBase adornedElement) : base(adornedElement)
        {
            mMoveThumb = CreateMoveThumb();
            RegistThumb(mMoveThumb);
        }

        #endregion

        #region Thumb

        protected virtual Thumb CreateMoveThumb()
        {
            Thumb moveThumb = ThumbHelper.CreateThumb(
                HorizontalAlignment.Center, VerticalAlignment.Center, Cursors.Hand, ThumbSize, ThumbSize);

            moveThumb.Template = CreateThumbTemplate();
            moveThumb.DragDelta += MoveThumb_DragDelta;
            moveThumb.DragCompleted += Thumb_DragCompleted;
            // The template's MoveThumbColor binding resolves against this DataContext, so changing
            // the property restyles the thumb.
            moveThumb.DataContext = this;

            return moveThumb;
        }

        protected virtual ControlTemplate CreateThumbTemplate()
        {
            FrameworkElementFactory element = CreateMoveThumbShape();

            var strokeBinding = new Binding("MoveThumbColor");
            // This binding replaces the stroke value that was fixed when the shape factory was
            // created, so later colour changes still appear.
            element.SetBinding(Shape.StrokeProperty, strokeBinding);

            return new ControlTemplate(typeof(Thumb))
            {
                VisualTree = element
            };
        }

        protected virtual FrameworkElementFactory CreateMoveThumbShape()
        {
            var shape = ThumbHelper.CreateShapeElementFactory<Rectangle>(
                ThumbHelper.CreateBrushFromString(MoveShapeString, Brushes.Transparent), MoveThumbColor, 2);
            return shape;
        }

        protected virtual void OnMoveDragDelta(Thumb thumb, DragDeltaEventArgs e)
        {
            double deltX = 0;
            double deltY = 0;
            // A change no larger than MinimalDelt counts as zero. Larger changes are rounded to 5
            // decimals, so 3.1234567 becomes 3.12346.
            if (Math.Abs(e.HorizontalChange) > MinimalDelt)
            {
                deltX = Math.Round(e.HorizontalChange, 5);
            }
            if (Math.Abs(e.VerticalChange) > MinimalDelt)
            {
                deltY = Math.Round(e.VerticalChange, 5);
            }

            // If both axes filter to zero, the ROI is not moved and Update is not called.
            if (deltX == 0 && deltY == 0)
            {
                return;
            }

            MoveROI(deltX, deltY);
            Update();
        }

        protected virtual void MoveROI(double deltX, double deltY)
        {
            mROIBase.MoveROI(deltX, deltY, true);
            // The centre point is refreshed after each move so that later steps, such as the
            // rotation centre, use the new position.
            mROIBase.UpdateCenterPoint();
        }

        private void MoveThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var thumb = sender as Thumb;
            OnMoveDragDelta(thumb, e);
        }

        private void Thumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Runs once per drag, after every delta has been applied, so TranslateDelta handlers
            // run after SetInLimitRect.
            mROIBase.SetInLimitRect();

            TranslateDelta?.Invoke(this, e);
        }

        #endregion

        #region Offset

        /// <summary>
        /// Only the move thumb is arranged here, and finalSize is returned unchanged.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            ArrangeMoveThumb();
            return finalSize;
        }

        protected virtual void ArrangeMoveThumb()
        {
            // When the shape has zero or negative size, the thumb keeps its previous size and
            // layout.
            if (mROIBase.ShapeHeight <= 0 || mROIBase.ShapeWidth <= 0)
            {
                return;
            }

            mMoveThumb.Width = mROIBase.ShapeWidth;
            mMoveThumb.Height = mROIBase.ShapeHeight;
            mMoveThumb.Arrange(new Rect(new System.Windows.Point(0, 0), new Size(mROIBase.ShapeWidth, mROIBase.ShapeHeight)));
            // Sharing the ROI's MixedTransform makes the thumb follow the shape's transform.
            mMoveThumb.RenderTransform = mROIBase.MixedTransform;
        }

        #endregion

        #region Event

        public event TranslateDelegate TranslateDelta;

        #endregion
    }
}
