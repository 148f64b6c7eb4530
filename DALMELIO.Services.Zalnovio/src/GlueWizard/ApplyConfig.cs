/*
 * Implements IApplyConfig; DoApplyConfig ignores the supplied configuration and always returns
 * false.
 */
using DALMELIO.Models.Base.Specific.GlueWizard;

namespace DALMELIO.Services.Zalnovio.GlueWizard
{
    public class ApplyConfig : IApplyConfig
    {
        public bool DoApplyConfig(IGlueWizardConfig config)
        {
            return false;
        }
    }
}
