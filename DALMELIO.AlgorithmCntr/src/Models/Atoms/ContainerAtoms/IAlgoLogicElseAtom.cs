using System.Collections.Generic;

namespace DALMELIO.AlgorithmCntr.Models.Atoms.ContainerAtoms
{
    /// <summary>
    /// An else or else-if atom: the if and else-ifs before it in its container, which decide
    /// whether it runs (AlgoLogicElseAtomExtern).
    /// </summary>
    public interface IAlgoLogicElseAtom
    {
        AtomAlgoLogicIF IfAtomBeforElse { get; set; }

        List<AtomAlgoLogicElseIf> ElseIfAtomBeforElseList { get; set; }
    }
}
