using DALMELIO.Models.Base.Specific.GlueWizard;

namespace DALMELIO.Models.Base.Specific.SolutionManager
{
    /// <summary>
    /// A glue wizard template project and the machine it was made for.
    /// </summary>
    public class GlueTemplateInfo : ProjectInfo
    {
        public int CameraCount { get; set; }

        public int LightControl { get; set; }

        public int NeedleCount { get; set; }

        public int MechanismType { get; set; }

        public int MotionMode { get; set; }

        /// <summary>
        /// Whether the template was made for the machine the wizard describes.
        /// </summary>
        public bool Compare(IGlueWizardConfig config)
        {
            var device = config?.DeviceDescriptionConfig;
            return device != null
                && device.CameraCount == CameraCount
                && device.LightControlMode == LightControl
                && device.NeedleCount == NeedleCount
                && device.MechanismType == MechanismType
                && device.MotionMode == MotionMode;
        }
    }
}
