using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace DVPCameraType
{
    /// <summary>
    /// 快捷的ROI定义
    /// </summary>
    public struct dvpQuickRoi
    {
        /// <summary>
        /// 选择项
        /// </summary>
        [Description("选择项")]
        public dvpSelection selection;
        /// <summary>
        /// 感兴趣的区域
        /// </summary>
        [Description("感兴趣的区域")]
        public dvpRegion roi;
        /// <summary>
        /// 分辨率模式
        /// </summary>
        [Description("分辨率模式")]
        public dvpResolutionMode mode;
        /// <summary>
        /// 保留字节
        /// </summary>
        [Description("保留字节")]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public Int32[] reserved;
    }
}
