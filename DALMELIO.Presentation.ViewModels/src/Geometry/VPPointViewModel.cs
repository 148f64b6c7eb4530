/*
 * Wraps a VPPoint model and exposes its X and Y for binding; it is also the base of the
 * oriented-point and coordinate view models. Each setter skips an equal value, writes the model,
 * raises PropertyChanged, and then raises GeometryViewModelChanged in Pose mode. FitToRect only
 * raises PropertyChanged after the model has fitted itself.
 */
using DALMELIO.Core.Geometry;

namespace DALMELIO.Presentation.ViewModels.Geometry
{
    /// <summary>
    /// 坐标点的视图模型
    /// </summary>
    public class VPPointViewModel : VPGeometryViewModel
    {
        /// <summary>
        /// <see cref="VPPointViewModel"/> 构造函数
        /// </summary>
        /// <param name="point">关联的坐标系</param>
        public VPPointViewModel(VPPoint point) : base(point)
        {
        }

        /// <summary>
        /// 关联的坐标系
        /// </summary>
        public VPPoint Point => Geometry as VPPoint;

        /// <summary>
        /// 获取和设置坐标系中的X坐标
        /// </summary>
        public double X
        {
            get => Point.X;
            set
            {
                // Setting X and then Y produces two separate Pose events, one per coordinate.
                if (Point.X == value)
                    return;

                Point.X = value;
                RaisePropertyChanged(nameof(X));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        /// <summary>
        /// 获取和设置坐标系中的Y坐标
        /// </summary>
        public double Y
        {
            get => Point.Y;
            set
            {
                if (Point.Y == value)
                    return;

                Point.Y = value;
                RaisePropertyChanged(nameof(Y));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        /// <inheritdoc/>
        public override void FitToRect(VPRect rect,VPTransform transformFormPixel)
        {
            Point.FitToRect(rect,transformFormPixel);
            RaisePropertyChanged(nameof(X));
            RaisePropertyChanged(nameof(Y));
        }
    }
}
