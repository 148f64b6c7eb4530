using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.CognexExt.Models.Atoms
{
    /// <summary>
    /// A tool-block step whose tool block the operator screen's tool-block editor lists and edits.
    /// </summary>
    public interface IAtomToolBlockEditByHMI : IAtomToolBlock
    {
    }
}
