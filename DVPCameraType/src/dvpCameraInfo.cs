using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
namespace DVPCameraType
{
    /// <summary>
    /// DVP相机信息
    /// </summary>

    public struct dvpCameraInfo
    {
        /// <summary>
        /// 设计厂商
        /// </summary>
        [Description("设计厂商")]
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public String Vendor;
        /// <summary>
        /// 生产厂商
        /// </summary>
        [Description("生产厂商")]
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public String Manufacturer;
        /// <summary>
        /// 型号
        /// </summary>
        [Description("型号")]
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public String Model;
        /// <summary>
        /// 系列
        /// </summary>
        [Description("系列")]
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public String Family;
        /// <summary>
        /// 连接名
        /// </summary>
        [Description("连接名")]
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public String LinkName;
        /// <summary>
        /// 传感器描述
        /// </summary>
        [Description("传感器描述")]
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public String SensorInfo;
        /// <summary>
        /// 硬件版本
        /// </summary>
        [Description("硬件版本")]
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public String HardwareVersion;
        /// <summary>
        /// 固件版本
        /// </summary>
        [Description("固件版本")]
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public String FirmwareVersion;
        /// <summary>
        /// 内核驱动版本
        /// </summary>
        [Description("内核驱动版本")]
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public String KernelVersion;
        /// <summary>
        /// 设备驱动版本
        /// </summary>
        [Description("设备驱动版本")]
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public String DscamVersion;
        /// <summary>
        /// 友好设备名称
        /// </summary>
        [Description("友好设备名称")]
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public String FriendlyName;
        /// <summary>
        /// 接口描述
        /// </summary>
        [Description("接口描述")]
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public String PortInfo;
        /// <summary>
        /// 序列号
        /// </summary>
        [Description("序列号")]
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public String SerialNumber;
        /// <summary>
        /// 相机描述
        /// </summary>
        [Description("相机描述")]
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public String CameraInfo;
        /// <summary>
        /// 用户命名
        /// </summary>
        [Description("用户命名")]
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public String UserID;
        /// <summary>
        /// 原始序列号
        /// </summary>
        [Description("原始序列号")]
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public String OriginalSerialNumber;

        /// <summary>
        /// 保留字节
        /// </summary>
        [Description("保留字节")]
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public String reserved;
    }
}
