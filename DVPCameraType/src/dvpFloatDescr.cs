using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace DVPCameraType
{
    /// <summary>
    /// 单精度浮点型参数选项,该类型用来描述诸如模拟增益之类的参数
    /// </summary>
    public struct dvpFloatDescr
    {
        /// <summary>
        /// 步长
        /// </summary>
        [Description("步长")]
        public float fStep;
        /// <summary>
        /// 最小值
        /// </summary>
        [Description("最小值")]
        public float fMin;
        /// <summary>
        /// 最大值
        /// </summary>
        [Description("最大值")]
        public float fMax;
        /// <summary>
        /// 默认值
        /// </summary>
        [Description("默认值")]
        public float fDefault;
        /// <summary>
        /// 保留字节
        /// </summary>
        [Description("保留字节")]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public Int32[] reserved;
    }
}
