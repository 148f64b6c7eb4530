namespace DALMELIO.Algorithm.Models.Geometry
{
    /// <summary>
    /// The pair of geometries the distance atom measures between. Stored in the XML by name.
    /// </summary>
    public enum GeometryDistanceType
    {
        Point2Point,
        Point2Line,
        Point2Segment,
        Point2Circle,
        Point2Ellipse,
        Segment2Segment,
        Segment2Line,
        Segment2Circle,
        Segment2Ellipse,
        Line2Circle,
        Line2Ellipse,
        Circle2Circle,
    }

    /// <summary>
    /// Group names of the distance atom's run-result items, by pair.
    /// </summary>
    public enum GeometryDistanceTypeEnum
    {
        SegmentToCircle,
        SegmentToEllipse,
        LineToEllipse,
    }

    /// <summary>
    /// The pair of geometries the intersection atom intersects. Stored in the XML by name.
    /// </summary>
    public enum GeometryIntersectionType
    {
        LineLine,
        SegmentLine,
        SegmentSegment,
        LineCircle,
        CircleCircle,
        LineEllipse,
        SegmentEllipse,
    }

    /// <summary>
    /// The guide line the guide-line atom constructs. Stored in the XML by name.
    /// </summary>
    public enum GeometryGuideLineType
    {
        PointParalleLine,
        PointPerpendicularLine,
        SegmentPerpendicularBisector,
        SegmentsCenterLine,
        LineLineAngleAvgLine,
    }
}
