/*
 * Lists three trigger sources, each tagged with a translation key for its display text.
 */
using System.Text;
using DALMELIO.Core.Utilities;

namespace DALMELIO.Wonsor3DLaser
{
    /// <summary>
    /// Implicit values are 0, 1 and 2 in order, so reordering renumbers them.
    /// </summary>
    public enum Wonsor3DTriggerSource
    {
        [TranslaterDescription("Camera3D.Wonsor.TriggerSource.Encoder")]
        EncoderTrigger,

        [TranslaterDescription("Camera3D.Wonsor.TriggerSource.External")]
        ExternalTrigger,

        [TranslaterDescription("Camera3D.Wonsor.TriggerSource.Software")]
        SoftwareTrigger
    }
}
