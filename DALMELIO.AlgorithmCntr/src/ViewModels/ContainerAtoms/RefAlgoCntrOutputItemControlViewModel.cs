/*
 * Reference picker for algorithm-container outputs. When its drop-down opens, it takes the base
 * list of available data, adds the local-variable tree of the algorithm flow when the source
 * filter allows it and the tree has children, and then replaces AvailableData with the result.
 */
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;

namespace DALMELIO.AlgorithmCntr.ViewModels.ContainerAtoms
{
    public class RefAlgoCntrOutputItemControlViewModel : AtomRefItemControlViewModel
    {
        public RefAlgoCntrOutputItemControlViewModel(IAtom atom, IInputSetting setting, RefItemBase refItem, IFlowPage flowpage) :
            base(atom, setting, refItem, flowpage)
        {

        }

        public override void OnDropDownOpenedCommandExecuted(object obj)
        {
            var list = GetAvailableData();

            if (DataSourceFilter.HasFlag(DataSource.AlgoCntrFlowVariable))
            {
                // An empty local-variable tree is left out, so the drop-down shows no empty group.
                ReferenceTreeData data = GetAlgoLocalVariableData();
                if (data.Children.Count > 0)
                {
                    list.Add(data);
                }
            }

            AvailableData = list;
        }
    }
}
