using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace DVPCameraType
{
    /// <summary>
    /// 设备功能描述
    /// </summary>
    public struct dvpFunctionInfo
    {
        /// <summary>
        /// 是否支持触发功能
        /// </summary>
        [Description("是否支持触发功能")]
        public char bTrigger;
        /// <summary>
        /// 是否支持硬件ISP功能
        /// </summary>
        [Description("是否支持硬件ISP功能")]
        public char bHardwareIsp;
        /// <summary>
        /// 是否支持UserSet功能
        /// </summary>
        [Description("是否支持UserSet功能")]
        public char bUserSet;
        /// <summary>
        /// 是否支持水平翻转功能
        /// </summary>
        [Description("是否支持水平翻转功能")]
        public char bHflip;
        /// <summary>
        /// 是否支持垂直翻转功能
        /// </summary>
        [Description("是否支持垂直翻转功能")]
        public char bVflip;
        /// <summary>
        /// 是否支持负片功能
        /// </summary>
        [Description("是否支持负片功能")]
        public char bInverse;
        /// <summary>
        /// 是否支持符合gige标准的 dvpLine 相机引脚功能
        /// </summary>
        [Description("是否支持符合gige标准的 dvpLine 相机引脚功能")]
        public char bLine;
        /// <summary>
        /// 是否支持制冷器
        /// </summary>
        [Description("是否支持制冷器")]
        public char bCooler;
        /// <summary>
        /// 是否支持温度计功能
        /// </summary>
        [Description("是否支持温度计功能")]
        public char bTemperature;
        /// <summary>
        /// 保留
        /// </summary>
        [Description("保留")]
        public char bReserved3;
        /// <summary>
        /// 保留字节
        /// </summary>
        [Description("保留字节")]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
        public Int32[] dvpReserved;
    }
}
