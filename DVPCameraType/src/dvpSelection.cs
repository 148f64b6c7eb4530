using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace DVPCameraType
{
    /// <summary>
    /// 菜单型参数选项列表框的选项值。五项与菜单型参数选项字符串的含义相同。
    /// </summary>
    [Description("选择项")]
    public struct dvpSelection
    {
        /// <summary>
        /// 字符串描述
        /// </summary>
        [Description("字符串描述")]
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public String _string;
        /// <summary>
        /// 索引
        /// </summary>
        [Description("索引")]
        public int iIndex;
        /// <summary>
        /// 保留字节
        /// </summary>
        [Description("保留字节")]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)] 
        public int[] reserved;
    }
};
