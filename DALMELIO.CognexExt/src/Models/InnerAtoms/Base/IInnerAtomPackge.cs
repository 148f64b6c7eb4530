using Cognex.VisionPro;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.CognexExt.Models.InnerAtoms.Base
{
    /// <summary>
    /// A package of inner-atom steps that an atom runs on its image and asks for results by
    /// command.
    /// </summary>
    public interface IInnerAtomPackge
    {
        void RegisterImage(IAtom atom, ICogImage image);

        bool RunPackge();

        bool GetPackgeStatus();

        void RegisterFunc(PackgeCmdFunckInvoke cmd, System.Func<object> func);

        object InvokeFunc(PackgeCmdFunckInvoke key);
    }
}
