/*
 * Extends the point view model with a direction for VPPointR and serves as the base of the
 * coordinate view model. Point is redeclared with new so that it returns the model as VPPointR;
 * both declarations cast the same Geometry object.
 */
using DALMELIO.Core.Geometry;

namespace DALMELIO.Presentation.ViewModels.Geometry
{
    /// <summary>
    /// 带方向的点
    /// </summary>
    public class VPPointRViewModel : VPPointViewModel
    {
        /// <summary>
        /// <see cref="VPPointRViewModel"/> 构造函数
        /// </summary>
        /// <param name="point">关联的坐标系</param>
        public VPPointRViewModel(VPPointR point) : base(point)
        {
        }

        /// <summary>
        /// 关联的坐标系
        /// </summary>
        public new VPPointR Point => Geometry as VPPointR;

        /// <summary>
        /// 获取和设置坐标系的角度
        /// </summary>
        virtual public double Rotation
        {
            // Virtual so that the coordinate view model can override it and also raise its
            // dependent axis values.
            get => Point.Rotation;
            set
            {
                if (Point.Rotation == value)
                    return;

                Point.Rotation = value;
                RaisePropertyChanged(nameof(Rotation));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        /// <summary>
        /// 获取和设置是否显示方向
        /// </summary>
        public bool ShowDirection
        {
            get => Point.ShowDirection;
            set
            {
                if (Point.ShowDirection == value)
                    return;

                Point.ShowDirection = value;
                RaisePropertyChanged(nameof(ShowDirection));
                // Toggling the direction marker is reported in Pose mode, the same as a move.
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        /// <inheritdoc/>
        public override void FitToRect(VPRect rect,VPTransform transformFormPixel)
        {
            // ShowDirection is not among the properties refreshed after a fit.
            Point.FitToRect(rect,transformFormPixel);
            RaisePropertyChanged(nameof(X));
            RaisePropertyChanged(nameof(Y));
            RaisePropertyChanged(nameof(Rotation));
        }
    }
}
