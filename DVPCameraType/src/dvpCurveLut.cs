using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace DVPCameraType
{
    /// <summary>
    /// 曲线查找表
    /// </summary>
    public struct dvpCurveLut
    {
        /// <summary>
        /// 使能状态
        /// </summary>
        [Description("使能状态")]
        public bool enable;
        /// <summary>
        /// 曲线风格
        /// </summary>
        [Description("曲线风格")]
        public dvpCurveStyle style;
        /// <summary>
        /// 锚点数组，由少数几个锚点可以确定一个完整的LUT
        /// </summary>
        [Description("锚点数组，由少数几个锚点可以确定一个完整的LUT")]
        public dvpCurveArray array;
        /// <summary>
        /// 保留字节
        /// </summary>
        [Description("保留字节")]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public UInt32[] reserved;
    }
}
