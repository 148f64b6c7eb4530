/*
 * Reference control bound to the main page of the flow page service. FlowPage fetches that page
 * again on every read and discards assignments, and the available atoms are a new list copied from
 * that page's atoms.
 */
using System.Collections.Generic;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Presentation.ViewModels.Common.Reference
{
    public class HMIRefItemControlViewModel : RefItemControlViewModel
    {
        public HMIRefItemControlViewModel(IInputSetting setting, RefItemBase refItem)
            : base(setting, refItem)
        {
            Initialize();
        }

        public override IFlowPage FlowPage
        {
            get => ServiceManager.Instance.GetService<IFlowPageService>().FlowPageSet.MainPage;
            protected set { }
        }

        protected override IList<IAtom> GetAvailableAtoms()
        {
            return new List<IAtom>(FlowPage.Atoms);
        }
    }
}
