using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace DVPCameraType
{
    /// <summary>
    /// BGR曲线数组
    /// </summary>
    [Description("BGR曲线数组")]
    public struct dvpCurveArray
    {
        /// <summary>
        /// BGR曲线数组空间
        /// </summary>
        [Description("BGR曲线数组空间")]
        public dvpPoint3c point;
        /// <summary>
        /// BGR有效通道数，最多3个
        /// </summary>
        [Description("BGR有效通道数，最多3个")]
        public UInt32 rows;
        /// <summary>
        /// BGR三通道的有效点数，每通道最多256个
        /// </summary>
        [Description("BGR三通道的有效点数，每通道最多256个")]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public UInt32[] cols;
    }
}
