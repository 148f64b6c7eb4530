/*
 * Decorates a rotatable ellipse ROI with three resize thumbs on the top, bottom and left edges,
 * while the rotate thumb sits on the right edge at mid-height. The constructor gives every resize
 * thumb a RotateTransform pivoting on its own centre. ArrangeResizeThumb later changes only that
 * transform's Angle, so the thumbs turn with the ellipse instead of being rebuilt.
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
    /// <summary>
    /// 椭圆Adorner
    /// </summary>
    public class EllipseAdorner : RotatableAdorner
    {
        /// <summary>
        /// 上边框拖拽框
        /// </summary>
        protected readonly Thumb mTopThumb;

        /// <summary>
        /// 下边框拖拽框
        /// </summary>
        protected readonly Thumb mBottomThumb;

        /// <summary>
        /// 左边框拖拽框
        /// </summary>
        protected readonly Thumb mLeftThumb;

        /// <summary>
        /// 椭圆Adorner构造函数
        /// </summary>
        /// <param name="adorned"></param>
        public EllipseAdorner(RotateROIBase adorned) : base(adorned)
        {
            mTopThumb = CreateAndRegistResizeThumb(Cursors.SizeAll, HorizontalAlignment.Center,
                VerticalAlignment.Top);
            mBottomThumb = CreateAndRegistResizeThumb(Cursors.SizeAll, HorizontalAlignment.Center,
                VerticalAlignment.Bottom);
            mLeftThumb = CreateAndRegistResizeThumb(Cursors.SizeAll, HorizontalAlignment.Left,
                VerticalAlignment.Center);

            // The cast in ArrangeResizeThumb relies on this RotateTransform being present;
            // ThumbSize / 2 puts the pivot at the thumb's centre.
            DoSomethingForAllResizeThumbs(t =>
            {
                t.RenderTransform =
                    new RotateTransform(
                        0, ThumbSize / 2, ThumbSize / 2);
            });
        }

        /// <summary>
        /// 修改旋转拖拽汇的位置
        /// </summary>
        protected override void ArrangeRotateThumb()
        {
            var size = new Size(ThumbSize, ThumbSize);
            // Places the rotate thumb on the right edge, the one edge with no resize thumb.
            ArrangeThumb(mRotateThumb, new Rect(new Point(mROIBase.ShapeWidth-ThumbOffset, mROIBase.ShapeHeight / 2 -  ThumbOffset), size),
                true);
        }

        /// <summary>
        /// 修改缩放拖拽框的位置
        /// </summary>
        protected override void ArrangeResizeThumb()
        {
            var size = new Size(ThumbSize, ThumbSize);

            // Subtracting ThumbSize and adding ThumbOffset positions the thumb relative to the
            // edge midpoint. With width 100, ThumbSize 10 and ThumbOffset 5, the top thumb starts
            // at x 45 and spans 45 to 55, centred on 50.
            ArrangeThumb(mTopThumb, new Rect(new Point(mROIBase.ShapeWidth / 2 - ThumbSize+ ThumbOffset, -ThumbOffset), size), true);
            ArrangeThumb(mBottomThumb,
                new Rect(new Point(mROIBase.ShapeWidth / 2 - ThumbSize + ThumbOffset, mROIBase.ShapeHeight - ThumbSize + ThumbOffset), size), true);
            ArrangeThumb(mLeftThumb,
                new Rect(new Point(-ThumbOffset, mROIBase.ShapeHeight / 2 -  ThumbSize + ThumbOffset), size), true);
            // The angle adds RotateROIBase.RotateAngle to the angle read from the domain matrix,
            // so the thumbs follow both the ROI's rotation and any rotation in DomainTransform.
            DoSomethingForAllResizeThumbs(t =>
            {
                (t.RenderTransform as RotateTransform).Angle =RotateROIBase.RotateAngle + GeometryHelper.GetAngleFromMatrix(mROIBase.DomainTransform.Matrix);
            });
        }

        /// <summary>
        /// 修改移动拖拽框的样式
        /// </summary>
        /// <returns></returns>
        protected override FrameworkElementFactory CreateMoveThumbShape()
        {
            // Uses an Ellipse so the move thumb's drag area follows the ellipse outline, with its
            // brush built from MoveShapeString and Brushes.Transparent passed as the second
            // argument.
            return ThumbHelper.CreateShapeElementFactory<Ellipse>(ThumbHelper.CreateBrushFromString(MoveShapeString, Brushes.Transparent), MoveThumbColor);
        }

    }
}
