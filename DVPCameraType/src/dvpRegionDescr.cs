using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace DVPCameraType
{
    /// <summary>
    /// ROI的取值范围
    /// </summary>
    public struct dvpRegionDescr
    {
        /// <summary>
        /// 最小宽度
        /// </summary>
        [Description("最小宽度")]
        public int iMinW;
        /// <summary>
        /// 最小高度
        /// </summary>
        [Description("最小高度")]
        public int iMinH;
        /// <summary>
        /// 最大宽度
        /// </summary>
        [Description("最大宽度")]
        public int iMaxW;
        /// <summary>
        /// 最大高度
        /// </summary>
        [Description("最大高度")]
        public int iMaxH;
        /// <summary>
        /// 宽度步长
        /// </summary>
        [Description("宽度步长")]
        public int iStepW;
        /// <summary>
        /// 高度步长
        /// </summary>
        [Description("高度步长")]
        public int iStepH;
        /// <summary>
        /// 保留字节
        /// </summary>
        [Description("保留字节")]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)] 
        public Int32[] reserved;
    }
}
