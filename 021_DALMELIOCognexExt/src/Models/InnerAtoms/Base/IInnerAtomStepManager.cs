namespace DALMELIO.CognexExt.Models.InnerAtoms.Base
{
    /// <summary>Runs the steps of inner atoms of an atom, in order, on one image.</summary>
    public interface IInnerAtomStepManager
    {
    }
}
