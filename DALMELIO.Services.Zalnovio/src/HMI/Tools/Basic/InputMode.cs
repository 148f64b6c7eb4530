/*
 * Source of a string variable's value: manual entry (0) or a scanner (1), each with its own
 * translation key.
 */
using DALMELIO.Core.Utilities;

namespace DALMELIO.Services.Zalnovio.HMI.Tools.Basic
{
    public enum InputMode
    {
        /// <summary>
        /// 人工输入
        /// </summary>
        [TranslaterDescription("HMI.VariableString.Manual")]
        Manual,

        /// <summary>
        /// 扫码枪
        /// </summary>
        [TranslaterDescription("HMI.VariableString.Scanner")]
        Scanner
    }
}
