/*
 * Gives the module list a translated title and creates a fresh VolumeMeasure each time Create is
 * called.
 */
using LanlaZa.Algorithm;
using LanlaZa.Framework;


namespace LanlaZa.Measure
{
    public class VolumeMeasureFactory : IModuleFactory
    {
        public string Title
        {
            get { return Language.Translate("LanlaZa.Measure.Measure - VolumeMeasure"); }
        }

        public ModuleBase Create()
        {
            return new VolumeMeasure();
        }
    }
}
