/*
 * Registers the feature-based alignment module: Title gives its translated display name, and
 * Create returns a new FeatureBasedAlignment on each call.
 */
using LanlaZa.Framework;

namespace LanlaZa.Preprocess
{
    public class FeatureBasedAlignmentFactory : IModuleFactory
    {
        #region IModuleFactory 成员

        public string Title
        {
            get { return Language.Translate("LanlaZa.Preprocess.Preprocess-FeatureBasedAlignment"); }
        }

        public ModuleBase Create()
        {
            return new FeatureBasedAlignment();
        }

        #endregion
    }

}
