/*
 * Wraps a VPLine model, given by one point on the line and a direction, for binding. Setters skip
 * equal values, write the model, raise PropertyChanged, and then raise GeometryViewModelChanged in
 * Pose mode. FitToRect lets the model fit itself and then refreshes the three values without
 * raising GeometryViewModelChanged.
 */
using DALMELIO.Core.Geometry;

namespace DALMELIO.Presentation.ViewModels.Geometry
{
    /// <summary>
    /// 直线的视图模型
    /// </summary>
    public class VPLineViewModel : VPGeometryViewModel
    {
        /// <summary>
        /// <see cref="VPLineViewModel"/> 构造函数
        /// </summary>
        /// <param name="line">相关联的直线</param>
        public VPLineViewModel(VPLine line) : base(line)
        {

        }

        /// <summary>
        /// 关联的直线
        /// </summary>
        public VPLine Line => Geometry as VPLine;

        /// <summary>
        /// 获取和设置线段中间的一点的X坐标
        /// </summary>
        public double X
        {
            get => Line.X;
            set
            {
                if (Line.X == value)
                    return;

                Line.X = value;
                RaisePropertyChanged(nameof(X));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        /// <summary>
        /// 获取和设置线段中间的一点的Y坐标
        /// </summary>
        public double Y
        {
            get => Line.Y;
            set
            {
                if (Line.Y == value)
                    return;

                Line.Y = value;
                RaisePropertyChanged(nameof(Y));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        /// <summary>
        /// 获取和设置线的方向
        /// </summary>
        public double Rotation
        {
            get => Line.Rotation;
            set
            {
                // The angle is passed to the model as given; no wrapping into a range is done
                // here, unlike the circular arc angles.
                if (Line.Rotation == value)
                    return;

                Line.Rotation = value;
                RaisePropertyChanged(nameof(Rotation));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        /// <inheritdoc/>
        public override void FitToRect(VPRect rect,VPTransform transformFormPixel)
        {
            Line.FitToRect(rect,transformFormPixel);
            RaisePropertyChanged(nameof(X));
            RaisePropertyChanged(nameof(Y));
            RaisePropertyChanged(nameof(Rotation));
        }
    }
}
