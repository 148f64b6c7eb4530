using LanlaZa.Framework;
// was LanlaZa.WorkSpace, declared nowhere: the module framework it used stands in LanlaZa.Framework
using LanlaZa.UI;

namespace LanlaZa.Misc
{
    /// <summary>
    /// Registers the report step; Title is the translated menu text and Create returns a new
    /// Report.
    /// </summary>
    public class ReportFactory : IModuleFactory
    {
        public string Title
        {
            get { return Language.Translate("LanlaZa.Misc.Report"); }
        }

        public ModuleBase Create()
        {
            return new Report();
        }
    }
}
