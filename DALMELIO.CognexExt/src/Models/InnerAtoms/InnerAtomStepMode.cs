namespace DALMELIO.CognexExt.Models.InnerAtoms
{
    /// <summary>Whether a step holds one kind of inner atom or offers several.</summary>
    public enum InnerAtomStepMode
    {
        SingleAtom,
        MuiltAtom
    }
}
