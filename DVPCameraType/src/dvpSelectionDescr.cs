using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace DVPCameraType
{
    /// <summary>
    /// 选择项列表描述
    /// </summary>
    [Description("选择项列表描述")]
    public struct dvpSelectionDescr
    {
        /// <summary>
        /// 选择项个数
        /// </summary>
        [Description("选择项个数")]
        public UInt32 uCount;
        /// <summary>
        /// 保留字节
        /// </summary>
        [Description("保留字节")]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public UInt32[] reserved;
    }
}
