/*
 * Resolves the flow page that owns a step and builds the tree of references a step input can pick
 * from. The FlowPage getter finds the page through the flow page service and falls back to the
 * algorithm service; every later lookup goes through that getter. When the drop-down opens, a step
 * inside an algorithm container gets a tree built here, and any other step gets the base list.
 * That tree starts with a clear-reference entry, adds one group per enabled filter flag that has
 * compatible items, notifies listeners and is returned. The step's available atoms come from the
 * static FlowPage helper, using the resolved page.
 */
using System.Collections.Generic;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.Presentation.ViewModels.Common.Reference
{
    /// <summary>
    /// Reference picker for a step input; the page it resolves against is found from the step when
    /// none is given.
    /// </summary>
    public class AtomRefItemControlViewModel : RefItemControlViewModel
    {
        private IFlowPage _flowPage;
        private IAtom _atom;
        public AtomRefItemControlViewModel(IAtom atom, IInputSetting setting, RefItemBase refItem, IFlowPage flowPage = null)
            : base(setting, refItem)
        {
            _atom = atom;
            // The step and the page are stored before Initialize runs, so anything it reads
            // through them is already set. A page passed in is used as it is, and a null page
            // leaves the lookup for the first read.
            FlowPage = flowPage;
            Initialize();
        }
        public IAtom Atom { get => _atom; }
        #region overridden
        public override IFlowPage FlowPage
        {
            get
            {
                // Looked up lazily and cached; a null result is retried on the next read.
                if(_flowPage==null)
                {
                    var flowPageSer = ServiceManager.Instance.GetService<IFlowPageService>();
                    // Regular flow pages are searched first. The algorithm service's owner page is
                    // asked only when no regular page owns the step.
                    _flowPage = flowPageSer.FlowPageSet.GetOwnerPage(_atom);
                    if (_flowPage == null)
                    {
                        var algoSer = ServiceManager.Instance.GetService<IAlgoCntrFlowService>();
                        _flowPage = algoSer.GetOwnerFlowPage(_atom);
                    }
                }
                return _flowPage;
            }
            protected set => _flowPage = value;
        }
        public override void OnDropDownOpenedCommandExecuted(object obj)
        {
            var algoSer = ServiceManager.Instance.GetService<IAlgoCntrFlowService>();
            // Inside an algorithm container the picker offers algorithm inputs and local variables
            // instead of the standard list.
            if (algoSer.AtomIsInAlgoCntr(Atom))
            {
                // The assembled tree replaces AvailableData here, and the base drop-down handling
                // does not run for this case.
                AvailableData = this.GetAlgoAvailableData();
            }
            else
            {
                base.OnDropDownOpenedCommandExecuted(obj);
            }
        }
        private IList<ReferenceTreeData> GetAlgoAvailableData()
        {
            // The clear-reference entry is always first.
            var res = new List<ReferenceTreeData>
            {
                new ReferenceTreeData(string.Empty, TranslateHelper.Translate("RefItemControl.ClearReference"), null, ReferenceTreeNode.Cancel, IconEnum.Cancel)
            };

            // Each source group is added only when the filter includes it and at least one
            // compatible item exists.
            if ((DataSourceFilter & DataSource.AlgoCntrFlowInput) > 0)
            {
                var algoFlowInputs = this.GetAlgoFlowInputData();
                if (algoFlowInputs.Children.Count > 0) res.Add(algoFlowInputs);
            }

            if ((DataSourceFilter & DataSource.AlgoCntrFlowVariable) > 0)
            {
                var algoLocalVariables = this.GetAlgoLocalVariableData();
                if (algoLocalVariables.Children.Count > 0) res.Add(algoLocalVariables);
            }

            // After the algorithm groups come the step, variable, recipe and system-variable
            // groups, built by the base helpers. For example, a filter of Atom | Variable gives at
            // most the clear entry, the step group and the variable group, and a group with no
            // compatible item is dropped. This method has no branch for Manual or GroupInput, so
            // those flags add nothing to this tree.
            if ((DataSourceFilter & DataSource.Atom) > 0)
            {
                var atomData = GetAvailableAtomData();
                if (atomData.Children.Count > 0)  res.Add(atomData);
            }

            if ((DataSourceFilter & DataSource.Variable) > 0)
            {
                var variableData = GetAvailableVariableData();
                if (variableData.Children.Count > 0) res.Add(variableData);
            }

            if ((DataSourceFilter & DataSource.Recipe) > 0)
            {
                var recipeData = GetAvailableRecipeData();
                if (recipeData.Children.Count > 0) res.Add(recipeData);
            }

            if ((DataSourceFilter & DataSource.SystemVariable) > 0)
            {
                var sysVariableData = GetAvailableSystemVariableData();
                if (sysVariableData.Children.Count > 0) res.Add(sysVariableData);
            }

            // Listeners receive the same list instance that the caller gets back, with the clear
            // entry at index 0.
            RaiseGotAvailableDataEvent(res);
            return res;
        }

        protected ReferenceTreeData GetAlgoFlowInputData()
        {
            var root = new ReferenceTreeData(string.Empty, TranslateHelper.Translate("RefItemControl.AlgoFlowInputs"), null, ReferenceTreeNode.AlgoFlowInputSet, IconEnum.Variable);
            // The cast assumes the resolved page is an algorithm flow; this is reached only for
            // steps inside an algorithm container.
            foreach (var item in (FlowPage as IAlgoFlow).GetAlgoInputItems())
            {
                if (CheckIsCompatibleType(item.Type, RefItem.Type, CompatibleTypes))
                {
                    // Only items whose type is compatible with the input's type are offered.
                    var valueNode = new ReferenceTreeData(item.Id, item.Name, root, ReferenceTreeNode.AlgoFlowInput, IconEnum.InputVariable, item.Type, item.Value);
                    root.AddChild(valueNode);
                }
            }
            return root;
        }

        protected ReferenceTreeData GetAlgoLocalVariableData()
        {
            var root = new ReferenceTreeData(string.Empty, TranslateHelper.Translate("RefItemControl.AlgoFlowVariable"), null, ReferenceTreeNode.AlgoFlowVariableSet, IconEnum.OutputParameter);
            // This uses the same algorithm-flow cast as the inputs group, and local variables are
            // offered only when their type passes the compatibility check against the input's
            // type.
            foreach (var item in (FlowPage as IAlgoFlow).GetAlgoLocalVariables())
            {
                if (CheckIsCompatibleType(item.Type, RefItem.Type, CompatibleTypes))
                {
                    var valueNode = new ReferenceTreeData(item.Id, item.Name, root, ReferenceTreeNode.AlgoFlowVariableItem, IconEnum.InputVariable, item.Type, item.Value);
                    root.AddChild(valueNode);
                }
            }
            return root;
        }

        protected override IList<IAtom> GetAvailableAtoms()
        {
            // This reads the FlowPage property rather than the field, so the lazy page lookup runs
            // first when no page was given at construction.
            var availableAtoms = DALMELIO.Services.Zalnovio.Procedure.FlowPage.GetAvailableAtoms(FlowPage, _atom, false);
            return availableAtoms;
        }
        #endregion
    }
}
