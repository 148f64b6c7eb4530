namespace DALMELIO.CognexExt.Models.InnerAtoms.Base
{
    /// <summary>Shape of a pattern's train region.</summary>
    public enum TrainRegion
    {
        CogRectangleAffine,
        CogCircle
    }
}
