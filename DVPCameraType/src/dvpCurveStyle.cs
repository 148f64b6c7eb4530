using System.ComponentModel;

namespace DVPCameraType
{
    /// <summary>
    /// 曲线风格
    /// </summary>
    public enum dvpCurveStyle
    {
        /// <summary>
        /// 线性
        /// </summary>
        [Description("直线拟合")]
        CURVE_STYLE_LINE = 0,
        /// <summary>
        /// 波动曲线
        /// </summary>
        [Description("平滑拟合")]
        CURVE_STYLE_WAVE,
    }
}
