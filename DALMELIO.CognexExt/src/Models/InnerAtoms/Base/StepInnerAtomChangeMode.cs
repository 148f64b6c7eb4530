namespace DALMELIO.CognexExt.Models.InnerAtoms.Base
{
    /// <summary>How a step's list of inner atoms changed.</summary>
    public enum StepInnerAtomChangeMode
    {
        Add,
        Delete,
        MoveUp,
        MoveDown
    }
}
