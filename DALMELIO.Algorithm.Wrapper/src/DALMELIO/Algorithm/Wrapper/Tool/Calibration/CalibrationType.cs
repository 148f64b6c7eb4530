/*
 * Four calibration kinds, numbered 0 to 3 in declaration order.
 */
namespace DALMELIO.Algorithm.Wrapper.Tool.Calibration
{
    public enum CalibrationType
    {
        CheckerBoard,
        NPoint,
        HandEye,
        Pyramid
    }
}
