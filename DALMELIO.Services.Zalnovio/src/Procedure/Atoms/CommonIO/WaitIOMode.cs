/*
 * Conditions an IO wait can test: a steady high or low level, or a rising or falling edge. Values
 * are fixed at 0–3, and each member carries a translation key.
 */
using DALMELIO.Core.Utilities;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonIO
{
    public enum WaitIOMode
    {
        /// <summary>
        /// 高电平
        /// </summary>
        [TranslaterDescription("WaitIOMode.High")]
        High = 0,

        /// <summary>
        /// 低电平
        /// </summary>
        [TranslaterDescription("WaitIOMode.Low")]
        Low = 1,

        /// <summary>
        /// 上升沿
        /// </summary>
        [TranslaterDescription("WaitIOMode.Rising")]
        Rising = 2,

        /// <summary>
        /// 下降沿
        /// </summary>
        [TranslaterDescription("WaitIOMode.Falling")]
        Falling = 3
    }
}
