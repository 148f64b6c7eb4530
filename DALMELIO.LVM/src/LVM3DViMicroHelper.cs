using System.Text;

using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Utilities;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Services.Zalnovio.Device.Camera3D;
using BriveDor;

namespace DALMELIO.LVM
{
    #region Public class
    /// <summary>
    /// The control mode of LVM 3D Camera
    /// </summary>
    public enum LVM3DControlMode
    {
        /// <summary>
        /// Software controlled.
        /// </summary>
        [TranslaterDescription("Camera3D.LVM.ControlMode.Software")]
        SoftwareControl = 0,

        /// <summary>
        /// Hardware controlled.
        /// </summary>
        [TranslaterDescription("Camera3D.LVM.ControlMode.External")]
        ExternalControl = 1,

        /// <summary>
        /// Encoder controlled.
        /// </summary>
        [TranslaterDescription("Camera3D.LVM.ControlMode.Encoder")]
        EncoderControl = 2,
    }

    /// <summary>
    /// The trigger source of LVM 3D Camera
    /// </summary>
    public enum LVM3DTriggerSource
    {
        /// <summary>
        /// Time trigger.
        /// </summary>
        [TranslaterDescription("Camera3D.LVM.TriggerSource.Time")]
        TimeTrigger = 0,

        /// <summary>
        /// External trigger.
        /// </summary>
        [TranslaterDescription("Camera3D.LVM.TriggerSource.Encoder")]
        EncoderTrigger = 1,
    }
    #endregion
}
