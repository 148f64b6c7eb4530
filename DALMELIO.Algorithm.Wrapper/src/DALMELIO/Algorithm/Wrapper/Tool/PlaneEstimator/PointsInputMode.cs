/*
 * How plane-estimator points are supplied, InputXY (0) or ReferencePoint (1), each tagged with a
 * TranslaterDescription key string.
 */
using DALMELIO.Core.Utilities;

namespace DALMELIO.Algorithm.Wrapper.Tool.PlaneEstimator
{
    public enum PointsInputMode
    {
        [TranslaterDescription("Atom.Algorithm2D.PlaneEstimator.PointsInputMode.InputXY")]
        InputXY,
        [TranslaterDescription("Atom.Algorithm2D.PlaneEstimator.PointsInputMode.ReferencePoint")]
        ReferencePoint
    }
}
