/*
 * Mixes three selectable point-estimation options, which carry TranslaterDescription keys, with
 * seven region kinds marked NoneEnumerating instead.
 */
using DALMELIO.Core.Utilities;

namespace DALMELIO.Algorithm.Wrapper.Tool.PlaneEstimator
{
    public enum EstimatorFromPointParam
    {
        /// <summary>
        /// Median, Mean and Pixel are 0, 1 and 2; the NoneEnumerating members continue from 3
        /// (Ignore) to 9 (InsideSurface), so both sets share one numbering.
        /// </summary>
        [TranslaterDescription("Atom.Algorithm2D.PlaneEstimator.EstimatorFromPointParam.Median")]
        Median,
        [TranslaterDescription("Atom.Algorithm2D.PlaneEstimator.EstimatorFromPointParam.Mean")]
        Mean,
        [TranslaterDescription("Atom.Algorithm2D.PlaneEstimator.EstimatorFromPointParam.Pixel")]
        Pixel,

        // Point-region kinds the plane-estimator views and atom switch on; not offered as
        // choices.
        [NoneEnumerating]
        Ignore,
        [NoneEnumerating]
        Include,
        [NoneEnumerating]
        Mark,
        [NoneEnumerating]
        LSF,
        [NoneEnumerating]
        OutsideSurface,
        [NoneEnumerating]
        CenterPoint,
        [NoneEnumerating]
        InsideSurface
    }
}
