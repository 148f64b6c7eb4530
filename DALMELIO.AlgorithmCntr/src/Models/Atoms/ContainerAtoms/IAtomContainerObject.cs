using System.Collections.Generic;
using DALMELIO.Core.Collections;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.AlgorithmCntr.Models.Atoms.ContainerAtoms
{
    /// <summary>
    /// An object that holds and runs child atoms in their list order: a flow tree of an algorithm
    /// container, or a container atom inside one (AtomContainerObjectExtern does the work).
    /// </summary>
    public interface IAtomContainerObject
    {
        /// <summary>Raised when atoms are added to or removed from Childs.</summary>
        event CollectionChangedEventHandler<IAtom> ChildChanged;

        IList<IAtom> Childs { get; }

        /// <summary>Cleared by a stop request; a run stops after the atom it is running.</summary>
        bool RunChildsContinueFlag { get; set; }

        double ContainerTimeUsed { get; set; }

        AtomStatus RunChildAtoms();

        void StopRun();

        void OnDelete();

        void InsertAtoms(int index, IList<IAtom> atoms);

        void RemoveAtoms(IList<IAtom> atoms);

        void TempRemove(IAtom sourceAtom);

        void TempInsert(int targetIndex, IAtom sourceAtom);
    }

    /// <summary>
    /// A container atom: an atom of a flow tree that holds child atoms (if/else, loop, switch and
    /// its cases, group, the flow root).
    /// </summary>
    public interface IContainerAtom : IAtomContainerObject, IAtom
    {
    }
}
