/*
 * Where the plane estimator takes its data, FromROI (0) or FromPoints (1), each tagged with a
 * TranslaterDescription key.
 */
using DALMELIO.Core.Utilities;

namespace DALMELIO.Algorithm.Wrapper.Tool.PlaneEstimator
{
    public enum EstimatorDataSource
    {
        [TranslaterDescription("Atom.Algorithm2D.PlaneEstimator.EstimatorDataSource.FromROI")]
        FromROI,
        [TranslaterDescription("Atom.Algorithm2D.PlaneEstimator.EstimatorDataSource.FromPoints")]
        FromPoints
    }
}
