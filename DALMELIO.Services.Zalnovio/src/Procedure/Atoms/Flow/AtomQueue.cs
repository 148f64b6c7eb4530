/*
 * Merges several incoming flows into one. It watches each flow's source atom, and when one of them
 * ends in Done or Fail it looks up that atom's flow in the AtomQueueSetting, copies the flow's
 * data values into its own output items by name, and triggers itself. Refresh pulls the owning
 * page's current flow nodes into the setting, and the setting's FlowsChanged and DatasChanged
 * events keep source subscriptions and output items in step. OnAdded and OnDeleted attach and
 * detach these handlers, and Validate refreshes before checking every flow's data references.
 */
using System.Collections.Generic;
using System.Linq;

using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Signal;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Flow
{
    public class AtomQueue : SignalAtomBase, IAtomFlowQueue, System.IDisposable
    {
        /// <summary>
        /// Atoms whose StatusChanged this queue handles, each at most once. OnDeleted unsubscribes
        /// but keeps the entries, so OnAdded can subscribe them again.
        /// </summary>
        private readonly List<IAtom> _sourceAtoms;
        private FlowInfo _currentFlow;
        private IAtom _trigAtom;

        /// <summary>
        /// Both locks are static, so access to CurrentFlow and TrigAtom is serialized across all
        /// AtomQueue instances, not only within this one.
        /// </summary>
        private static readonly object LockFlow = new object();
        private static readonly object LockAtom = new object();

        public IFlowInfo CurrentFlow
        {
            get
            {
                lock (LockFlow)
                {
                    return _currentFlow;
                }
            }
            // A null assignment is ignored, so the property keeps its last non-null flow.
            private set
            {
                lock (LockFlow)
                {
                    if (value != null)
                    {
                        _currentFlow = (FlowInfo)value;
                    }
                }
            }
        }

        private IAtom TrigAtom
        {
            get
            {
                lock (LockAtom)
                {
                    return _trigAtom;
                }
            }
            set
            {
                lock (LockAtom)
                {
                    if (value != null)
                    {
                        _trigAtom = value;
                    }
                }
            }
        }

        public List<IAtom> SourceAtoms
        {
            get { return _sourceAtoms; }
        }

        /// <summary>
        /// Reports false to the base class; Validate instead checks each flow's atom references
        /// against FlowPage.GetQueueAvailableAtoms.
        /// </summary>
        protected override bool ValidateAvailableAtoms
        {
            get { return false; }
        }

        public AtomQueue()
        {
            _sourceAtoms = new List<IAtom>();
        }

        #region Method

        /// <summary>
        /// If this atom is not on any FlowPage, nothing changes. UpdateNodes must run before
        /// UpdateBranchNodes, because the latter only touches nodes that already have a flow, and
        /// it registers their atoms as sources.
        /// </summary>
        public void Refresh()
        {
            FlowPage flowPage = ServiceManager.Instance.GetService<IFlowPageService>().FlowPageSet.GetOwnerPage(this) as FlowPage;
            if (flowPage == null)
                return;

            var nodes = flowPage.GetFlowNodes(this);
            AtomQueueSetting setting = Setting as AtomQueueSetting;
            setting.UpdateNodes(nodes);
            setting.UpdateBranchNodes(nodes, RegisterSourceAtom);
        }

        private void RegisterSourceAtom(IAtom atom)
        {
            if (atom != null && ! _sourceAtoms.Contains(atom))
            {
                _sourceAtoms.Add(atom);
                atom.StatusChanged += OnStatusChanged;
            }
        }

        private void UnRegisterSourceAtom(IAtom atom)
        {
            if (atom != null && _sourceAtoms.Contains(atom))
            {
                _sourceAtoms.Remove(atom);
                atom.StatusChanged -= OnStatusChanged;
            }
        }

        private readonly object _lock = new object();

        /// <summary>
        /// Only the final states Done and Fail advance the queue, and nothing happens while this
        /// atom is disabled.
        /// </summary>
        private void OnStatusChanged(object sender, System.EventArgs e)
        {
            if (! IsEnabled)
                return;

            var atom = (IAtom)sender;
            if (atom.Status == AtomStatus.Done || atom.Status == AtomStatus.Fail)
            {
                // The per-instance lock stops a second finishing source from interleaving its flow
                // lookup, output writes and trigger with this one.
                lock (_lock)
                {
                    TrigAtom = atom;

                    if (TrigAtom != null)
                    {
                        var setting = (AtomQueueSetting)Setting;

                        // The flow is matched by its atom's Id, not by the flow Id. If nothing
                        // matches, the setter drops the null and the previous flow stays current.
                        CurrentFlow = setting.Flows.FirstOrDefault(x => x.Atom.Id == TrigAtom.Id);
                        if (CurrentFlow != null)
                        {
                            foreach (var item in ((FlowInfo)CurrentFlow).Datas)
                            {
                                OutputItems.SetValueByName(item.Name, setting.GetReferencedData(item.Data));
                            }
                        }
                    }

                    // A finished while-end source triggers the queue only when its Start exists
                    // and is not matched. With no Start, or a matched one, the queue stays idle.
                    // Any other finishing source always triggers.
                    var whileEndAtom = TrigAtom as AtomWhileEnd;
                    if (whileEndAtom != null)
                    {
                        if (whileEndAtom.Start != null && !whileEndAtom.Start.IsMatched)
                        {
                            Trigger();
                        }
                    }
                    else
                    {
                        Trigger();
                    }
                }
            }
        }

        #endregion

        #region Override

        protected override void CreateSetting()
        {
            AtomQueueSetting setting = new AtomQueueSetting(this);
            Setting = setting;
            setting.DatasChanged += OnDatasChanged;
            setting.FlowsChanged += OnFlowsChanged;
        }

        public override void OnDeleted()
        {
            ((AtomQueueSetting)Setting).DatasChanged -= OnDatasChanged;
            ((AtomQueueSetting)Setting).FlowsChanged -= OnFlowsChanged;

            foreach (var atom in _sourceAtoms)
            {
                atom.StatusChanged -= OnStatusChanged;
            }

            base.OnDeleted();
        }

        /// <summary>
        /// Each handler is removed before it is added, so repeated OnAdded calls leave exactly one
        /// subscription per event and per source atom.
        /// </summary>
        public override void OnAdded()
        {
            ((AtomQueueSetting)Setting).DatasChanged -= OnDatasChanged;
            ((AtomQueueSetting)Setting).FlowsChanged -= OnFlowsChanged;

            ((AtomQueueSetting)Setting).DatasChanged += OnDatasChanged;
            ((AtomQueueSetting)Setting).FlowsChanged += OnFlowsChanged;

            foreach (var atom in _sourceAtoms)
            {
                atom.StatusChanged -= OnStatusChanged;
                atom.StatusChanged += OnStatusChanged;
            }

            base.OnAdded();
        }

        public void Dispose()
        {
            OnDeleted();
        }

        /// <summary>
        /// Matches outputs by name. An added name that already has an output is skipped, and a
        /// removed name with no output is ignored.
        /// </summary>
        private void OnDatasChanged(object sender, CollectionChangedArgs<DataItemInfo> e)
        {
            foreach (var addedItem in e.AddedItems)
            {
                if (OutputItems.GetItemByName(addedItem.Name) == null)
                {
                    AddOutputItem(addedItem.Name, true, addedItem.Data.Type);
                }
            }

            foreach (var removedItem in e.RemovedItems)
            {
                var item = OutputItems.GetItemByName(removedItem.Name);
                if (item != null)
                {
                    RemoveOutputItem(item.Id);
                }
            }
        }

        /// <summary>
        /// The output named after the data item is expected to exist, because OnDatasChanged
        /// created it.
        /// </summary>
        internal void ChangeOutputType(RefInputItem data)
        {
            ChangeOutputItemType(OutputItems.GetItemByName(data.Name).Id, data.Type);
        }

        internal void ChangeOutputName(string oldName, string newName)
        {
            var item = OutputItems.GetItemByName(oldName);
            if (item != null)
            {
                RenameOutputItem(item.Id, newName);
            }
        }

        private void OnFlowsChanged(object sender, CollectionChangedArgs<FlowInfo> e)
        {
            foreach (var addedItem in e.AddedItems)
            {
                RegisterSourceAtom(addedItem.Atom);
            }

            foreach (var removedItem in e.RemovedItems)
            {
                UnRegisterSourceAtom(removedItem.Atom);
            }
        }

        /// <summary>
        /// The copy also receives this setting's cached flows, so flows now off the page can still
        /// be restored in the clone. The same FlowInfo objects are shared, not copied.
        /// </summary>
        public override IAtom Clone()
        {
            var atom = new AtomQueue();
            DoClone(atom);

            AtomQueueSetting setting = (AtomQueueSetting)Setting;
            ((AtomQueueSetting)atom.Setting).CopyCache(setting._cacheFlowInfos);
            
            return atom;
        }

        #endregion

        /// <summary>
        /// New flows clone the first flow's data, so Flows[0] stands for the data names in use.
        /// With no flows, any name is allowed.
        /// </summary>
        public bool CanRename(string newName)
        {
            AtomQueueSetting setting = (AtomQueueSetting)Setting;
            if (setting.Flows.Count > 0)
            {
                if (setting.Flows[0].Datas.Any(x => x.Name == newName))
                {
                    return false;
                }
            }


            return true;
        }

        /// <summary>
        /// Refresh runs first so the checks see the page's current flows. Each failure is reported
        /// and clears noError, but checking goes on so that every message is collected.
        /// </summary>
        public override bool Validate()
        {
            Refresh();

            AtomQueueSetting setting = (AtomQueueSetting)Setting;
            var noError = base.Validate();

            foreach (var flow in setting.Flows)
            {
                if (flow.Atom != null && ! flow.Atom.IsEnabled)
                {
                    var message = string.Format(TranslateHelper.Translate("ErrorList.Build.Flow.ConnectAtomDisabled"), DisplayName, flow.Atom.DisplayName);
                    AppendBuildMessage("0x00450094", message, InfoType.Hardware);

                    noError = false;
                }
            }

            // Each data reference must be valid. Outside algorithm pages, a reference to an atom
            // must also point to one of the atoms available to the flow's source atom on its page.
            foreach (var flow in setting.Flows)
            {
                var flowPage = ServiceManager.Instance.GetService<IFlowPageService>().FlowPageSet.GetOwnerPage(flow.Atom) as FlowPage;
                var availableAtoms = FlowPage.GetQueueAvailableAtoms(flowPage, flow.Atom);

                foreach (var data in flow.Datas)
                {
                    if (!Setting.ValidateRefItem(data.Data.Item))
                    {
                        var message = string.Format(TranslateHelper.Translate("ErrorList.Build.AtomError"), DisplayName, data.Name);
                        AppendBuildMessage("0x00450095", message, InfoType.Hardware);

                        noError = false;
                    }
                    else if (flowPage is IAlgoFlow)
                    {
                        continue;
                    }
                    else
                    {
                        var refId = Setting.GetReference(data.Data.Item);
                        if (string.IsNullOrWhiteSpace(refId))
                        {
                            continue;
                        }

                        if (IDHelper.GetIdType(refId) == IdType.Atom)
                        {
                            // A reference whose parent atom id cannot be extracted is reported
                            // with the same code as one that points to an unavailable atom.
                            if (IDHelper.ExtractParentId(refId, out var atomId))
                            {
                                if (!availableAtoms.Any(x => x.Id == atomId))
                                {
                                    var message = string.Format(TranslateHelper.Translate("ErrorList.Build.AtomError"), DisplayName, data.Name);
                                    AppendBuildMessage("0x00450092", message, InfoType.Hardware);

                                    noError = false;
                                }
                            }
                            else
                            {
                                var message = string.Format(TranslateHelper.Translate("ErrorList.Build.AtomError"), DisplayName, data.Name);
                                AppendBuildMessage("0x00450092", message, InfoType.Hardware);

                                noError = false;
                            }
                        }
                    }
                }
            }

            return noError;
        }

    }
}
