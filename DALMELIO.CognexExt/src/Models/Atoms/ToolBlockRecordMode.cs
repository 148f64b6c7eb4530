namespace DALMELIO.CognexExt.Models.Atoms
{
    /// <summary>Which of a tool-block atom's record lists it outputs: the common records or the advanced ones.</summary>
    public enum ToolBlockRecordMode
    {
        Common,
        Advanced
    }
}
