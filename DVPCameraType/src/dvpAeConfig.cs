using System.ComponentModel;
using System.Runtime.InteropServices;

namespace DVPCameraType
{
    /// <summary>
    /// AEG自动曝光配置
    /// </summary>
    public struct dvpAeConfig
    {
        /// <summary>
        /// 最小自动曝光时间（单位为微秒）
        /// </summary>
        [Description("最小自动曝光时间（单位为微秒）")]
        public double fExposureMin;
        /// <summary>
        /// 最大自动曝光时间（单位为微秒）
        /// </summary>
        [Description("最大自动曝光时间（单位为微秒）")]
        public double fExposureMax;
        /// <summary>
        /// 保留值1
        /// </summary>
        [Description("保留值1")]
        public double reserved1;
        /// <summary>
        /// 最小自动增益值
        /// </summary>
        [Description("最小自动增益值")]
        public float fGainMin;
        /// <summary>
        /// 最大自动增益值
        /// </summary>
        [Description("最大自动增益值")]
        public float fGainMax;
        /// <summary>
        /// 保留值2
        /// </summary>
        [Description("保留值2")]
        public float reserved2;
        /// <summary>
        /// 保留字节
        /// </summary>
        [Description("保留字节")]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public int[] dvpReserved;
    }
}
