/*
 * Wraps one atom as a graph node that keeps lists of the nodes leading into it and the nodes it
 * leads to.
 */
using DALMELIO.Models.Base.Specific.Procedure;
using System.Collections.Generic;

namespace DALMELIO.Services.Zalnovio.Procedure.Process
{
    class ExecuteAtom : IExecuteAtom
    {
        public IList<IExecuteAtom> FromAtoms { get; }

        public IAtom Atom { get; }
          
        public IList<IExecuteAtom> ToAtoms { get; }

        public ExecuteAtom(IAtom atom)
        {
            Atom = atom;
            // Both lists start empty; the constructor links no nodes.
            FromAtoms = new List<IExecuteAtom>();
            ToAtoms = new List<IExecuteAtom>();
        }
    }
}
