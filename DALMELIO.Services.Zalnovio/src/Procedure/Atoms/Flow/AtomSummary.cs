/*
 * Waits for a set of source atoms, taken from the owning flow page's flow nodes, to report Finish
 * or Skip, and once every tracked one counts as finished it resets their tracked statuses to
 * Unknown and calls Trigger. Its output items follow the setting's Datas list: DatasChanged adds
 * or removes outputs by name, and the setting calls ChangeOutputName and ChangeOutputType when an
 * entry is renamed or re-pointed. When a source atom changes status and belongs to a process unit,
 * referenced values whose parent id lies in that unit are stored in _cacheData, and DoRun writes
 * these stored values to the outputs in place of live ones. An optional boolean trigger item,
 * bound by UpdateTriggerDataRegister, resets the tracked statuses on a false-to-true edge. Refresh
 * must run to fill the source list, and one static lock, shared by every instance, guards the
 * statuses, the source list and the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Signal;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Flow
{
    /// <summary>
    /// 汇总。
    /// </summary>
    public class AtomSummary : SignalAtomBase, IAtomFlowSummary
    {
        /// <summary>
        /// Atoms whose StatusChanged this summary listens to; rebuilt only by Refresh.
        /// </summary>
        private readonly List<IAtom> _sourceAtoms;
        /// <summary>
        /// Per-source state; only Unknown or Finish are ever written, and the summary fires when
        /// all values are Finish.
        /// </summary>
        private readonly Dictionary<IAtom, AtomStatus> _atomStatuses;
        /// <summary>
        /// Bound reset signal; null when reset is disabled, the referenced item was not found, or
        /// the item was removed.
        /// </summary>
        private IDataItem _triggerDataitem;

        /// <summary>
        /// 源原子节点。
        /// </summary>
        public List<IAtom> SourceAtoms => _sourceAtoms;

        /// <summary>
        /// Static, so status handling in all AtomSummary instances is serialized on one monitor,
        /// not per instance.
        /// </summary>
        private static readonly object _lock = new object();
        /// <summary>
        /// Values captured at status-change time, keyed by the reference id returned by
        /// setting.GetReference.
        /// </summary>
        private readonly Dictionary<string, object> _cacheData = new Dictionary<string, object>();

        /// <summary>
        /// 构造函数。
        /// </summary>
        public AtomSummary()
        {
            _sourceAtoms = new List<IAtom>();
            _atomStatuses = new Dictionary<IAtom, AtomStatus>();
        }

        /// <summary>
        /// 创建设置对象。
        /// </summary>
        protected override void CreateSetting()
        {
            var setting = new AtomSummarySetting(this);
            Setting = setting;
            // Keeps the outputs in step with Datas from the moment the setting exists.
            setting.DatasChanged += OnDatasChanged;
        }

        /// <summary>
        /// Matches by name: an added entry gets an output only if no output has that name yet, so
        /// re-adding an existing name creates no duplicate; a removed entry drops the output of the
        /// same name, if any.
        /// </summary>
        private void OnDatasChanged(object sender, Core.Collections.CollectionChangedArgs<DataItemInfo> e)
        {
            foreach (var item in e.AddedItems)
            {
                if (OutputItems.GetItemByName(item.Name) is null)
                {
                    AddOutputItem(item.Name, true, item.Data.Type);
                }
            }

            foreach (var item in e.RemovedItems)
            {
                var output = OutputItems.GetItemByName(item.Name);
                if (output is not null)
                {
                    RemoveOutputItem(output.Id);
                }
            }
        }

        internal void ChangeOutputType(RefInputItem data)
        {
            // Requires an output named after data to exist, because the lookup result is
            // dereferenced directly.
            ChangeOutputItemType(OutputItems.GetItemByName(data.Name).Id, data.Type);
        }

        internal void ChangeOutputName(string oldName, string newName)
        {
            var output = OutputItems.GetItemByName(oldName);
            if (output is not null)
            {
                RenameOutputItem(output.Id, newName);
            }
        }

        /// <summary>
        /// 删除。
        /// </summary>
        public override void OnDeleted()
        {
            var setting = (AtomSummarySetting)Setting;
            // Only the DatasChanged subscription is dropped here; the cache is emptied so stale
            // captured values are not reused if the atom is added back.
            setting.DatasChanged -= OnDatasChanged;
            _cacheData.Clear();
            base.OnDeleted();
        }

        /// <summary>
        /// 添加。
        /// </summary>
        public override void OnAdded()
        {
            var setting = (AtomSummarySetting)Setting;
            // Removing before adding keeps exactly one subscription even though CreateSetting
            // already subscribed or OnAdded runs more than once.
            setting.DatasChanged -= OnDatasChanged;
            setting.DatasChanged += OnDatasChanged;
            base.OnAdded();
        }

        /// <summary>
        /// 开始执行。
        /// </summary>
        protected override AtomStatus DoRun()
        {
            lock (_lock)
            {
                var setting = (AtomSummarySetting)Setting;
                // For each entry, a value captured in _cacheData under its reference id wins;
                // entries with no reference id or no capture fall back to the live referenced
                // value.
                foreach (var item in setting.Datas)
                {
                    var id = setting.GetReference(item.Data.Item);
                    if (id is not null && _cacheData.ContainsKey(id))
                    {
                        OutputItems.SetValueByName(item.Name, _cacheData[id]);
                    }
                    else
                    {
                        OutputItems.SetValueByName(item.Name, setting.GetReferencedData(item.Data));
                    }
                }
            }

            // Outputs are filled before the base run so they are already set when it proceeds.
            return base.DoRun();
        }

        /// <summary>
        /// 复制对象。
        /// </summary>
        public override IAtom Clone()
        {
            var atom = new AtomSummary();
            DoClone(atom);
            return atom;
        }

        /// <summary>
        /// 刷新。
        /// </summary>
        public void Refresh()
        {
            lock (_lock)
            {
                // If the page cannot be found, the previous source list and subscriptions stay as
                // they are.
                if (ServiceManager.Instance.GetService<IFlowPageService>().FlowPageSet.GetOwnerPage(this) is FlowPage page)
                {
                    var pairs = page.GetFlowNodes(this);
                    foreach (var atom in _sourceAtoms)
                    {
                        // Old sources are unsubscribed before the lists are cleared, so no handler
                        // remains on atoms that are no longer flow nodes.
                        atom.StatusChanged -= OnStatusChanged;
                        _atomStatuses[atom] = AtomStatus.Unknown;
                    }

                    _sourceAtoms.Clear();
                    _atomStatuses.Clear();
                    // Dictionary.Add throws if the same atom appears twice in pairs, so each
                    // flow-node atom is expected once.
                    foreach (var pair in pairs)
                    {
                        _sourceAtoms.Add(pair.Atom);
                        _atomStatuses.Add(pair.Atom, AtomStatus.Unknown);
                        pair.Atom.StatusChanged += OnStatusChanged;
                    }
                }
            }
        }

        private void OnTriggerDataItemChanged(object sender, DataItemEventArgs e)
        {
            lock (_lock)
            {
                // Only a bool value rising from false to true resets; other changes, or non-bool
                // values, are ignored.
                if (e.ChangeMode == DataItemChangeMode.ValueChanged)
                {
                    if (e.OldValue is bool oldValue && e.NewValue is bool newValue)
                    {
                        // 由false变成true
                        if (!oldValue && newValue)
                        {
                            // 重新计算状态
                            foreach (var atom in _sourceAtoms)
                            {
                                _atomStatuses[atom] = AtomStatus.Unknown;
                            }

                            // Writing false back re-arms the signal, so the next false-to-true
                            // change resets again.
                            _triggerDataitem.SetValue(false);
                        }
                    }
                }
                else if (e.ChangeMode == DataItemChangeMode.Removed)
                {
                    // The item is gone, so the handler detaches itself and clears the field,
                    // leaving reset inactive until UpdateTriggerDataRegister runs again.
                    _triggerDataitem.DataItemChanged -= OnTriggerDataItemChanged;
                    _triggerDataitem = null;
                }
            }
        }

        private void OnStatusChanged(object sender, EventArgs e)
        {
            try
            {
                // A sender that is not an IAtom makes this cast throw, which the catch below logs.
                IAtom atom = (IAtom)sender;
                lock (_lock)
                {
                    // 如果这个原子属于之前已经执行过的流程，则不会更新状态
                    var pu = ProcessSetService.Instance.ProcessSet.ProcessUnits.FirstOrDefault(x => x.Contains(atom));
                    // Capture runs only for atoms inside a process unit, and only for entries
                    // whose reference parent id is in that same unit; other entries keep any
                    // earlier capture.
                    if (pu is not null)
                    {
                        var setting = (AtomSummarySetting)Setting;
                        foreach (var item in setting.Datas)
                        {
                            var id = setting.GetReference(item.Data.Item);
                            if (!string.IsNullOrEmpty(id))
                            {
                                IDHelper.ExtractParentId(id, out var parentId);
                                if (!string.IsNullOrEmpty(parentId) && pu.Contains(parentId))
                                {
                                    _cacheData[id] = setting.GetReferencedData(item.Data);
                                }
                            }
                        }
                    }
                }

                // Status bookkeeping is a second lock section, and Trigger is called only after
                // that lock is released.
                var allFinished = false;
                lock (_lock)
                {
                    // Statuses other than Finish or Skip leave the entry unchanged, so a source
                    // that already counted as finished is not set back.
                    if (atom.Status is AtomStatus.Finish or AtomStatus.Skip)
                    {
                        // A while-end counts as finished only if it has a Start that is not
                        // matched; with a null Start it never counts, so the summary cannot fire.
                        if (atom is AtomWhileEnd endAtom)
                        {
                            if (endAtom.Start is not null)
                            {
                                if (!endAtom.Start.IsMatched)
                                {
                                    _atomStatuses[atom] = AtomStatus.Finish;
                                }
                            }
                        }
                        else
                        {
                            _atomStatuses[atom] = AtomStatus.Finish;
                        }

                        // 如果所有源原子状态都为Finish
                        if (_atomStatuses.Values.All(x => x == AtomStatus.Finish))
                        {
                            // Example: sources A, B, C; A Finish and B Skip leave C Unknown; when
                            // C finishes all three are Finish, so they are reset to Unknown and
                            // Trigger fires once, starting the next round fresh.
                            allFinished = true;

                            // 重新计算状态
                            foreach (var sourceAtom in _sourceAtoms)
                            {
                                _atomStatuses[sourceAtom] = AtomStatus.Unknown;
                            }
                        }
                    }
                }

                if (allFinished)
                {
                    Trigger();
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so they do not reach the atom raising
                // StatusChanged.
                RunningLog.WriteError(VPModule.Procedure, Name, DisplayName, "0x00450096", ex.ToString());
            }
        }

        /// <summary>
        /// 释放资源。
        /// </summary>
        public void Dispose()
        {
            // Disposing behaves exactly like deletion.
            OnDeleted();
        }

        /// <summary>
        /// 是否可更改参数名称。
        /// </summary>
        /// <param name="newName">新名称。</param>
        /// <returns>是否可更改参数名称。</returns>
        public bool CanRename(string newName)
        {
            // Any existing entry with that name blocks it, including the entry being renamed to
            // its own current name.
            if (((AtomSummarySetting)Setting).Datas.Any(x => x.Name == newName))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 检查参数是否有效。
        /// </summary>
        public override bool Validate()
        {
            // Checks accumulate messages and keep going, so one call reports every problem.
            var valid = base.Validate();
            foreach (var item in _sourceAtoms)
            {
                // A disabled source would never report Finish or Skip, so the summary could not
                // complete.
                if (!item.IsEnabled)
                {
                    var message = string.Format(TranslateHelper.Translate("ErrorList.Build.Flow.ConnectAtomDisabled"), DisplayName, item.DisplayName);
                    AppendBuildMessage("0x00450097", message, InfoType.Error);
                    valid = false;
                }
            }

            var setting = (AtomSummarySetting)Setting;
            foreach (var data in setting.Datas)
            {
                if (!Setting.ValidateRefItem(data.Data.Item))
                {
                    var message = string.Format(TranslateHelper.Translate("ErrorList.Build.AtomError"), DisplayName, data.Name);
                    AppendBuildMessage("0x00450098", message, InfoType.Error);
                    valid = false;
                }
            }

            return valid;
        }

        /// <summary>
        /// Drops any previous subscription first, so repeated calls never leave two handlers or a
        /// stale item.
        /// </summary>
        public void UpdateTriggerDataRegister()
        {
            if (_triggerDataitem is not null)
            {
                _triggerDataitem.DataItemChanged -= OnTriggerDataItemChanged;
                _triggerDataitem = null;
            }

            var setting = Setting as AtomSummarySetting;
            if (setting.EnableResetStatus)
            {
                var srv = ServiceManager.Instance.GetService<IReferencedDataService>();
                // The trigger item is found by matching the reference id of ResetStatusTrigger
                // against the referenced-data service's items.
                var sourceID = setting.GetReference(setting.ResetStatusTrigger);
                _triggerDataitem = srv.Items.Where(x => x.Id == sourceID).FirstOrDefault();
                // If no item matches, reset stays inactive without error.
                if (_triggerDataitem is not null)
                {
                    _triggerDataitem.DataItemChanged += OnTriggerDataItemChanged;
                }
            }
        }
    }
}
