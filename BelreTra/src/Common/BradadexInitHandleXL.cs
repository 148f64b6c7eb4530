using System;
using System.Collections.Generic;

namespace BelreTra.Common
{
    /// <summary>
    /// Large-image counterpart of BradadexInitHandle with its own separate defaults and handle
    /// dictionary.
    /// </summary>
    public static class BradadexInitHandleXL
    {
        /// <summary>
        /// 输入图像宽
        /// </summary>
        public static int Width = 3840;
        /// <summary>
        /// 输入图像高
        /// </summary>
        public static int Height = 2160;
        /// <summary>
        /// 输入图像通道1,3,4
        /// </summary>
        public static int Channel = 1;
        /// <summary>
        /// Separate from BradadexInitHandle.cash, so a handle stored in one is not visible in the other.
        /// </summary>
        public static Dictionary<IntPtr, int> cash = new Dictionary<IntPtr, int>();///句柄容器 存储句柄（IntPtr）和值得类型（种类）

    }
}
