using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace DVPCameraType
{
    /// <summary>
    /// 数据流帧计数
    /// </summary>
    public struct dvpFrameCount
    {
        /// <summary>
        /// 接收帧数，一般为传输到电脑的帧
        /// </summary>
        [Description("接收帧数，一般为传输到电脑的帧")]
        public UInt32 uFrameCount;
        /// <summary>
        /// 丢失帧数，来不及读取的
        /// </summary>
        [Description("丢失帧数，来不及读取的")]
        public UInt32 uFrameDrop;
        /// <summary>
        /// 放弃的，采集后被丢掉的
        /// </summary>
        [Description("放弃的，采集后被丢掉的")]
        public UInt32 uFrameIgnore;
        /// <summary>
        /// 错误帧计数
        /// </summary>
        [Description("错误帧计数")]
        public UInt32 uFrameError;
        /// <summary>
        /// 被采集到的正确帧
        /// </summary>
        [Description("被采集到的正确帧")]
        public UInt32 uFrameOK;
        /// <summary>
        /// 被提交 / 输出的有效帧
        /// </summary>
        [Description("被提交 / 输出的有效帧")]
        public UInt32 uFrameOut;
        /// <summary>
        /// 重传帧
        /// </summary>
        [Description("重传帧")]
        public UInt32 uFrameResend;
        /// <summary>
        /// 图像处理帧总数
        /// </summary>
        [Description("图像处理帧总数")]
        public UInt32 uFrameProc;
        /// <summary>
        /// 采集帧率
        /// </summary>
        [Description("采集帧率")]
        public float fFrameRate;
        /// <summary>
        /// 图像处理帧率
        /// </summary>
        [Description("图像处理帧率")]
        public float fProcRate;
        /// <summary>
        /// 保留字节
        /// </summary>
        [Description("保留字节")]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public Int32[] reserved;
    }
}
