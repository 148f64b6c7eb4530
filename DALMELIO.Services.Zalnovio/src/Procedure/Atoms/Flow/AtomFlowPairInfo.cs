/*
 * Pairs a signal with an atom under a settable Id; Name reads the signal's current DisplayName and
 * is null when there is no signal.
 */
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Flow
{
    public class AtomFlowPairInfo : IAtomFlowPairInfo
    {
        public string Id { get; set; }

        public string Name => Signal?.DisplayName;

        public IAtomSignal Signal { get; private set; }

        public IAtom Atom { get; private set; }

        public AtomFlowPairInfo(IAtomSignal signal, IAtom atom)
        {
            Signal = signal;
            Atom = atom;
        }
    }
}
