namespace DALMELIO.CognexExt.Models.InnerAtoms.Base
{
    /// <summary>Whether the step manager (or a step) is idle or running its inner atoms.</summary>
    public enum InnerAtomManagerState
    {
        Ready,
        Running
    }
}
