/*
 * Keeps a filterable list of monitor rows in step with the monitor service's watched items, and
 * keeps each row's source name, property name, type and value current. The view model listens to
 * every flow page's atom collection, to the monitor service and to the variable service. When a
 * watched item belongs to an atom, it also subscribes to that atom's status, data-item and rename
 * events and records the atom in _monitoredAtoms. Removing atoms from a page only asks the service
 * to unmonitor their items, so row removal is left to OnMonitoredItemChanged. OnClean detaches
 * everything that RegisterEvents and the atom hooks attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Utilities;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Recipe;
using DALMELIO.Models.Base.Specific.Variable;

namespace DALMELIO.Presentation.ViewModels.View
{
    public class MonitorViewModel : ViewExplorerViewModelBase<MonitorItemViewModel>
    {
        /// <summary>
        /// Atoms whose events are hooked because they own at least one row; OnClean walks this list
        /// to unsubscribe them before clearing it.
        /// </summary>
        protected List<IAtom> _monitoredAtoms = new List<IAtom>();

        /// <summary>
        /// Resolved once when the object is created, so the -= calls in OnClean detach from the
        /// same service instances that RegisterEvents attached to.
        /// </summary>
        protected IMonitorService _monitorService = ServiceManager.Instance.GetService<IMonitorService>();
        protected IVariableService _variableService = ServiceManager.Instance.GetService<IVariableService>();

        public MonitorViewModel(string name) : base(name)
        {
            // RegisterEvents is virtual and runs here, so an override executes before any derived
            // constructor body.
            RegisterEvents();
        }

        /// <summary>
        /// Matching is a case-insensitive substring test done by upper-casing both sides, e.g.
        /// filter "temp" matches SourceName "Temperature" because "TEMPERATURE" contains "TEMP". An
        /// empty filter accepts everything, null row fields count as no match, and non-row objects
        /// are rejected once a filter is set.
        /// </summary>
        public override bool IsMatchCondition(object obj)
        {
            if (string.IsNullOrEmpty(FilterCondition))
            {
                return true;
            }
            else if (obj is MonitorItemViewModel item)
            {
                var condition = FilterCondition.ToUpper();
                return (item.SourceName?.ToUpper().Contains(condition) ?? false)

                     || (item.PropertyName?.ToUpper().Contains(condition) ?? false)

                     || (item.TypeName?.ToUpper().Contains(condition) ?? false);
            };

            return false;
        }

        /// <summary>
        /// Each += is preceded by -= so calling this again does not double-subscribe. Only pages
        /// present in ChildPages at call time are hooked here; pages inside group atoms are hooked
        /// later, when OnCurrentPageAtomsChanged sees those groups added.
        /// </summary>
        public virtual void RegisterEvents()
        {
            ServiceManager.Instance.GetService<IFlowPageService>().FlowPageSet.ChildPages.ForEach(p =>
            {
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
            base.OnClean();

            ServiceManager.Instance.GetService<IFlowPageService>().FlowPageSet.ChildPages.ForEach(p =>
            {
                p.AtomsChanged -= OnCurrentPageAtomsChanged;
            });
            _monitorService.MonitoredItemChanged -= OnMonitoredItemChanged;
            _variableService.VariableChanged -= OnVariableServiceVariableChanged;

            // Unsubscribing has to happen before Clear, since afterwards there is no reference
            // left to detach from.
            foreach (var atom in _monitoredAtoms)
            {
                AtomUnregisterEvents(atom);
            }

            _monitoredAtoms.Clear();
        }

        protected void AtomUnregisterEvents(IAtom atom)
        {
            if (atom != null)
            {
                atom.StatusChanged -= OnAtomStatusChanged;
                atom.DataItemChanged -= OnAtomOutputItemChanged;
                atom.DisplayNameChanged -= OnCurrentAtomRenamed;
            }
        }

        /// <summary>
        /// The -= before each += makes registration idempotent, so an atom can be registered more
        /// than once without its handlers firing twice.
        /// </summary>
        protected void AtomRegisterEvents(IAtom atom)
        {
            if (atom != null)
            {
                atom.StatusChanged -= OnAtomStatusChanged;
                atom.StatusChanged += OnAtomStatusChanged;

                atom.DataItemChanged -= OnAtomOutputItemChanged;
                atom.DataItemChanged += OnAtomOutputItemChanged;

                atom.DisplayNameChanged -= OnCurrentAtomRenamed;
                atom.DisplayNameChanged += OnCurrentAtomRenamed;
            }
        }

        /// <summary>
        /// When a group atom is added, its inner page is hooked so that atoms placed inside the
        /// group are tracked too. When an item is removed, the same check runs first for each atom
        /// on a removed group's inner page and then for the removed item itself: if it owns rows,
        /// its events are detached and every owned item is unmonitored.
        /// </summary>
        protected void OnCurrentPageAtomsChanged(object sender, CollectionChangedArgs<IAtom> e)
        {
            if (e.AddedItems != null)
            {
                foreach (var item in e.AddedItems)
                {
                    if (item is IAtomGroup ga)
                    {
                        var flowPage = ga.GetGroupFlowPage();

                        flowPage.AtomsChanged -= OnCurrentPageAtomsChanged;
                        flowPage.AtomsChanged += OnCurrentPageAtomsChanged;
                    }
                }
            }
            

            if (e.RemovedItems != null)
            {
                foreach (var item in e.RemovedItems)
                {
                    if (item is IAtomGroup g)
                    {
                        var flowPage = g.GetGroupFlowPage();

                        flowPage.AtomsChanged -= OnCurrentPageAtomsChanged;

                        foreach (var atom in flowPage.Atoms)
                        {
                            // ToList snapshots the matching rows, so the loop does not enumerate
                            // Items directly while items are being unmonitored.
                            var atomMonitorItems = this.Items.Where(i => i.MonitorItemOwnerId.Equals(atom.Id)).ToList();
                            if (atomMonitorItems.Any())
                            {
                                AtomUnregisterEvents(atom);
                                foreach (var atomMonitorItem in atomMonitorItems)
                                {
                                    _monitorService.UnmonitorItem(atomMonitorItem.MonitorItemId);
                                }
                            }
                        }
                    }

                    var itemMonitorItems = this.Items.Where(i => i.MonitorItemOwnerId.Equals(item.Id)).ToList();
                    if (itemMonitorItems.Any())
                    {
                        AtomUnregisterEvents(item);
                        foreach (var itemMonitorItem in itemMonitorItems)
                        {
                            _monitorService.UnmonitorItem(itemMonitorItem.MonitorItemId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Work is marshalled onto the main dispatcher because Items backs the UI, and removals are
        /// handled before additions. An atom's hooks stay until its last row goes. For example, if
        /// atom A owns rows r1 and r2, removing r1 keeps A hooked, and removing r2 detaches A and
        /// drops it from _monitoredAtoms.
        /// </summary>
        protected virtual void OnMonitoredItemChanged(object sender, CollectionChangedArgs<IMonitorItem> e)
        {
            ServiceManager.MainDispatcher.Invoke(() =>
            {
                if (e.RemovedItems != null)
                {
                    foreach (var item in e.RemovedItems)
                    {
                        var itemViewModel = this.Items.FirstOrDefault(i => i.MonitorItemId == item.Id);
                        if (itemViewModel != null)
                        {
                            this.Remove(itemViewModel);

                            if (item.ItemType == ItemType.Atom)
                            {
                                string atomId = item.OwnerId;
                                if (!Items.Any(i => i.MonitorItemOwnerId.Equals(atomId)))
                                {
                                    var atom = ServiceManager.Instance.GetService<IFlowPageService>().FlowPageSet.GetAtom(atomId);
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
                        var monitorItem = new MonitorItemViewModel()
                        {
                            MonitorItemId = item.Id,
                            PropertyName = item.Name,
                            TypeName = item.Type?.Name,
                            Value = item.Value,
                            MonitorItemOwnerId = item.OwnerId
                        };

                        // The owner is looked up in the flow page set first, with the algorithm
                        // container flow service as a fallback; if neither finds it, the row is
                        // still added with no SourceName.
                        if (item.ItemType == ItemType.Atom)
                        {
                            string atomId = item.OwnerId;
                            var atom = ServiceManager.Instance.GetService<IFlowPageService>().FlowPageSet.GetAtom(atomId);
                            if (atom == null)
                            {
                                atom = ServiceManager.Instance.GetService<IAlgoCntrFlowService>().GetAtom(atomId);
                            }

                            if (atom != null)
                            {
                                // This check runs before base.Add below, so the new row is not yet
                                // counted and hooks are attached only for the owner's first row.
                                if (!Items.Any(i => i.MonitorItemOwnerId.Equals(atomId)))
                                {
                                    if (!_monitoredAtoms.Contains(atom))
                                    {
                                        _monitoredAtoms.Add(atom);
                                    }
                                    AtomRegisterEvents(atom);
                                }
                                monitorItem.SourceName = atom.DisplayName;
                            }
                        }
                        else if (item.ItemType == ItemType.Variable)
                        {
                            // Variable rows get a translated label as their source, while other
                            // item types leave SourceName unset.
                            monitorItem.SourceName = TranslateHelper.GetTranslation("Toolbar.OpenVariable");
                        }
                        base.Add(monitorItem);
                    }
                }
            });
        }

        /// <summary>
        /// Unlike OnMonitoredItemChanged, this handler updates rows on the thread that raises the
        /// event, without going through the dispatcher. The row is found by matching its
        /// MonitorItemId to the variable's Id, and change modes other than the four below are
        /// ignored.
        /// </summary>
        protected void OnVariableServiceVariableChanged(object sender, DataItemEventArgs e)
        {
            var v = e.Source as IVariableItem;
            var monitorItem = this.Items.FirstOrDefault(i => i.MonitorItemId.Equals(v.Id));
            if (monitorItem != null)
            {
                if (e.ChangeMode == DataItemChangeMode.Removed)
                {
                    this.Remove(monitorItem);
                }
                else if (e.ChangeMode == DataItemChangeMode.Renamed)
                {
                    monitorItem.PropertyName = v.Name;
                }
                else if (e.ChangeMode == DataItemChangeMode.ValueChanged)
                {
                    monitorItem.Value = v.Value;
                }
                else if (e.ChangeMode == DataItemChangeMode.TypeChanged)
                {
                    monitorItem.TypeName = v.Type.Name;
                }
            }
        }

        /// <summary>
        /// Row values for this atom are refreshed only once it settles in Pass, Fail or Idle. Any
        /// other status leaves the previous values showing.
        /// </summary>
        private void OnAtomStatusChanged(object sender, EventArgs e)
        {
            var runAtom = sender as IAtom;

            foreach (MonitorItemViewModel item in Items.Where(it => it.MonitorItemOwnerId.Equals(runAtom.Id)))
            {
                var status = runAtom.Status;

                if (status == AtomStatus.Running)
                {
                    continue;
                }

                if (!(status == AtomStatus.Pass || status == AtomStatus.Fail || status == AtomStatus.Idle))
                {
                    continue;
                }

                // Common result items are searched first, then output items. The IDataItem cast
                // gives both sides of ?? one type, and a row whose id is in neither collection
                // keeps its old value.
                var outputItem = (IDataItem)runAtom.CommonResultItems.GetItemById(item.MonitorItemId)
                              ?? runAtom.OutputItems.GetItemById(item.MonitorItemId);
                if (outputItem != null)
                {
                    item.Value = outputItem.Value;
                }
            }
        }

        /// <summary>
        /// Handles only removal, type changes and renames. Value updates for atom-owned rows arrive
        /// through OnAtomStatusChanged instead.
        /// </summary>
        private void OnAtomOutputItemChanged(object sender, DataItemEventArgs e)
        {
            if (e.ChangeMode == DataItemChangeMode.Removed)
            {
                this.Remove(Items.FirstOrDefault(item => e.Source.Id.Equals(item.MonitorItemId)));
            }
            else if (e.ChangeMode == DataItemChangeMode.TypeChanged)
            {
                var item = Items.FirstOrDefault(it => e.Source.Id.Equals(it.MonitorItemId));
                if (item != null)
                {
                    item.TypeName = (e.NewValue as Type).Name;
                }
            }
            else if (e.ChangeMode == DataItemChangeMode.Renamed)
            {
                var item = Items.FirstOrDefault(it => e.Source.Id.Equals(it.MonitorItemId));
                if (item != null)
                {
                    item.PropertyName = e.NewValue?.ToString();
                }
            }
        }

        /// <summary>
        /// Every row owned by the renamed atom gets the new display name as its SourceName.
        /// </summary>
        private void OnCurrentAtomRenamed(object sender, ValueChangedEventArgs<string> e)
        {
            if (sender is IAtom atom)
            {
                foreach (var item in this.Items)
                {
                    if (item.MonitorItemOwnerId.Equals(atom.Id))
                    {
                        item.SourceName = e.NewValue?.ToString();
                    }
                }
            }
        }
    }
}
