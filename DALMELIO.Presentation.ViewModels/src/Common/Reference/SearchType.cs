namespace DALMELIO.Presentation.ViewModels.Common.Reference
{
    /// <summary>
    /// What the search text of the reference tree is matched against.
    /// </summary>
    public enum SearchType
    {
        ALL,
        AtomName,
        OutputName
    }
}
