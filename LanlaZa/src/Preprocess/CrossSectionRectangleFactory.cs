/*
 * Registers the rectangle cross-section module with the module framework: Title supplies its
 * translated display name, and Create returns a new CrossSectionRectangle.
 */
using LanlaZa.Framework;

namespace LanlaZa.Preprocess
{
    public class CrossSectionRectangleFactory : IModuleFactory
    {
        #region IModuleFactory Members

        public string Title
        {
            get 
            {
                return Language.Translate("LanlaZa.Preprocess.Preprocess - CrossSectionRectangle");
            }         
        }

        public ModuleBase Create()
        {
            return new CrossSectionRectangle();
        }

        #endregion
    }
}
