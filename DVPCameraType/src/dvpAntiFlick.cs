using System.ComponentModel;

namespace DVPCameraType
{
    /// <summary>
    /// 消除频闪方式
    /// </summary>
    public enum dvpAntiFlick
    {
        /// <summary>
        /// 禁止消除频闪
        /// </summary>
        [Description("禁止消除频闪")]
        ANTIFLICK_DISABLE = 0,
        /// <summary>
        /// 消除50hz频闪
        /// </summary>
        [Description("消除50hz频闪")]
        ANTIFLICK_50HZ = 1,
        /// <summary>
        /// 消除60hz频闪
        /// </summary>
        [Description("消除60hz频闪")]
        ANTIFLICK_60HZ = 2,
    }
}
