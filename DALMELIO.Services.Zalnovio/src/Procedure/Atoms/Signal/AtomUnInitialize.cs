/*
 * Signal atom with no settings: CreateSetting assigns nothing, and Clone creates a fresh
 * AtomUnInitialize and passes it to DoClone.
 */
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Signal
{


    public class AtomUnInitialize : SignalAtomBase, IAtomUnInitialize
    {


        protected override void CreateSetting()
        {

        }

        public override IAtom Clone()
        {
            AtomUnInitialize atom = new AtomUnInitialize();
            DoClone(atom);
            return atom;
        }
    }

}
