using System.ComponentModel;

namespace DVPCameraType
{
    /// <summary>
    /// 输入IO功能
    /// </summary>
    public enum dvpInputIoFunction
    {
        /// <summary>
        /// 普通输入
        /// </summary>
        [Description("普通输入")]
        INPUT_FUNCTION_NORMAL = 0x00008001,
        /// <summary>
        /// 触发输入
        /// </summary>
        [Description("触发输入")]
        INPUT_FUNCTION_TRIGGER = 0x00008002
    }
}
