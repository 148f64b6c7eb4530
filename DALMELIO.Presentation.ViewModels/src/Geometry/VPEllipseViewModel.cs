/*
 * Wraps a VPEllipse model for binding and exposes its center, both axis lengths and its rotation.
 * Each setter compares with the current model value, stores the new one, raises PropertyChanged,
 * and then raises GeometryViewModelChanged in Pose mode, so every real change produces one event.
 * FitToRect leaves the geometry work to the model and then only refreshes the five bound
 * properties.
 */
using DALMELIO.Core.Geometry;

namespace DALMELIO.Presentation.ViewModels.Geometry
{
    /// <summary>
    /// 椭圆的视图模型
    /// </summary>
    public class VPEllipseViewModel : VPGeometryViewModel
    {
        /// <summary>
        /// 构造 椭圆的视图模型
        /// </summary>
        /// <param name="ellipse">关联的 椭圆</param>
        public VPEllipseViewModel(VPEllipse ellipse) : base(ellipse) { }

        /// <summary>
        /// 关联的 椭圆
        /// </summary>
        public VPEllipse Ellipse => Geometry as VPEllipse;

        /// <summary>
        /// 获取和设置中心 X 坐标
        /// </summary>
        public double CenterX
        {
            get => Ellipse.CenterX;
            set
            {
                // An equal value returns before any notification, so assigning the same center
                // again is silent.
                if (Ellipse.CenterX == value)
                    return;

                Ellipse.CenterX = value;
                RaisePropertyChanged(nameof(CenterX));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        /// <summary>
        /// 获取和设置中心 Y 坐标
        /// </summary>
        public double CenterY
        {
            get => Ellipse.CenterY;
            set
            {
                if (Ellipse.CenterY == value)
                    return;

                Ellipse.CenterY = value;
                RaisePropertyChanged(nameof(CenterY));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        /// <summary>
        /// 获取和设置长轴长度
        /// </summary>
        public double MajorAxis
        {
            get => Ellipse.MajorAxis;
            set
            {
                if (Ellipse.MajorAxis == value)
                    return;

                // Axis lengths are forwarded as given; no ordering between MajorAxis and MinorAxis
                // is enforced here.
                Ellipse.MajorAxis = value;
                RaisePropertyChanged(nameof(MajorAxis));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        /// <summary>
        /// 获取和设置短轴长度
        /// </summary>
        public double MinorAxis
        {
            get => Ellipse.MinorAxis;
            set
            {
                if (Ellipse.MinorAxis == value)
                    return;

                Ellipse.MinorAxis = value;
                RaisePropertyChanged(nameof(MinorAxis));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        /// <summary>
        /// 椭圆的旋转角度
        /// </summary>
        public double Rotation
        {
            get => Ellipse.Rotation;
            set
            {
                // A plain, non-virtual property that raises only its own name, unlike the
                // coordinate view model's Rotation.
                if (Ellipse.Rotation == value)
                    return;

                Ellipse.Rotation = value;
                RaisePropertyChanged(nameof(Rotation));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        /// <inheritdoc/>
        public override void FitToRect(VPRect rect,VPTransform transformFormPixel)
        {
            // The names are string literals rather than nameof, so renaming one of these
            // properties needs the matching literal changed too, or its binding will not refresh
            // after a fit.
            Ellipse.FitToRect(rect,transformFormPixel);
            RaisePropertyChanged("CenterX");
            RaisePropertyChanged("CenterY");
            RaisePropertyChanged("MajorAxis");
            RaisePropertyChanged("MinorAxis");
            RaisePropertyChanged("Rotation");
        }
    }
}
