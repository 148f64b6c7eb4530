using System.Text;
using DALMELIO.Core.Utilities;

namespace DALMELIO.LMI.Models.Device
{
    /// <summary>
    /// Enumeration for LMI 3D profilometer trigger source.
    /// </summary>
    public enum LMITriggerSource
    {
        /// <summary>Time based trigger.</summary>
        [TranslaterDescription("Camera3D.LMI.TriggerSource.Time")]
        Time,

        /// <summary>Encoder position based trigger.</summary>
        [TranslaterDescription("Camera3D.LMI.TriggerSource.Encoder")]
        Encoder,

        /// <summary>Digital input based trigger.</summary>
        [TranslaterDescription("Camera3D.LMI.TriggerSource.DigitalInput")]
        DigitalInput,

        /// <summary>Software based trigger.</summary>
        [TranslaterDescription("Camera3D.LMI.TriggerSource.Software")]
        Software
    }
}
