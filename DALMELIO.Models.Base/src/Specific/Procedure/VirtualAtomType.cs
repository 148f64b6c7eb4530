namespace DALMELIO.Models.Base.Specific.Procedure
{
    /// <summary>
    /// Kind of a virtual atom of a flow page set.
    /// </summary>
    public enum VirtualAtomType
    {
        MainGroup = 0,
        VirtualGroupModuleAtom,
    }
}
