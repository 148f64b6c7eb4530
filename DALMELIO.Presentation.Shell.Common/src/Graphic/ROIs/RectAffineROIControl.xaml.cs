/*
 * Edits an affine rectangle view model (center, width, height, rotation, skew) from thumb drags on
 * this control. A press handler records the drag start in _lastPos, and each DragDelta then
 * updates the view model. The translate, rotate and skew handlers also move _lastPos to the
 * current mouse position, so each delta is incremental. Corner drags clamp the size to a few
 * screen pixels, expressed in view-model units. They turn the clamped change into the rectangle's
 * rotated and skewed axes and shift the center by half of it, so the corner opposite the dragged
 * one stays where it was. _lastPos is shared, but translate stores it in pixelGrid coordinates and
 * rotate/skew in borderWithRenderTransform coordinates, so each drag depends on its own press
 * handler running first.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DALMELIO.Presentation.Shell.Common.Graphic.Helpers;
using DALMELIO.Core;
using System.Windows.Controls.Primitives;
using DALMELIO.Core.Geometry;
using DALMELIO.Presentation.ViewModels.Geometry;
using DALMELIO.Presentation.Shell.Common.Graphic.ControlBases.Adorners;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ROIs
{
    /// <summary>
    /// Interaction logic for RectAffineROIControl.xaml
    /// </summary>
    public partial class RectAffineROIControl : VPROIBase
    {
        //鼠标拖拽时产生的起始坐标
        Point _lastPos;

        //平移，这个最小值除了防止缩小成一个点，同时也是边界，鼠标靠近此边界时才会被挡住
        private const double _minSizeInPixel = 3;

        public RectAffineROIControl()
        {
            InitializeComponent();
        }

        #region Window-based Events

        /// <summary>
        /// 左上角控制点拖拽
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TopLeftThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            //得到其上级GeometryViewModel后修改
            if (GeometryVM is VPRectAffineViewModel vm)
            {

                // The 3-pixel minimum is mapped back through the inverse of TransformToPixel and
                // measured as a length, so the limit stays 3 screen pixels at any zoom; if
                // TransformToPixel scales by 2, the minimum becomes 1.5 view-model units.
                VPTransform transform = TransformToPixel.Clone();
                transform.Invert();
                double minLengthInParent = transform.Transform(new VPVector(_minSizeInPixel, 0)).GetLength();

                // Dragging this corner right or down shrinks the rectangle, so both changes are
                // capped from above; with Width 100, minimum 3 and HorizontalChange 200,
                // dragHorChange becomes 97 and Width ends at 3.
                double dragHorChange = Math.Min(e.HorizontalChange, vm.Width - minLengthInParent);
                double dragVerChange = Math.Min(e.VerticalChange, vm.Height - minLengthInParent);

                //鼠标拖动是世界坐标系下的移动，要将其变成自身坐标系的移动
                //利用旋转和偏斜的矩阵来变成自身相对坐标，偏移坐标不用考虑(不想干扰)
                VPTransform transBase = VPTransform.Identity;
                // Unit scale keeps the drag length unchanged, so only the axis directions given by
                // Rotation and Rotation+Skew shape the resulting vector.
                transBase.SetMatrixByComponents(vm.CenterX - vm.Width / 2d, vm.CenterY - vm.Height / 2d, 1, 1, vm.Rotation, vm.Rotation + vm.Skew);
                VPVector dragVector = transBase.Transform(new VPVector(dragHorChange, dragVerChange));

                // The center moves by half the rotated change while the size changes by the full
                // amount; with no rotation and a 10-unit drag to the right, CenterX gains 5 and
                // Width loses 10, so the right edge stays put.
                vm.CenterX += dragVector.X / 2d;
                vm.CenterY += dragVector.Y / 2d;

                vm.Width -= dragHorChange;
                vm.Height -= dragVerChange;
            }
        }

        /// <summary>
        /// 右上角控制点拖拽
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TopRightThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (GeometryVM is VPRectAffineViewModel vm)
            {
                //所有图像坐标系的偏移都是偏移量
                VPTransform transform = TransformToPixel.Clone();
                transform.Invert();
                double minLengthInParent = transform.Transform(new VPVector(_minSizeInPixel, 0)).GetLength();

                //当Thumb拖拽变化为正时，视图变大了，所以Min和Max需要反过来看
                double dragHorChange = Math.Max(e.HorizontalChange, minLengthInParent - vm.Width);
                // Vertical bound matches the top-left corner because this corner also sits on the
                // top edge; with Width 100 and minimum 3, a horizontal drag of -200 is raised to
                // -97, leaving Width 3.
                double dragVerChange = Math.Min(e.VerticalChange, vm.Height - minLengthInParent);

                //鼠标拖动是世界坐标系下的移动，要将其变成自身坐标系的移动
                //利用旋转和偏斜的矩阵来变成自身相对坐标，偏移坐标不用考虑(不想干扰)
                VPTransform transBase = VPTransform.Identity;
                transBase.SetMatrixByComponents(vm.CenterX - vm.Width / 2d, vm.CenterY - vm.Height / 2d, 1, 1, vm.Rotation, vm.Rotation + vm.Skew);
                VPVector dragVector = transBase.Transform(new VPVector(dragHorChange, dragVerChange));

                vm.CenterX += dragVector.X / 2d;
                vm.CenterY += dragVector.Y / 2d;

                vm.Width += dragHorChange;
                vm.Height -= dragVerChange;
            }
        }

        /// <summary>
        /// 左下角控制点拖拽
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BottomLeftThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (GeometryVM is VPRectAffineViewModel vm)
            {
                VPTransform transform = TransformToPixel.Clone();
                transform.Invert();
                double minLengthInParent = transform.Transform(new VPVector(_minSizeInPixel, 0)).GetLength();

                //当Thumb拖拽变化为正时，视图变大了，所以Min和Max需要反过来看
                double dragHorChange = Math.Min(e.HorizontalChange, vm.Width - minLengthInParent);
                // Mirror of the top-right case: the left edge shrinks on positive horizontal
                // change while the bottom edge grows on positive vertical change, so only the
                // vertical change is bounded from below.
                double dragVerChange = Math.Max(e.VerticalChange, minLengthInParent - vm.Height);

                //鼠标拖动是世界坐标系下的移动，要将其变成自身坐标系的移动
                //利用旋转和偏斜的矩阵来变成自身相对坐标，偏移坐标不用考虑(不想干扰)
                VPTransform transBase = VPTransform.Identity;
                transBase.SetMatrixByComponents(vm.CenterX - vm.Width / 2d, vm.CenterY - vm.Height / 2d, 1, 1, vm.Rotation, vm.Rotation + vm.Skew);
                VPVector dragVector = transBase.Transform(new VPVector(dragHorChange, dragVerChange));
                
                vm.CenterX += dragVector.X / 2d;
                vm.CenterY += dragVector.Y / 2d;

                vm.Width -= dragHorChange;
                vm.Height += dragVerChange;
            }
        }

        /// <summary>
        /// 右下角控制点拖拽
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BottomRightThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (GeometryVM is VPRectAffineViewModel vm)
            {
                VPTransform transform = TransformToPixel.Clone();
                transform.Invert();
                double minLengthInParent = transform.Transform(new VPVector(_minSizeInPixel, 0)).GetLength();

                //当Thumb拖拽变化为正时，视图变大了，所以Min和Max需要反过来看
                double dragHorChange = Math.Max(e.HorizontalChange, minLengthInParent - vm.Width);
                // Both edges grow on positive change, so both changes are bounded only from below,
                // keeping each side at least the minimum.
                double dragVerChange = Math.Max(e.VerticalChange, minLengthInParent - vm.Height);

                //鼠标拖动是世界坐标系下的移动，要将其变成自身坐标系的移动
                //利用旋转和偏斜的矩阵来变成自身相对坐标，偏移坐标不用考虑(不想干扰)
                VPTransform transBase = VPTransform.Identity;
                transBase.SetMatrixByComponents(vm.CenterX - vm.Width / 2d, vm.CenterY - vm.Height / 2d, 1, 1, vm.Rotation, vm.Rotation + vm.Skew);
                VPVector dragVector = transBase.Transform(new VPVector(dragHorChange, dragVerChange));

                vm.CenterX += dragVector.X / 2d;
                vm.CenterY += dragVector.Y / 2d;

                vm.Width += dragHorChange;
                vm.Height += dragVerChange;
            }
        }

        /// <summary>
        /// 平移拖拽
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TranslateThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            //鼠标按下的点是局部画布pixelGrid坐标系下的
            Point pos = Mouse.GetPosition(pixelGrid);
            //得到其上级GeometryViewModel后修改
            if (GeometryVM is VPRectAffineViewModel vm && vm.EnableEditROI)
            {
                //上次拖拽源点与鼠标原点连线向量
                VPVector lastPressPosToSourceVector = new VPVector(pos.X - _lastPos.X, pos.Y - _lastPos.Y);
                VPTransform backTransform = TransformToPixel.Clone();
                backTransform.Invert();

                // The mouse delta is in pixelGrid pixels; the inverse of TransformToPixel converts
                // it into view-model units before it is added to the center, and _lastPos is then
                // advanced so the next call adds only the new movement.
                VPVector dragPixelTran = backTransform.Transform(lastPressPosToSourceVector);
                vm.CenterX += dragPixelTran.X;
                vm.CenterY += dragPixelTran.Y;

                _lastPos = pos;
            }
        }

        /// <summary>
        /// 旋转拖拽
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RotateThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            //鼠标按下的点是borderWithRenderTransform坐标系下的
            Point pos = Mouse.GetPosition(borderWithRenderTransform);

            if (GeometryVM is VPRectAffineViewModel vm)
            {
                //点1前一个点，点2是当前点，重新旋转一下，角度有方向，需与上一次拖拽位置为0角度，当角度正负2pi360度时，传入参数将在0到正负2pi之间
                VPVector vectorFrom = new VPVector(_lastPos.X - vm.CenterX, _lastPos.Y- vm.CenterY);
                VPVector vectorTo = new VPVector(pos.X - vm.CenterX, pos.Y - vm.CenterY);
                // The angle is measured around the view model's center from the previous mouse
                // position to the current one, both read in borderWithRenderTransform coordinates.
                double deg = VPVector.AngleBetween(vectorFrom, vectorTo);

                // C# % keeps the sign of the left operand, so Rotation stays strictly between -360
                // and 360; 350 + 20 gives 10, and -350 - 20 gives -10.
                vm.Rotation = (vm.Rotation + deg) % 360;

                _lastPos = pos;
            }
        }
        
        /// <summary>
        /// 偏斜拖拽
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SkewThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            //鼠标按下的点是borderWithRenderTransform坐标系下的
            Point pos = Mouse.GetPosition(borderWithRenderTransform);

            if (GeometryVM is VPRectAffineViewModel vm)
            {
                //点1前一个点，点2是当前点，重新旋转一下，角度有方向，需与上一次拖拽位置为0角度，当角度正负2pi360度时，传入参数将在0到正负2pi之间
                VPVector vectorFrom = new VPVector( _lastPos.X - vm.CenterX, _lastPos.Y - vm.CenterY);
                VPVector vectorTo = new VPVector( pos.X - vm.CenterX, pos.Y - vm.CenterY);
                double deg = VPVector.AngleBetween(vectorFrom, vectorTo);

                // Same update as rotation but applied to Skew, which the corner handlers add to
                // Rotation to get the direction of the skewed axis.
                vm.Skew = (vm.Skew + deg) % 360;

                _lastPos = pos;
            }
        }
        /// <summary>
        /// 旋转/偏斜控制点按下，记录拖拽起点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RotateSkewThumb_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Stores the start in borderWithRenderTransform coordinates, the space the rotate and
            // skew deltas read; as a tunneling Preview event, it runs before the thumb's own
            // button-down handling.
            _lastPos = Mouse.GetPosition(borderWithRenderTransform);
        }

        /// <summary>
        /// 平移控制点按下，记录拖拽起点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TranslateThumb_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Stores the start in pixelGrid coordinates so the first translate delta measures
            // movement from the press point.
            _lastPos = Mouse.GetPosition(pixelGrid);
        }

        #endregion
    }

    
}
