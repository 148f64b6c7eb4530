/*
 * Feeds the monitor panel for the algorithm flows. It listens to every flow page's AtomsChanged,
 * to the monitor service's item changes and to the variable service. OnMonitoredItemChanged turns
 * monitor items into rows on the main dispatcher, handling removals before additions. An atom is
 * kept in _monitoredAtoms, with its events registered, while at least one of its rows is shown.
 * OnClean removes all these handlers and empties that list.
 */
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.View;

namespace DALMELIO.AlgorithmCntr.ViewModels.AtomSetting
{
    public class AlgoMonitorViewModel : MonitorViewModel
    {
        public AlgoMonitorViewModel(string name) : base(name)
        {

        }

        #region base
        /// <summary>
        /// Each handler is removed before it is added, so calling RegisterEvents again leaves one
        /// subscription per page and service.
        /// </summary>
        public override void RegisterEvents()
        {
            
            var algoFlowService = ServiceManager.Instance.GetService<IAlgoCntrFlowService>();
            var flowPages = algoFlowService.GetFlowPages() as List<IFlowPage>;
            flowPages.ForEach((p) =>
            {
                // reg AtomsChanged event
                p.AtomsChanged -= OnCurrentPageAtomsChanged;
                p.AtomsChanged += OnCurrentPageAtomsChanged;
            });

            _monitorService.MonitoredItemChanged -= OnMonitoredItemChanged;
            _monitorService.MonitoredItemChanged += OnMonitoredItemChanged;

            _variableService.VariableChanged -= OnVariableServiceVariableChanged;
            _variableService.VariableChanged += OnVariableServiceVariableChanged;
            
        }

        protected override void OnClean()
        {
           
            // Base cleanup runs first; then the page and service handlers are detached, and every
            // tracked atom's events are unregistered before the list is emptied.
            base.OnClean();
            var algoFlowService = ServiceManager.Instance.GetService<IAlgoCntrFlowService>();
            var flowPages = algoFlowService.GetFlowPages() as List<IFlowPage>;
            flowPages.ForEach((p) =>
            {
                // unreg AtomsChanged event
                p.AtomsChanged -= OnCurrentPageAtomsChanged;
            });

            _monitorService.MonitoredItemChanged -= OnMonitoredItemChanged;
            _variableService.VariableChanged -= OnVariableServiceVariableChanged;

            foreach (var item in _monitoredAtoms)
            {
                AtomUnregisterEvents(item);
            }
            _monitoredAtoms.Clear();
        }

        
        protected override void OnMonitoredItemChanged(object sender, CollectionChangedArgs<IMonitorItem> e)
        {
            // Invoke runs the update synchronously on the main dispatcher, so Items is only
            // changed on that thread.
            ServiceManager.MainDispatcher.Invoke(() =>
            {
                if (e.RemovedItems != null)
                {
                    foreach (var item in e.RemovedItems)
                    {
                        // Rows are matched by monitor item Id; a removed item with no row is
                        // ignored.
                        var removedItem = Items.FirstOrDefault(i => i.MonitorItemId == item.Id);
                        if (removedItem != null)
                        {
                            Remove(removedItem);

                            if (item.ItemType is ItemType.Atom)
                            {
                                var atomId = item.OwnerId;
                                // Atom events stay registered while any other row still belongs to
                                // the same atom. Example: an atom with two monitored properties
                                // keeps its events after one is removed and loses them after the
                                // second.
                                if (!Items.Any(i => i.MonitorItemOwnerId.Equals(atomId)))
                                {
                                    var atom = ServiceManager.Instance.GetService<IAlgoCntrFlowService>().GetAtom(atomId);
                                    if (atom != null)
                                    {
                                        AtomUnregisterEvents(atom);
                                        _monitoredAtoms.Remove(atom);
                                    }
                                }
                            }
                        }
                    }
                }

                if (e.AddedItems != null)
                {
                    foreach (var item in e.AddedItems)
                    {
                        var itemViewModel = new MonitorItemViewModel()
                        {
                            MonitorItemId = item.Id,
                            PropertyName = item.Name,
                            TypeName = item.Type?.Name,
                            Value = item.Value,
                            MonitorItemOwnerId = item.OwnerId,
                        };

                        if (item.ItemType is ItemType.Atom)
                        {
                            var atomId = item.OwnerId;
                            var atom = ServiceManager.Instance.GetService<IAlgoCntrFlowService>().GetAtom(atomId);
                            if (atom != null)
                            {
                                // The check runs before this row is added, so only an atom's first
                                // row registers events. A second row for the same atom in the same
                                // batch finds the first one already in Items.
                                if (!Items.Any(i => i.MonitorItemOwnerId.Equals(atomId)) )
                                {
                                    if (!_monitoredAtoms.Contains(atom))
                                    {
                                        _monitoredAtoms.Add(atom);
                                    }
                                    AtomRegisterEvents(atom);
                                }

                                // Atom rows show the atom's display name as their source.
                                itemViewModel.SourceName = atom.DisplayName;
                            }
                            else
                            {
                                // An unknown atom skips only this item; later added items in this
                                // batch are still shown.
                                continue;
                            }
                        }
                        else if (item.ItemType is ItemType.Variable)
                        {
                            // Variable rows get a translated label; rows of other item types keep
                            // SourceName unset.
                            itemViewModel.SourceName = TranslateHelper.GetTranslation("Toolbar.OpenVariable", false);
                        }

                        // Rows are added one at a time in the order of the event's added items.
                        Add(itemViewModel);
                    }
                }
            });
        }
       
        #endregion base

    }
}
