namespace DALMELIO.CognexExt.Models.InnerAtoms.Base
{
    /// <summary>Where a pattern is searched: the whole image, or inside a rectangle or circle.</summary>
    public enum SearchRegion
    {
        WholeImage,
        CogRectangleAffine,
        CogCircle,

        /// <summary>No search region: the whole image is searched.</summary>
        NULL = WholeImage
    }
}
