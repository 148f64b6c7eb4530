using DALMELIO.Core.Utilities;

namespace DALMELIO.Algorithm.Wrapper.Tool.PlaneEstimator
{
    /// <summary>
    /// How values are taken for each point: median, mean or a single pixel.
    /// </summary>
    public enum EstimatorFromPointParam
    {
        [TranslaterDescription("Atom.Algorithm2D.PlaneEstimator.EstimatorFromPointParam.Median")]
        Median,
        [TranslaterDescription("Atom.Algorithm2D.PlaneEstimator.EstimatorFromPointParam.Mean")]
        Mean,
        [TranslaterDescription("Atom.Algorithm2D.PlaneEstimator.EstimatorFromPointParam.Pixel")]
        Pixel
    }
}
