using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace DVPCameraType
{
    /// <summary>
    /// 图像帧
    /// </summary>
    public struct dvpFrame
    {
        /// <summary>
        /// 格式
        /// </summary>
        [Description("格式")]
        public dvpImageFormat format;
        /// <summary>
        /// 位宽
        /// </summary>
        [Description("位宽")]
        public dvpBits bits;
        /// <summary>
        /// 字节数
        /// </summary>
        [Description("字节数")]
        public UInt32 uBytes;
        /// <summary>
        /// 宽度
        /// </summary>
        [Description("宽度")]
        public int iWidth;
        /// <summary>
        /// 高度
        /// </summary>
        [Description("高度")]
        public int iHeight;
        /// <summary>
        /// 帧编号
        /// </summary>
        [Description("帧编号")]
        public UInt64 uFrameID;
        /// <summary>
        /// 时间戳
        /// </summary>
        [Description("时间戳")]
        public UInt64 uTimestamp;
        /// <summary>
        /// 曝光时间（微秒）
        /// </summary>
        [Description("曝光时间（微秒）")]
        public double fExposure;
        /// <summary>
        /// 模拟增益
        /// </summary>
        [Description("模拟增益")]
        public float fAGain;
        /// <summary>
        /// 第一个像素点的位置
        /// </summary>
        [Description("第一个像素点的位置")]
        public dvpFirstPosition position;
        /// <summary>
        /// 是否水平翻转
        /// </summary>
        [Description("是否水平翻转")]
        [MarshalAs(UnmanagedType.I1)]
        public bool bFlipHorizontalState;
        /// <summary>
        /// 是否垂直翻转
        /// </summary>
        [Description("是否垂直翻转")]
        [MarshalAs(UnmanagedType.I1)]
        public bool bFlipVerticalState;
        /// <summary>
        /// 是否旋转90度
        /// </summary>
        [Description("是否旋转90度")]
        [MarshalAs(UnmanagedType.I1)]
        public bool bRotateState;
        /// <summary>
        /// 是否逆时针旋转
        /// </summary>
        [Description("是否逆时针旋转")]
        [MarshalAs(UnmanagedType.I1)]
        public bool bRotateOpposite;
        /// <summary>
        /// 内部标志位
        /// </summary>
        [Description("内部标志位")]
        public UInt32 internalFlags;
        /// <summary>
        /// 内部信息
        /// </summary>
        [Description("内部信息")]
        public UInt32 internalValue;
        /// <summary>
        /// 触发编号
        /// </summary>
        [Description("是否逆时针旋转")]
        public UInt64 uTriggerId;
        /// <summary>
        /// 用户定制的数据
        /// </summary>
        [Description("用户定制的数据")]
        public UInt64 userValue;
        /// <summary>
        /// 附带信息数据指针
        /// </summary>
        [Description("附带信息数据指针")]
        public UInt64 pExtra;

        /// <summary>
        /// 保留字节
        /// </summary>
        [Description("保留字节")]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 22)]
        public UInt32[] reserved;
    }
}
