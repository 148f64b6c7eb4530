/*
 * Registers CrossSectionInterceptMeasure as a module: it supplies a translated title and creates
 * default-constructed instances on request.
 */
using LanlaZa.Framework;
using BraveTro;
using LanlaZa.Algorithm;
using System.Linq.Expressions;

namespace LanlaZa.Measure
{
    public class CrossSectionInterceptMeasureFactory : IModuleFactory
    {
        public string Title
        {
            get { return Language.Translate("LanlaZa.Measure.Measure - CrossSectionInterceptMeasure"); }
        }

        public ModuleBase Create()
        {
            return new CrossSectionInterceptMeasure();
        }
    }
}
