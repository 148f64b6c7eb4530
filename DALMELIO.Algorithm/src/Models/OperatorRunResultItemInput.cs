/*
 * Describes one output an atom wants judged: its name, group, tolerance bounds and two flags.
 * AtomAlgoSettingSpecBase turns it into a config, mapping Enable to IsNumber and Active to
 * EnabledForJudgement.
 */
namespace DALMELIO.Algorithm.Models
{
    public class OperatorRunResultItemInput
    {
        public string OutputName { get; set; }

        public double UpValue { get; set; }

        public double DownValue { get; set; }

        public bool Enable { get; set; }

        public bool Active { get; set; }

        public string GroupName { get; set; } = string.Empty;

        /// <summary>
        /// The lower bound comes before the upper in the parameter order. The defaults give a
        /// 0..999 range that is counted but not judged, for example new("Width").
        /// </summary>
        public OperatorRunResultItemInput(string outputName, double downValue = 0, double upValue = 999, bool active = false, bool enable = true)
        {
            OutputName = outputName;
            UpValue = upValue;
            DownValue = downValue;
            Enable = enable;
            Active = active;
        }

        /// <summary>
        /// The group name is what SetOperatorItemEnable_OnlyInputNames matches against when it
        /// selects outputs.
        /// </summary>
        public OperatorRunResultItemInput(string groupName, string outputName, double downValue = 0, double upValue = 999, bool active = false, bool enable = true)
        {
            GroupName = groupName;
            OutputName = outputName;
            UpValue = upValue;
            DownValue = downValue;
            Enable = enable;
            Active = active;
        }
    }
}
