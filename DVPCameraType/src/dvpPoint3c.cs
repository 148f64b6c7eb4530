using System.ComponentModel;
using System.Runtime.InteropServices;

namespace DVPCameraType
{
    /// <summary>
    /// BGR颜色曲线锚点集合
    /// </summary>
    public struct dvpPoint3c
    {
        /// <summary>
        /// 曲线数据
        /// </summary>
        [Description("BGR三色256个锚点")]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3 * 256)]
        public dvpPoint2f[] matrix;
    }
}
