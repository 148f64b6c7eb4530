/*
 * Adds a start angle and an angle span to the ellipse view model for a VPEllipticalArc. Both
 * setters skip equal values, write the model, raise PropertyChanged and then raise
 * GeometryViewModelChanged in Pose mode. Unlike the circular arc view model, there is no end angle
 * and no wrapping of the span, so any value, negative or above 360, reaches the model unchanged.
 */
using DALMELIO.Core.Geometry;

namespace DALMELIO.Presentation.ViewModels.Geometry
{
    /// <summary>
    /// VPEllipticalArc 的视图模型
    /// </summary>
    public class VPEllipticalArcViewModel : VPEllipseViewModel
    {
        /// <summary>
        /// VPEllipticalArcViewModel构造函数
        /// </summary>
        /// <param name="ellipticalArc">关联的椭圆弧形</param>
        public VPEllipticalArcViewModel(VPEllipticalArc ellipticalArc) : base(ellipticalArc)
        {
        }

        /// <summary>
        /// 关联的椭圆弧形
        /// </summary>
        public VPEllipticalArc EllipticalArc => Geometry as VPEllipticalArc;

        /// <summary>
        /// 椭圆开始角度
        /// </summary>
        public double StartAngle
        {
            get => EllipticalArc.StartAngle;
            set
            {
                if (EllipticalArc.StartAngle == value)
                    return;

                EllipticalArc.StartAngle = value;
                RaisePropertyChanged(nameof(StartAngle));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        /// <summary>
        /// 椭圆角度跨度
        /// </summary>
        public double AngleSpan
        {
            get => EllipticalArc.AngleSpan;
            set
            {
                if (EllipticalArc.AngleSpan == value)
                    return;

                EllipticalArc.AngleSpan = value;
                RaisePropertyChanged(nameof(AngleSpan));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        /// <inheritdoc/>
        public override void FitToRect(VPRect rect,VPTransform transformFormPixel)
        {
            // One fit updates both the ellipse part and the angles, so all seven properties are
            // raised, but no GeometryViewModelChanged event is sent.
            EllipticalArc.FitToRect(rect,transformFormPixel);
            RaisePropertyChanged(nameof(CenterX));
            RaisePropertyChanged(nameof(CenterY));
            RaisePropertyChanged(nameof(MajorAxis));
            RaisePropertyChanged(nameof(MinorAxis));
            RaisePropertyChanged(nameof(Rotation));
            RaisePropertyChanged(nameof(StartAngle));
            RaisePropertyChanged(nameof(AngleSpan));
        }
    }
}
