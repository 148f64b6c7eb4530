/*
 * Registers the cross-section module with the module framework: Title gives its translated display
 * name, and Create returns a new CrossSection, which computes once on construction.
 */
using LanlaZa.Framework;

namespace LanlaZa.Preprocess
{
    public class CrossSectionFactory : IModuleFactory
    {
        #region IModuleFactory Members

        public string Title
        {
            get 
            {
                return Language.Translate("LanlaZa.Preprocess.Preprocess - CrossSection");
            }         
        }

        public ModuleBase Create()
        {
            return new CrossSection();
        }

        #endregion
    }
}
