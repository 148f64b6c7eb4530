/*
 * Wraps a VPCircle model for data binding. Each property reads straight from the circle. Each
 * setter returns on a value equal to the current one; otherwise it writes the model, raises
 * PropertyChanged, and then raises the base class GeometryViewModelChanged event in Pose mode.
 * FitToRect lets the model resize itself to a rectangle. It then raises PropertyChanged for the
 * center and radius, but not GeometryViewModelChanged, so listeners of that event are not told
 * about a fit.
 */
using DALMELIO.Core.Geometry;

namespace DALMELIO.Presentation.ViewModels.Geometry
{
    /// <summary>
    /// VPCircle 的视图模型
    /// </summary>
    public class VPCircleViewModel : VPGeometryViewModel
    {
        /// <summary>
        /// VPCircleViewModel构造函数
        /// </summary>
        /// <param name="circle">关联的圆</param>
        public VPCircleViewModel(VPCircle circle) :base(circle)
        {

        }
        /// <summary>
        /// 关联的圆
        /// </summary>
        public VPCircle Circle => Geometry as VPCircle;

        /// <summary>
        /// 获取和设置中心X坐标
        /// </summary>
        public double CenterX
        {
            get => Circle.CenterX;
            set
            {
                // Exact double comparison, so writing back the current value raises neither
                // PropertyChanged nor GeometryViewModelChanged.
                if (Circle.CenterX == value)
                    return;

                Circle.CenterX = value;
                RaisePropertyChanged(nameof(CenterX));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        /// <summary>
        /// 获取和设置中心Y坐标
        /// </summary>
        public double CenterY
        {
            get => Circle.CenterY;
            set
            {
                if (Circle.CenterY == value)
                    return;

                Circle.CenterY = value;
                RaisePropertyChanged(nameof(CenterY));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        /// <summary>
        /// 半径
        /// </summary>
        public double Radius
        {
            get => Circle.Radius;
            set
            {
                if (Circle.Radius == value)
                    return;

                Circle.Radius = value;
                RaisePropertyChanged(nameof(Radius));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        /// <summary>
        /// The model does the fitting itself; the three properties are raised afterwards so
        /// bindings re-read the new center and radius.
        /// </summary>
        public override void FitToRect(VPRect rect,VPTransform transformFormPixel)
        {
            Circle.FitToRect(rect,transformFormPixel);
            RaisePropertyChanged(nameof(CenterX));
            RaisePropertyChanged(nameof(CenterY));
            RaisePropertyChanged(nameof(Radius));
        }
    }
}
