namespace DALMELIO.Algorithm.Models.PMAlignConfirm
{
    /// <summary>
    /// Marks the atom that confirms a PMAlign result.
    /// </summary>
    public interface IAtomPMAlignConfirm
    {
    }
}
