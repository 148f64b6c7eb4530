/*
 * Chooses whether saved data covers all fields or only measured values.
 */
using DALMELIO.Core.Utilities;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.ResultDataAnalysis
{
    public enum SaveDataArea
    {
        All,
        MeasureValueOnly,
    }
}
