/*
 * Lists three ways a Wonsor 3D camera can be triggered, each tagged with a translation key for
 * display.
 */
using System.Text;
using DALMELIO.Core.Utilities;

namespace DALMELIO.Wonsor
{
    /// <summary>
    /// Explicit values 0, 1 and 2 fix what integer casts yield.
    /// </summary>
    public enum Wonsor3DTriggerSource
    {
        /// <summary>
        /// 编码器触发
        /// </summary>
        [TranslaterDescription("Camera3D.Wonsor.TriggerSource.Encoder")]
        EncoderTrigger = 0,
        /// <summary>
        /// 外触发
        /// </summary>
        [TranslaterDescription("Camera3D.Wonsor.TriggerSource.External")]
        ExternalTrigger = 1,
        /// <summary>
        /// 软件触发
        /// </summary>
        [TranslaterDescription("Camera3D.Wonsor.TriggerSource.Software")]
        SoftwareTrigger = 2
    }
}
