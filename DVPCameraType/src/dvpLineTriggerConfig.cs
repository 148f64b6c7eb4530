using System.ComponentModel;
using System.Runtime.InteropServices;

namespace DVPCameraType
{
    /// <summary>
    /// Line/Pulse 输出信号配置选项
    /// </summary>
    public struct dvpLineTriggerConfig
    {
        /// <summary>
        /// 预分频
        /// </summary>
        [Description("预分频")]
        public uint uPreDiv;
        /// <summary>
        /// 倍频
        /// </summary>
        [Description("倍频")]
        public uint uMult;
        /// <summary>
        /// 分频
        /// </summary>
        [Description("分频")]
        public uint uDiv;
        /// <summary>
        /// 保留字节
        /// </summary>
        [Description("保留字节")]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public uint[] reserved;
    }
}
