using System.ComponentModel;

namespace DVPCameraType
{
    /// <summary>
    /// 打开方式
    /// </summary>
    public enum dvpOpenMode
    {
        /// <summary>
        /// 离线打开
        /// </summary>
        [Description("离线打开")]
        OPEN_OFFLINE = 0,
        /// <summary>
        /// 打开实际设备
        /// </summary>
        [Description("打开实际设备")]
        OPEN_NORMAL = 1,
        /// <summary>
        /// 以调试方式打开，千兆网相机可以避免打不调试
        /// </summary>
        [Description("以调试方式打开，千兆网相机可以避免打不调试")]
        OPEN_DEBUG = 0x08,
        /// <summary>
        /// 图像采集和处理线程使用较高的优先级
        /// </summary>
        [Description("图像采集和处理线程使用较高的优先级")]
        HIGH_PRIORITY = 0x10,   	// 采图线程设定较高的优先级
    };

}
