/*
 * Holds an executable path and its command-line arguments on top of BaseInfo.
 */
using DALMELIO.Models.Base.Specific.SolutionManager;

namespace DALMELIO.Models.Base
{
    public class ServiceToolInfo : BaseInfo
    {
        public string ExeFilePath { get; set; }
        public string Arguments { get; set; }
    }
}
