/*
 * Specializes the output view model for algorithm flow pages by tracking one flow page's atom
 * changes and wiring current-atom and monitor events from several services. The constructor
 * subscribes to the page's AtomsChanged. RegisterEvents adds the service subscriptions and the
 * base atom events. UnregisterEvents removes all of these, the page subscription included.
 */
using System.Windows;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.View;

namespace DALMELIO.AlgorithmCntr.ViewModels.AtomSetting.SupportViewModels
{
    public class AlgoOutputViewModel : OutputViewModel
    {
        public IFlowPage AlgFlowPage
        {
            get;
            set;
        }
        public AlgoOutputViewModel(string name, IFlowPage flowPage) : base(name)
        {
            AlgFlowPage = flowPage;
            AlgFlowPage.AtomsChanged -= OnCurrentPageAtomsChanged;
            AlgFlowPage.AtomsChanged += OnCurrentPageAtomsChanged;
        }

        public override void RegisterEvents()
        {
            // Each remove-then-add pair means calling RegisterEvents more than once still leaves a
            // single subscription per event.
            ServiceManager.Instance.GetService<IAlgoCntrFlowService>().CurrentAlgoAtomChanged -= OnCurrentAtomChanged;
            ServiceManager.Instance.GetService<IAlgoCntrFlowService>().CurrentAlgoAtomChanged += OnCurrentAtomChanged;
            _diagramDesignerService.CurrentAlgAtomChanged -= OnCurrentAtomChanged;
            _diagramDesignerService.CurrentAlgAtomChanged += OnCurrentAtomChanged;
            _monitorService.MonitoredItemChanged -= OnMonitoredItemChanged;
            _monitorService.MonitoredItemChanged += OnMonitoredItemChanged;
            base.AtomRegisterEvents();
        }

        public override void UnregisterEvents()
        {
            ServiceManager.Instance.GetService<IAlgoCntrFlowService>().CurrentAlgoAtomChanged -= OnCurrentAtomChanged;
            _diagramDesignerService.CurrentAlgAtomChanged -= OnCurrentAtomChanged;
            // The page subscription is made only in the constructor, so calling RegisterEvents
            // after this does not restore it.
            AlgFlowPage.AtomsChanged -= OnCurrentPageAtomsChanged;
            _monitorService.MonitoredItemChanged -= OnMonitoredItemChanged;
            base.AtomUnregisterEvents();
        }
    }
}
