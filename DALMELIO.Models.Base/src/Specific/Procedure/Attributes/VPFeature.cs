namespace DALMELIO.Models.Base.Specific.Procedure.Attributes
{
    /// <summary>
    /// Licence feature that an atom needs.
    /// </summary>
    public enum VPFeature
    {
        FeatureFlow = 0,
        FeatureFileIO,
    }
}
