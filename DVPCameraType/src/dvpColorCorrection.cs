using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace DVPCameraType
{
    /// <summary>
    /// 颜色校正信息
    /// </summary>
    [Description("颜色校正信息")]
    public struct dvpColorCorrection
    {
        /// <summary>
        /// BGR三色校正系数
        /// </summary>
        [Description("BGR三色校正系数")]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public float[] bgr;
        /// <summary>
        /// 保留字节
        /// </summary>
        [Description("保留字节")]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public Int32[] dvpReserved;
    }   
}
