namespace DALMELIO.Models.Base.Specific.Enums
{
    /// <summary>
    /// Kind of tool box whose tools are loaded.
    /// </summary>
    public enum ToolType
    {
        Atom = 0,
        AtomAlgorithm,
        Hmi,
        Device,
    }
}
