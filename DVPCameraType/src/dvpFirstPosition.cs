using System.ComponentModel;

namespace DVPCameraType
{
    /// <summary>
    /// 图像首个像素位置
    /// </summary>
    public enum dvpFirstPosition
    {
        /// <summary>
        /// 左上角
        /// </summary>
        [Description("左上角")]
        UP_LEFT = 0,
        /// <summary>
        /// 右上角
        /// </summary>
        [Description("右上角")]
        UP_RIGHT,
        /// <summary>
        /// 左下角
        /// </summary>
        [Description("左下角")]
        BOTTOM_LEFT,
        /// <summary>
        /// 右下角
        /// </summary>
        [Description("右下角")]
        BOTTOM_RIGHT,
    }
}
