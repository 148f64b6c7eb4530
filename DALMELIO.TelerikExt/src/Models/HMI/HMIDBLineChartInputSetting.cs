/*
 * Line chart setting, identical to the shared chart setting it extends.
 */
using DALMELIO.Core.Serialization;

namespace DALMELIO.TelerikExt.Models.HMI
{
    public class HMIDBLineChartInputSetting : HMIDBChartInputSetting
    {
    }
}
