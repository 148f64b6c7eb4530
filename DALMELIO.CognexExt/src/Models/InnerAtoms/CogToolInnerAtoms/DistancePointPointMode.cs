namespace DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms
{
    /// <summary>Which distance between two points is measured: along X, along Y, or straight (XY).</summary>
    public enum DistancePointPointMode
    {
        XY,
        X,
        Y
    }
}
