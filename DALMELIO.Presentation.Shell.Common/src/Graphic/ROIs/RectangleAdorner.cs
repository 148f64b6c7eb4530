/*
 * Adorner that gives a rotatable ROI four ellipse-shaped resize thumbs, one per corner. The
 * constructor builds each thumb through the overridden factory, which templates it, registers its
 * drag handlers and adds it to mResizeThumbs. ArrangeResizeThumb places the thumbs at the ROI's
 * corners from ShapeWidth and ShapeHeight.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Shapes;
using DALMELIO.Presentation.Shell.Common.Graphic.ControlBases.Adorners;
using DALMELIO.Presentation.Shell.Common.Graphic.ControlBases.ROI;
using DALMELIO.Presentation.Shell.Common.Graphic.Helpers;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ROIs
{
    public class RectangleAdorner : RotatableAdorner
    {

        #region Property

        #endregion
        protected readonly Thumb mNwThumb;

        protected readonly Thumb mNeThumb;

        protected readonly Thumb mSwThumb;

        protected readonly Thumb mSeThumb;


        public RectangleAdorner(RotateROIBase adorned)
            : base(adorned)
        {
            mNwThumb = CreateAndRegistResizeThumb(Cursors.SizeAll, HorizontalAlignment.Left, VerticalAlignment.Top);
            mNeThumb = CreateAndRegistResizeThumb(Cursors.SizeAll, HorizontalAlignment.Right, VerticalAlignment.Top);
            mSwThumb = CreateAndRegistResizeThumb(Cursors.SizeAll, HorizontalAlignment.Left, VerticalAlignment.Bottom);
            mSeThumb = CreateAndRegistResizeThumb(Cursors.SizeAll, HorizontalAlignment.Right, VerticalAlignment.Bottom);
        }

        protected override Thumb CreateAndRegistResizeThumb(Cursor cur, HorizontalAlignment hor, VerticalAlignment ver)
        {
            Thumb thumb = this.CreateResizeThumb<Ellipse>(cur, hor, ver);
            // The factory starts from a brush built from ResizeShapeString and ResizeThumbColor
            // with stroke thickness 2; the bindings below have no source, so StrokeThickness and
            // Fill follow the thumb's DataContext.
            FrameworkElementFactory feFactory = ThumbHelper.CreateShapeElementFactory<Ellipse>(ThumbHelper.CreateBrushFromString(ResizeShapeString, ResizeThumbColor), ResizeThumbColor, 2);

            Binding bindStrokeThickness = new Binding("StrokeThickness");
            feFactory.SetBinding(Ellipse.StrokeThicknessProperty, bindStrokeThickness);

            Binding bindFill = new Binding("ResizeThumbColor");
            feFactory.SetBinding(Ellipse.FillProperty, bindFill);

            // Replacing the template makes the thumb render as this bound ellipse.
            thumb.Template = new ControlTemplate(typeof(Thumb)) { VisualTree = feFactory };

            //设置并注册其自带的拖动委托事件
            RegistThumb(thumb);

            mResizeThumbs.Add(thumb);

            return thumb;
        }

        protected override void ArrangeResizeThumb()
        {
            // Positions are in the ROI's own shape coordinates, from (0,0) to (ShapeWidth,
            // ShapeHeight); for a 100×40 shape the bottom-right thumb goes at (100,40).
            ArrangeThumb(mNwThumb, new Point(0, 0), false);
            ArrangeThumb(mNeThumb, new Point(mROIBase.ShapeWidth, 0), false);
            ArrangeThumb(mSwThumb, new Point(0, mROIBase.ShapeHeight), false);
            ArrangeThumb(mSeThumb, new Point(mROIBase.ShapeWidth, mROIBase.ShapeHeight), false);
        }
    }
}
