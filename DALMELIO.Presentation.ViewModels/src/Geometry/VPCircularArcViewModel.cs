/*
 * Extends the circle view model with arc angles and keeps StartAngle, AngleSpan and EndAngle
 * consistent. EndAngle always reads as StartAngle plus AngleSpan, and setting it turns the
 * requested end into a span. A static flag, read once from the resource settings, picks how spans
 * are normalized. When the flag is false, every span passes through the EndAngle setter and is
 * wrapped into 0 to 360. _endAngle caches the last end in effect so a repeated EndAngle value is
 * ignored.
 */
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Infrastructure.ViewModels;


namespace DALMELIO.Presentation.ViewModels.Geometry
{
    /// <summary>
    /// VPCircularArc 的视图模型
    /// </summary>
    public class VPCircularArcViewModel : VPCircleViewModel
    {
        /// <summary>
        /// 使用 OpenGL，这个配置为 true，不然的话就是 false
        /// </summary>
        static private bool UseOpenGL;

        /// <summary>
        /// 初始化 <see cref="VPCircularArcViewModel"/> 类的新实例
        /// </summary>
        /// <param name="circularArc">关联的圆弧</param>
        public VPCircularArcViewModel(VPCircularArc circularArc) : base(circularArc)
        {

        }

        /// <summary>
        /// 静态构造函数
        /// </summary>
        static VPCircularArcViewModel()
        {
            //这里读取资源了,只读一次
            UseOpenGL = ResourceManager.GetValue<bool>("FactoryDebug", "UseOpenGL", false);
        }

        /// <summary>
        /// 关联的圆弧
        /// </summary>
        public VPCircularArc CircularArc => Geometry as VPCircularArc;

        /// <summary>
        /// 获取和设置起始角度
        /// </summary>
        public double StartAngle
        {
            get => CircularArc.StartAngle;
            set
            {
                if (CircularArc.StartAngle == value)
                    return;

                CircularArc.StartAngle = value;

                // This goes through the EndAngle setter, which computes delta as the unchanged
                // span. With the span already inside 0 to 360, or in OpenGL mode, that only
                // refreshes the _endAngle cache.
                EndAngle = StartAngle + AngleSpan;

                RaisePropertyChanged(nameof(StartAngle));
                RaisePropertyChanged(nameof(EndAngle));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        /// <summary>
        /// 角度跨度
        /// </summary>
        public double AngleSpan
        {
            get => CircularArc.AngleSpan;
            set
            {
                if (CircularArc.AngleSpan == value)
                    return;

                // In OpenGL mode the span is reduced modulo 360, except that exactly 360 is kept
                // so a full circle does not become 0. The C# remainder keeps the sign, so 450
                // becomes 90 and -30 stays -30.
                if (UseOpenGL)
                {
                    if (value != 360)
                    {
                        CircularArc.AngleSpan = value % 360;
                    }
                    else
                    {
                        CircularArc.AngleSpan = value;
                    }
                }
                else
                {
                    CircularArc.AngleSpan = value;
                }

                // With OpenGL off, routing through EndAngle normalizes the span. Setting 400
                // stores 400; EndAngle then sees a delta of 400 and sets AngleSpan to 40, and the
                // nested call stores 40. Setting -30 ends as 330. The nested call re-enters this
                // setter once more and stops when the values match.
                EndAngle = StartAngle + AngleSpan;

                RaisePropertyChanged(nameof(AngleSpan));
                RaisePropertyChanged(nameof(EndAngle));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        /// <summary>
        /// 获取和设置结束角度
        /// </summary>
        public double EndAngle
        {
            get => StartAngle + AngleSpan;
            set
            {
                // _endAngle starts as NaN, which compares unequal to everything, so the first
                // assignment is never skipped.
                if (_endAngle == value)
                    return;

                double delta = value - StartAngle;

                if (!UseOpenGL)
                {
                    // Example with StartAngle 350 and a requested end of 10: delta is -340,
                    // becomes 20, and AngleSpan is set to 20. A delta of exactly 360 is kept,
                    // while 720 becomes 0.
                    while (delta < 0)//如果小于0,那么不足一周,加到一周以上
                        delta += 360;

                    if (delta > 360)//如果大于360,那么超过一周,减到以内
                        AngleSpan = delta % 360;
                    else
                        AngleSpan = delta;	//如果在0～360,则直接设置;
                }
                else
                    AngleSpan = delta;

                // Read back after AngleSpan may have been normalized, so the cache holds the end
                // actually in effect rather than the requested value.
                _endAngle = StartAngle + AngleSpan;

                RaisePropertyChanged(nameof(EndAngle));
            }
        }

        /// <summary>
        /// 结束角度
        /// </summary>
        private double _endAngle = double.NaN;

        /// <inheritdoc/>
        public override void FitToRect(VPRect rect,VPTransform transformFormPixel)
        {
            CircularArc.FitToRect(rect,transformFormPixel);
            // FitToRect bypasses the setters, so the cache is refreshed by hand before all six
            // properties are raised.
            _endAngle = StartAngle + AngleSpan;
            RaisePropertyChanged("CenterX");
            RaisePropertyChanged("CenterY");
            RaisePropertyChanged("Radius");
            RaisePropertyChanged("StartAngle");
            RaisePropertyChanged("AngleSpan");
            RaisePropertyChanged("EndAngle");
        }
    }
}
