/*
 * Signal atom with no settings: CreateSetting assigns nothing, and Clone creates a fresh
 * AtomInitialize and passes it to DoClone.
 */
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Signal
{


    public class AtomInitialize : SignalAtomBase, IAtomInitialize
    {


        protected override void CreateSetting()
        {

        }

        public override IAtom Clone()
        {
            AtomInitialize atom = new AtomInitialize();
            DoClone(atom);
            return atom;
        }
    }

}
