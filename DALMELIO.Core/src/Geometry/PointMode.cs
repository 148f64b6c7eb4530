namespace DALMELIO.Core.Geometry
{
    /// <summary>Defines the different modes for displaying a Point.</summary>
    public enum PointMode
    {
        /// <summary>Displays the point as a cross.</summary>
        Cross,

        /// <summary>Displays the point as a circle outline.</summary>
        Circle,

        /// <summary>Displays the point as a filled circle.</summary>
        CircleFill,

        /// <summary>Displays the point as a cross within a circle.</summary>
        CrossCircle,

        /// <summary>Displays the point as a square.</summary>
        Rectangle,

        /// <summary>Displays the point as a filled square.</summary>
        RectangleFill,

        /// <summary>Displays the point as a dot.</summary>
        Point,

        /// <summary>Displays the point as a cross rotated 45 degrees.</summary>
        Saltire,

        Corss = Cross,

        // Further marker shapes callers draw.
        Plus, PlusCircle, PlusSquare, PlusFilledCircle, PlusFilledSquare, PlusCircleInnerCross, SmallPlusSquare,
        Small, Star, Pentacle, TargetPoint, PointSolidCross, Branch, Center, Multi, Normal, Pixel
    }
}
