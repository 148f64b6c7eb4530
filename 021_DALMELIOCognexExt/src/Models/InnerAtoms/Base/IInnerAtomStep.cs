namespace DALMELIO.CognexExt.Models.InnerAtoms.Base
{
    /// <summary>A step of a step manager: the inner atoms run at one point of the sequence.</summary>
    public interface IInnerAtomStep
    {
    }
}
