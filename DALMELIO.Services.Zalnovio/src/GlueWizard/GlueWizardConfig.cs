/*
 * Groups a needle configuration and a device-description configuration into the single object that
 * DoApplyConfig receives.
 */
using DALMELIO.Models.Base.Specific.GlueWizard;

namespace DALMELIO.Services.Zalnovio.GlueWizard
{
    public class GlueWizardConfig : IGlueWizardConfig
    {
        /// <summary>
        /// Both parts start as new default instances, so they are non-null until a caller replaces
        /// them.
        /// </summary>
        public GlueWizardConfig()
        {
            NeedleConfig = new NeedleConfig();
            DeviceDescriptionConfig = new DeviceDescriptionConfig();
        }
        public INeedleConfig NeedleConfig { get; set; }
        public IDeviceDescriptionConfig DeviceDescriptionConfig { get; set; }
    }
}
