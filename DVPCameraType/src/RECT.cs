using System;
using System.ComponentModel;
namespace DVPCameraType
{
    /// <summary>
    /// 区域描述
    /// </summary>
    public struct RECT
    {
        /// <summary>
        /// 左
        /// </summary>
        [Description("左")]
        public UInt32 Left;
        /// <summary>
        /// 上
        /// </summary>
        [Description("上")]
        public UInt32 Top;
        /// <summary>
        /// 右
        /// </summary>
        [Description("右")]
        public UInt32 Right;
        /// <summary>
        /// 下
        /// </summary>
        [Description("下")]
        public UInt32 Bottom;
    }
}
