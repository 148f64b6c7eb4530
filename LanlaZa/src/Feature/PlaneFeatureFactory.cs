/*
 * Registers plane features: the factory supplies a translated title and creates a new PlaneFeature
 * on each Create call.
 */
using System.Linq.Expressions;

using LanlaZa.Framework;
using LanlaZa.Algorithm;

namespace LanlaZa.Feature
{
    public class PlaneFeatureFactory : IModuleFactory
    {
        public string Title
        {
            get { return Language.Translate("LanlaZa.Feature.Feature - Plane"); }
        }

        public ModuleBase Create()
        {
            return new PlaneFeature();
        }
    }
}
