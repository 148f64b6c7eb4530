namespace DALMELIO.Core.Geometry
{
    /// <summary>
    /// How a polygon's points are drawn: as separate points, as a polyline, closed into a ring,
    /// or as edges only.
    /// </summary>
    public enum PolygonMode
    {
        Discrete,
        Segment,
        Close,
        Edge,
        Line,
        Point
    }
}
