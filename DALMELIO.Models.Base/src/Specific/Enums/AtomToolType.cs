namespace DALMELIO.Models.Base.Specific.Enums
{
    /// <summary>
    /// Kind of tool an atom is listed under in the tool box.
    /// </summary>
    public enum AtomToolType
    {
        REGULAR = 0,
        Algorithm,
        Logic,
        Module,
        Source,
    }
}
