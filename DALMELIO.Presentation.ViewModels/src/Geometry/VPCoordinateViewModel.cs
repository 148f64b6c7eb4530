/*
 * Wraps a VPCoordinate model and adds scale, skew and read-only axis vector components on top of
 * the oriented-point view model it derives from. The setters follow the shared pattern: skip equal
 * values, write the model, raise PropertyChanged, then raise GeometryViewModelChanged in Pose
 * mode. RotationX and RotationY have no setters, so the setters whose changes affect them raise
 * them explicitly. FitToRect lets the model fit itself and then raises every exposed value,
 * including X and Y from the point base class.
 */
using DALMELIO.Core.Geometry;

namespace DALMELIO.Presentation.ViewModels.Geometry
{
    /// <summary>
    /// 坐标系的视图模型
    /// </summary>
    public class VPCoordinateViewModel : VPPointRViewModel
    {
        /// <summary>
        /// <see cref="VPCoordinateViewModel"/> 构造函数
        /// </summary>
        /// <param name="coordinate">坐标系</param>
        public VPCoordinateViewModel(VPCoordinate coordinate) : base(coordinate)
        {
        }

        /// <summary>
        /// 坐标系
        /// </summary>
        public VPCoordinate Coordinate => Geometry as VPCoordinate;

        /// <summary>
        /// XY 缩放的比例系数为 (XScale, YScale)
        /// X轴方向的缩放系数：默认为1，为-1时X轴的方向与图像原始坐标系的方向相反
        /// </summary>
        public double ScaleX
        {
            get => Coordinate.ScaleX;
            set
            {
                if (Coordinate.ScaleX == value)
                    return;

                Coordinate.ScaleX = value;
                RaisePropertyChanged(nameof(ScaleX));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        /// <summary>
        /// XY 缩放的比例系数为 (XScale, YScale)
        /// Y轴方向的缩放系数：默认为1，在图像坐标系中的Y坐标方向向下，为-1时Y轴的方向与图像原始坐标系的方向相反
        /// </summary>
        public double ScaleY
        {
            get => Coordinate.ScaleY;
            set
            {
                if (Coordinate.ScaleY == value)
                    return;

                Coordinate.ScaleY = value;
                RaisePropertyChanged(nameof(ScaleY));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        /// <inheritdoc/>
        override public double Rotation
        {
            // Overrides the base Rotation so that RotationX and RotationY, which cannot be set,
            // are refreshed whenever the angle changes.
            get => Coordinate.Rotation;
            set
            {
                if (Coordinate.Rotation == value)
                    return;

                Coordinate.Rotation = value;
                RaisePropertyChanged(nameof(Rotation));
                RaisePropertyChanged(nameof(RotationX));
                RaisePropertyChanged(nameof(RotationY));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        /// <summary>
        /// X方向上的向量
        /// </summary>
        public double RotationX
        {
            // Read-only. Bindings learn of changes only through notifications raised by the
            // Rotation setter and by FitToRect.
            get => Coordinate.RotationX;
        }

        /// <summary>
        /// Y方向上的向量
        /// 图像坐标系的话要取负数
        /// </summary>
        public double RotationY
        {
            // Raised by both the Rotation and Skew setters, because skew also changes this
            // component.
            get => Coordinate.RotationY;
        }

        /// <summary>
        /// Skew 为正数，Y轴方向上的倾斜角度变大；Skew 为负数，Y轴方向上的倾斜角度变小。
        /// </summary>
        public double Skew
        {
            get => Coordinate.Skew;
            set
            {
                if (Coordinate.Skew == value)
                    return;

                Coordinate.Skew = value;
                RaisePropertyChanged(nameof(Skew));
                // A skew change raises only RotationY, so a view bound to RotationX is not
                // refreshed by it.
                RaisePropertyChanged(nameof(RotationY));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }
        /// <inheritdoc/>
        public override void FitToRect(VPRect rect,VPTransform transformFormPixel)
        {
            // Unlike the property setters, this raises no GeometryViewModelChanged event.
            Coordinate.FitToRect(rect,transformFormPixel);
            RaisePropertyChanged(nameof(X));
            RaisePropertyChanged(nameof(Y));
            RaisePropertyChanged(nameof(Rotation));
            RaisePropertyChanged(nameof(RotationX));
            RaisePropertyChanged(nameof(RotationY));
            RaisePropertyChanged(nameof(ScaleX));
            RaisePropertyChanged(nameof(ScaleY));
            RaisePropertyChanged(nameof(Skew));
        }
    }
}
