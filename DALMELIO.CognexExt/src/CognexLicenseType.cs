namespace DALMELIO.CognexExt
{
    /// <summary>Licence tier of the installed vision library, lowest first: the tier only rises while the licensed features are read.</summary>
    public enum CognexLicenseType
    {
        None,
        Base,
        BPQ,
        Plus,
        Max
    }
}
