namespace DALMELIO.Algorithm.Models
{
    /// <summary>
    /// The kind of region an atom searches in; All is the whole image (no ROI). Stored in the
    /// setting's XML by name.
    /// </summary>
    public enum MatchRegion
    {
        All,
        Rect,
        Circle,
        Coordinate,
        CaliperLine,
        CaliperArc,
        Point,
        PointRegion,
        Outer,
    }

    /// <summary>
    /// Raised by AlgoROISetting after its region kind and ROI have changed.
    /// </summary>
    public delegate void ROIModeChangedDelegate(AlgoROISetting setting, MatchRegion oldValue, MatchRegion newValue);

    /// <summary>
    /// An atom that judges its outputs against configured tolerances into one pass/fail result.
    /// </summary>
    public interface IAtomCanCalculateOperatorRunResult
    {
        bool CalculateOperatorRunResult();
    }
}
