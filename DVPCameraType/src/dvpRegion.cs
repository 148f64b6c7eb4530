using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace DVPCameraType
{
    /// <summary>
    /// ROI区域
    /// </summary>
    public struct dvpRegion
    {
        /// <summary>
        /// 横向起始位置
        /// </summary>
        [Description("横向起始位置")]
        public int X;
        /// <summary>
        /// 纵向起始位置
        /// </summary>
        [Description("纵向起始位置")]
        public int Y;
        /// <summary>
        /// 宽度（大于0）
        /// </summary>
        [Description("宽度（大于0）")]
        public int W;
        /// <summary>
        /// 高度（大于0）
        /// </summary>
        [Description("高度（大于0）")]
        public int H;
        /// <summary>
        /// 保留字节
        /// </summary>
        [Description("保留字节")]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)] 
        public Int32[] reserved;
    }
}
