using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
namespace DVPCameraType
{
    /// <summary>
    /// 设备引脚信息
    /// </summary>
    public struct dvpLineInfo
    {
        /// <summary>
        /// 可用的IO
        /// </summary>
        [Description("可用的IO")]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public char[] valid;
        /// <summary>
        /// 双向的IO
        /// </summary>
        [Description("双向的IO")]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public char[] bidir;
        /// <summary>
        /// 是否支持反向器
        /// </summary>
        [Description("是否支持反向器")]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public char[] inverter;
        /// <summary>
        /// 是否支持软件设置输出电平
        /// </summary>
        [Description("是否支持软件设置输出电平")]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public char[] user;
        /// <summary>
        /// 是否支持strobe信号
        /// </summary>
        [Description("是否支持strobe信号")]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public char[] strobe;
        /// <summary>
        /// 是否支持pwm信号
        /// </summary>
        [Description("是否支持pwm信号")]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public char[] pwm;
        /// <summary>
        /// 是否支持timer信号
        /// </summary>
        [Description("是否支持timer信号")]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public char[] timer;
        /// <summary>
        /// 是否支持uart信号
        /// </summary>
        [Description("是否支持uart信号")]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public char[] uart;
        /// <summary>
        /// 是否支持pulse信号
        /// </summary>
        [Description("是否支持pulse信号")]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public char[] pulse;
        /// <summary>
        /// 保留字节
        /// </summary>
        [Description("保留字节")]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public UInt32[] reserved;
    }
}
