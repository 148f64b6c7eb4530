namespace DALMELIO.CognexExt.Models.InnerAtoms
{
    /// <summary>Which of the found edges a find-line or find-circle step keeps: the first, or the one nearest the expected shape.</summary>
    public enum LineMode
    {
        First,
        Nearest
    }
}
