/*
 * Bar chart setting; it adds nothing to the shared title, point count and series.
 */
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Services.Zalnovio.HMI;

namespace DALMELIO.TelerikExt.Models.HMI
{
    public class HMIDBBarChartInputSetting : HMIDBChartInputSetting
    {
    }
}
