namespace DALMELIO.CognexExt.Models.InnerAtoms.Base
{
    /// <summary>How another inner atom of the manager changed.</summary>
    public enum InnerAtomChangedMode
    {
        Add,
        Delete,
        MoveUp,
        MoveDown
    }
}
