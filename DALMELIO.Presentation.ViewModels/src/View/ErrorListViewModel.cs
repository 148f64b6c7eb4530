/*
 * Shows build results as a list of error items and lets the user jump from an item to its atom in
 * the designer. The constructor subscribes to the build result service's InfosChanged event, and
 * OnClean unsubscribes. Each change is applied on the main dispatcher: matching items are removed,
 * new ones are added, and the view explorer switches to its error tab. BringIntoView works out
 * which page owns the item's atom and points the diagram designer service at the right atom, first
 * selecting the group when the atom lies inside a group page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Presentation.ViewModels.View
{
    /// <summary>
    /// Error List View Model
    /// </summary>
    public class ErrorListViewModel : ViewExplorerViewModelBase<ErrorListItemViewModel>, IBringIntoView
    {
        /// <summary>
        /// Create a build result service firstly,and then add <see cref="BuildResultService_OnInfosChanged"/> method to <see cref="IBuildResultService.InfosChanged"/> event.
        /// </summary>
        /// <param name="name"></param>
        private IBuildResultService _buildResultService = null;
        /// <summary>
        /// The service is resolved once and kept, so OnClean can detach the same handler that was
        /// attached here.
        /// </summary>
        public ErrorListViewModel(string name)
             : base(name)
        {
            BringIntoViewCommand = new Command("BringIntoView",BringIntoView);
            _buildResultService = ServiceManager.Instance.GetService<IBuildResultService>();
            // Removing the handler before adding it means this instance ends up subscribed only
            // once.
            _buildResultService.InfosChanged -= BuildResultService_OnInfosChanged;
            _buildResultService.InfosChanged += BuildResultService_OnInfosChanged;
        }

        #region Define Properties

        public ICommand BringIntoViewCommand {get;set;}

        #endregion

        #region Define Methods

        /// <summary>
        /// The filter is case-insensitive and matches on SourceName or Description. For example,
        /// the filter "warn" becomes "WARN", which matches the SourceName "PinWarning". An empty
        /// filter lets every object through. When a filter is set, any object that is not an
        /// ErrorListItemViewModel is rejected.
        /// </summary>
        public override bool IsMatchCondition(object obj)
        {
            if (string.IsNullOrEmpty(FilterCondition))
            {
                return true;
            }
            else
            {
                var target = obj as ErrorListItemViewModel;
                if (target != null)
                {
                    string nameUpper = FilterCondition.ToUpper();
                    return target.SourceName.ToUpper().Contains(nameUpper)
                       || target.Description.ToUpper().Contains(nameUpper);
                }
               
                return false;
            }
        }

        /// <summary>
        /// Detaching the handler stops the service from adding or removing items in this view model
        /// after cleanup.
        /// </summary>
        protected override void OnClean()
        {
            _buildResultService.InfosChanged -= BuildResultService_OnInfosChanged;
            base.OnClean();
        }

        /// <summary>
        /// Select and Bring element of the view explorer item into view in the Dynamic Designer.
        /// </summary>
        /// <param name="obj"></param>
        public virtual void BringIntoView(object obj)
        {
            var item = obj as ErrorListItemViewModel;
            if (item != null)
            {
                var diagramService = ServiceManager.Instance.GetService<IDiagramDesignerService>();
                var flowService = ServiceManager.Instance.GetService<IFlowPageService>();
                var flowSet = flowService.FlowPageSet;
                // There are three cases: the atom's owner page is a group page, the owner is an
                // algorithm flow, or anything else, which is handled on the main page.
                if (flowSet.GetOwnerPage(item.Atom) is IGroupFlowPage)
                {
                  // Only the main page's atoms are searched for a group whose group page contains
                  // the atom. If none is found, targetAtom is null.
                  var targetAtom = flowSet.MainPage.Atoms.FirstOrDefault(a =>
                  {
                      var group = a as IAtomGroup;
                      return group != null && group.GetGroupFlowPage().Atoms.Contains(item.Atom);
                  });
                    //Set Target to FitAtom Property
                  var targetGroup = targetAtom as IAtomGroup;
                  if(targetGroup != null)
                  {
                      diagramService.CurrentAtomGroup = targetGroup;
                      diagramService.GroupInnerFitAtom = item.Atom;
                  }
                  // FitAtom receives the outer group atom, not the inner atom, and it is assigned
                  // even when no group was found.
                  diagramService.FitAtom = targetAtom;
                }
                else if(flowSet.GetOwnerPage(item.Atom) is IAlgoFlow)
                {
                    // For an atom inside an algorithm flow, the container atom returned by
                    // GetAlgoCntr is navigated to instead. The same group-or-main-page decision is
                    // then applied to that container.
                    var algoFlow = flowSet.GetOwnerPage(item.Atom) as IAlgoFlow;
                    var algoAtom = algoFlow.GetAlgoCntr();
                    if (flowSet.GetOwnerPage(algoAtom) is IGroupFlowPage)
                    {
                        var targetAtom = flowSet.MainPage.Atoms.FirstOrDefault(a =>
                            {
                                var group = a as IAtomGroup;
                                return group != null && group.GetGroupFlowPage().Atoms.Contains(algoAtom);
                            });
                        //Set Target to FitAtom Property
                        var targetGroup = targetAtom as IAtomGroup;
                        if (targetGroup != null)
                        {
                            diagramService.CurrentAtomGroup = targetGroup;
                            diagramService.GroupInnerFitAtom = algoAtom;
                        }
                        diagramService.FitAtom = targetAtom;
                    }
                    else
                    {
                        // The container is not inside a group, so the designer switches to the
                        // main page before the container is fitted.
                        ServiceManager.Instance.GetService<IMainPageService>().SwitchToMianPage();
                        diagramService.FitAtom = algoAtom;
                    }
                }
                else
                {
                    ServiceManager.Instance.GetService<IMainPageService>().SwitchToMianPage();
                    diagramService.FitAtom = item.Atom;
                }
            }
        }

        #endregion

        #region Event Handlers

       /// <summary>
       /// All work runs on the main dispatcher at Send priority because the event may arrive from
       /// another thread. Removals are applied before additions, and then the explorer is switched
       /// to tab index 1.
       /// </summary>
       protected virtual void BuildResultService_OnInfosChanged(object sender, CollectionChangedArgs<BuildInfo<IAtom>> e)
        {
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Send, new Action(() =>
            {
                if (e.RemovedItems != null)
                {
                    foreach (var item in e.RemovedItems)
                    {
                        // Items are matched by Info equality. A removed info with no matching item
                        // is ignored.
                        var target = Items.FirstOrDefault(i => i.Info.Equals(item));
                        if (target != null)
                        {
                            this.Remove(target);
                        }
                    }
                }
                if (e.AddedItems != null)
                {
                    foreach (var item in e.AddedItems)
                    {
                        this.Add(new ErrorListItemViewModel(item));
                    }
                }
                var vm = ServiceManager.Instance.GetService<IRealTimeInteropService>().ViewExplorerViewModel as ViewExplorerViewModel;
                if (vm != null)
                {
                    // Index 1 is the tab that shows this list, so the user sees the new results.
                    vm.SelectedIndex = 1;
                }

            }));
        }

        #endregion
    }
}
