namespace DALMELIO.Models.Base.Specific
{
    /// <summary>
    /// Kind of item a monitor item watches.
    /// </summary>
    public enum ItemType
    {
        Atom = 0,
        Variable,
    }
}
