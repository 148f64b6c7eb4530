namespace DALMELIO.Core.Geometry
{
    /// <summary>Defines the possible values for the Mode  property of the PointRegion  class.</summary>
    public enum PointRegionMode
    {
        /// <summary>One pixel.</summary>
        Point,

        /// <summary>Five pixels, including median.</summary>
        Median,

        /// <summary>Nine pixels, including median.</summary>
        Neighbour,

        // Further region kinds callers use.
        None, Normal, Center, InSide, OutSide, PlusCircle, PointOrigin, PointRectangle2, Raster, RectRotated
    }
}
