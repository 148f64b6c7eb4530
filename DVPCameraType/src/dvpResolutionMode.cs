using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace DVPCameraType
{
    /// <summary>
    /// 图像格式
    /// </summary>
    public struct dvpResolutionMode
    {
        /// <summary>
        /// 分辨率模式选择项
        /// </summary>
        [Description("分辨率模式选择项")]
        public dvpSelection selection;
        /// <summary>
        /// 区域
        /// </summary>
        [Description("区域")]
        public dvpRegionDescr region;
        /// <summary>
        /// 保留字节
        /// </summary>
        [Description("保留字节")]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)] 
        public Int32[] reserved;
    }
}
