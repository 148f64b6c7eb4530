using System;
using System.Collections.Generic;

namespace BelreTra.Common
{
    /// <summary>
    /// Default image size and channel count for handle setup; changing them affects every later
    /// user of these shared static fields.
    /// </summary>
    public static class BradadexInitHandle
    {
        /// <summary>
        /// 输入图像宽
        /// </summary>
        public static int Width = 200;
        /// <summary>
        /// 输入图像高
        /// </summary>
        public static int Height = 200;
        /// <summary>
        /// 输入图像通道1,3,4
        /// </summary>
        public static int Channel = 1;
        /// <summary>
        /// Static and not synchronised, so concurrent access from several threads needs outside
        /// locking.
        /// </summary>
        public static Dictionary<IntPtr,int> cash = new Dictionary<IntPtr,int>();///句柄容器 存储句柄（IntPtr）和值得类型（种类）
    }
}
