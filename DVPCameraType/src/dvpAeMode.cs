using System.ComponentModel;

namespace DVPCameraType
{
    /// <summary>
    /// Selects which of exposure and gain the automatic exposure loop may adjust; the two combined
    /// modes differ only in which one is raised first.
    /// </summary>
    public enum dvpAeMode
    {
        /// <summary>
        /// 自动曝光，自动增益同时开启，曝光优先
        /// </summary>
        [Description("自动曝光，自动增益同时开启，曝光优先")]
        AE_MODE_AE_AG = 0,
        /// <summary>
        /// 自动曝光，自动增益同时开启，增益优先
        /// </summary>
        [Description("自动曝光，自动增益同时开启，增益优先")]
        AE_MODE_AG_AE = 1,
        /// <summary>
        /// 自动曝光
        /// </summary>
        [Description("自动曝光")]
        AE_MODE_AE_ONLY = 2,
        /// <summary>
        /// 自动增益
        /// </summary>
        [Description("自动增益")]
        AE_MODE_AG_ONLY = 3,
    }
}
