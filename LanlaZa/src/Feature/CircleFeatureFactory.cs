using LanlaZa.Framework;
using System.Windows.Forms;

using LanlaZa.Algorithm;

namespace LanlaZa.Feature
{
    public class CircleFeatureFactory : IModuleFactory
    {
        public CircleFeatureFactory()
        {
        }

        #region IModuleFactory Members

        public string Title
        {
            get { return Language.Translate("LanlaZa.Feature.Feature - Circle"); }
        }

        public ModuleBase Create()
        {
            // A fresh CircleFeature is returned on every call, never a shared instance.
            return new CircleFeature();
        }

        #endregion
    }
}
