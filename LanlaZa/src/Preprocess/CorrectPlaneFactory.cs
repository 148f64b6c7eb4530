/*
 * Creates a new CorrectPlane module on each Create call, under a translated title.
 */
using LanlaZa.Framework;

namespace LanlaZa.Preprocess
{
    public class CorrectPlaneFactory : IModuleFactory
    {
        public string Title => Language.Translate("LanlaZa.Preprocess.Preprocess - CorrectPlane");

        public ModuleBase Create()
        {
            return new CorrectPlane();
        }
    }
}
