using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace DVPCameraType
{
    /// <summary>
    /// 整型参数选项，该类型用来描述诸如图像比特数之类的参数
    /// </summary>
    public struct dvpIntDescr
    {
        /// <summary>
        /// 步长
        /// </summary>
        [Description("步长")]
        public int iStep;
        /// <summary>
        /// 最小值
        /// </summary>
        [Description("最小值")]
        public int iMin;
        /// <summary>
        /// 最大值
        /// </summary>
        [Description("最大值")]
        public int iMax;
        /// <summary>
        /// 默认值
        /// </summary>
        [Description("默认值")]
        public int iDefault;
        /// <summary>
        /// 保留字节
        /// </summary>
        [Description("保留字节")]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public Int32[] reserved;
    }
}
