namespace DALMELIO.Models.Base.Specific.Procedure
{
    /// <summary>
    /// Kind of a node in a sub tool tree.
    /// </summary>
    public enum SubToolMode
    {
        Tool = 0,
        Group,
        AtomToolBlock,
        ContainerAtom,
        ContainerAtomItem,
        Private,
        Other,
    }
}
