using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace DVPCameraType
{
    /// <summary>
    /// 颜色矩阵
    /// </summary>
    [Description("颜色矩阵")]
    public struct dvpColorMatrix
    {
        /// <summary>
        /// 矩阵
        /// </summary>
        [Description("矩阵")]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public float[] matrix;
        /// <summary>
        /// 保留字节
        /// </summary>
        [Description("Reserved bytes")]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public Int32[] reserved;
    }
}
