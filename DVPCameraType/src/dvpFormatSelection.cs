using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace DVPCameraType
{
    /// <summary>
    /// 图像格式
    /// </summary>
    [Description("图像格式")]
    public struct dvpFormatSelection
    {
        /// <summary>
        /// 分辨率模式选择项
        /// </summary>
        [Description("分辨率模式选择项")]
        public dvpSelection selection;
        /// <summary>
        /// 对应的枚举类型
        /// </summary>
        [Description("对应的枚举类型")]
        public dvpStreamFormat format;
        /// <summary>
        /// 保留字节
        /// </summary>
        [Description("保留字节")]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public UInt32[] reserved;
    }
}
