using System.ComponentModel;

namespace DVPCameraType
{
    /// <summary>
    /// 报告分类
    /// </summary>
    public enum dvpReportPart
    {
        /// <summary>
        /// 默认或未做功能分类
        /// </summary>
        [Description("默认或未做功能分类")]
        PART_DEFAULT = 0x00,
        /// <summary>
        /// 通讯相关
        /// </summary>
        [Description("通讯相关")]
        PART_LINK = 0x10,
        /// <summary>
        /// 控制相关
        /// </summary>
        [Description("控制相关")]
        PART_CONTROL = 0x20,
        /// <summary>
        /// 数据流或采集相关
        /// </summary>
        [Description("数据流或采集相关")]
        PART_STREAM = 0x30,
        /// <summary>
        /// 触发功能相关
        /// </summary>
        [Description("触发功能相关")]
        PART_TRIG = 0x40,
        /// <summary>
        /// GPIO功能相关
        /// </summary>
        [Description("GPIO功能相关")]
        PART_GPIO = 0x50,
        /// <summary>
        /// 图像效果相关
        /// </summary>
        [Description("图像效果相关")]
        PART_IMAGE = 0x60,
    }
}
