namespace DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms
{
    /// <summary>Whether the feature-grabbing result outputs its result record.</summary>
    public enum FeatureGrabbingOutputImage
    {
        NONE,
        Record
    }
}
