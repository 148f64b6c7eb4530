/*
 * Serves as a reference editor for an atom group's output items, whose candidate references come
 * from the group's own inner flow page.
 */
using DALMELIO.Core;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms;

namespace DALMELIO.Presentation.ViewModels.Common.Reference
{
    public class RefGroupOutputItemControlViewModel : AtomRefItemControlViewModel
    {
        public RefGroupOutputItemControlViewModel(IAtomGroup atom, IInputSetting setting, RefItemBase refItem)
            : base(atom, setting, refItem)
        {            
        }
        public override IFlowPage FlowPage
        {
            // The constructor only accepts an IAtomGroup, which is the type this cast expects.
            get => (Atom as IAtomGroup).GetGroupFlowPage();
        }        
    }
}
