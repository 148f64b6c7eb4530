namespace DALMELIO.Presentation.ViewModels.DiagramDesigner
{
    /// <summary>
    /// Kind of diagram node drawn for an atom; chooses its cell size and template.
    /// </summary>
    public enum AtomType
    {
        None,
        Normal,
        Logic,
        Signal,
        Group,
        Branch,
        SubBranch
    }
}
