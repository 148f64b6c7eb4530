using System;
using System.Runtime.InteropServices;

namespace DALMELIO.Phoskey
{
    #region enums
    /// <summary>
    /// Phoskey设定目标的种类
    /// </summary>
    public enum GLX8_SettingType : byte
    {
        /// <summary>
        /// 环境
        /// </summary>
        Environment = 0x01,
        /// <summary>
        /// 默认设定
        /// </summary>
        Common = 0x02,
        /// <summary>
        /// 设定程序 0
        /// </summary>
        Program00 = 0x10,
        /// <summary>
        /// Program 01
        /// </summary>
        Program01 = 0x11,
        /// <summary>
        /// Program 02
        /// </summary>
        Program02 = 0x12,
        /// <summary>
        /// Program 03
        /// </summary>
        Program03 = 0x13,
        /// <summary>
        /// Program 04
        /// </summary>
        Program04 = 0x14,
        /// <summary>
        /// Program 05
        /// </summary>
        Program05 = 0x15,
        /// <summary>
        /// Program 06
        /// </summary>
        Program06 = 0x16,
        /// <summary>
        /// Program 07
        /// </summary>
        Program07 = 0x17,
        /// <summary>
        /// Program 08
        /// </summary>
        Program08 = 0x18,
        /// <summary>
        /// Program 09
        /// </summary>
        Program09 = 0x19,
        /// <summary>
        /// Program 10
        /// </summary>
        Program10 = 0x1A,
        /// <summary>
        /// Program 11
        /// </summary>
        Program11 = 0x1B,
        /// <summary>
        /// Program 12
        /// </summary>
        Program12 = 0x1C,
        /// <summary>
        /// Program 13
        /// </summary>
        Program13 = 0x1D,
        /// <summary>
        /// Program 14
        /// </summary>
        Program14 = 0x1E,
        /// <summary>
        /// Program 15
        /// </summary>
        Program15 = 0x1F
    }

    /// <summary>
    /// Phoskey image type
    /// </summary>
    public enum PhoskeyImageTypeEnum
    {
        /// <summary>
        /// The attribute's key is the text shown in the UI for each choice; the numbers are the
        /// values passed to the device.
        /// </summary>
        [Core.Utilities.TranslaterDescription("Camera3D.Height_Intensity")]
        Height_Intensity = 0,
        [Core.Utilities.TranslaterDescription("Camera3D.Height")]
        Height = 1,
    }

    /// <summary>
    /// Phoskey trigger mode
    /// </summary>
    public enum PhoskeyTriggerModeEnum
    {
        /// <summary>
        /// Values 0 and 1 are sent as the device trigger mode, so their order must not change.
        /// </summary>
        [Core.Utilities.TranslaterDescription("Camera3D.Phoskey.TriggerMode.Continues")]
        Continue = 0,
        [Core.Utilities.TranslaterDescription("Camera3D.Phoskey.TriggerMode.Encoder")]
        Encoder = 1
    }
    #endregion
    /// <summary>
    /// ETHERNET设置信息(News type for V3)
    /// </summary>
    public struct GLX8_2_ETHERNET_CONFIG
    {
        /// <summary>
        /// IP地址
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] abyIpAddress;
    }

    /// <summary>
    /// Layout is passed to native code as is: field order and the fixed 4096-element z_tmpl array
    /// set the struct size, so neither may change. Binning ranges from 1 to 16.
    /// </summary>
    public struct GLX8_2_EXTEND
    {
        /// <summary>
        /// 扩充轮廓使能
        /// </summary>
        public bool ext_en;

        /// <summary>
        /// Binning_num  :[1~16]
        /// </summary>
        public int x_binning;

        /// <summary>
        /// X轴拓展数据点起始点
        /// </summary>
        public int x_roi_start;

        /// <summary>
        /// X轴拓展数据点终点
        /// </summary>
        public int x_roi_end;

        /// <summary>
        /// Y轴拓展数据点起始点
        /// </summary>
        public int y_roi_start;

        /// <summary>
        /// Y轴拓展数据点终点
        /// </summary>
        public int y_roi_end;

        /// <summary>
        /// Z轴拓展数据点坐标偏移数组
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4096)]
        public int[] z_tmpl;

        /// <summary>
        /// Z轴偏移数组长度
        /// </summary>
        public int z_tmpl_len;
    }

    /// <summary>
    /// 设备型号及尺寸信息
    /// </summary>
    public struct GLX8_2_ModelInfo
    {
        /// <summary>
        /// Fixed-length strings and field order must match the native model info block filled by
        /// GLX8_2_GetModelInfos; changing a size shifts every later field.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string Model;
        public int PointSetCount;
        public int ProfileDataWidth;
        public double xPixth;
        public double yPixth;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string HeaderSerial;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string CtrlSerial;
        public int CurrentEncoder;
        public int CurrentBatchTimes;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string dllVersion;
        public double zRangmin;
        public double zRangmax;
        public double xRangmin;
        public double xRangmax;
    }

    /// <summary>
    /// Filled in place by GLX8_2_ReceiveDataAuto; field order and types must match the native
    /// struct exactly.
    /// </summary>
    public struct GLX8_2_STR_CALLBACK_INFO
    {
        /// <summary>
        /// Points per profile across X; multiplied by the batch line count, this sizes the buffers
        /// passed for profiles and intensities.
        /// </summary>
        public int xPoints;
        public int BatchPoints;
        public int BatchTimes;
        public double xPixth;
        public int startEncoder;
        public int HeadNumber;
        public int returnStatus;
        /// <summary>
        /// Output direction the callback reports (0 across, 1 along); read by the device's batch
        /// callback. Placed last, after the fields whose order is known.
        /// </summary>
        public int OutputDirection;
    }

    /// <summary>
    /// TARGET设置
    /// </summary>
    public struct GLX8_TARGET_SETTING
    {
        /// <summary>
        /// 设定目标的种类
        /// 0x01:环境
        /// 0x02:共通(只有运行程序中设置),0x10～0x1F:对应0x10～0x1F的程序。
        /// 环境，共通，程序，省略为程序。在<see cref="phoskey_ss.GLX8_GetSetting"/>只能固定环境。
        /// </summary>
        public byte byType;
        /// <summary>
        /// 设定目标的类型
        /// 0x01:serial number
        /// 0x02:feature1:main mode feature2:sub mode
        /// 0x03:feature1:main mode feature2:sub mode
        /// 0x04:特别的模式设定
        /// 0x05:更新程序
        /// </summary>
        public byte byCategory;
        /// <summary>
        /// 设定目标项
        /// </summary>
        public byte byItem;
        /// <summary>
        /// 废弃(USE AS AN ENUM)
        /// </summary>
        public byte reserve;
        /// <summary>
        /// 可变(USE AS AN ENUM)
        /// </summary>
        public byte byTarget1;
        /// <summary>
        /// 设定目标的详细(USE AS AN ENUM)
        /// </summary>
        public byte byTarget2;
        /// <summary>
        /// 设定目标的详细(USE AS AN ENUM)
        /// </summary>
        public byte byTarget3;
        /// <summary>
        /// 设定目标的详细(USE AS AN ENUM)
        /// </summary>
        public byte byTarget4;
    }
}
