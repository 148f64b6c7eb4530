/*
 * Holds the queue's per-flow data. Flows has one FlowInfo per incoming flow node, each with its
 * own clones of the data items, and Datas is the template list. Flows whose node leaves the page
 * are unregistered and parked in _cacheFlowInfos, then restored with their data if a node with the
 * same Id returns. AddData and RemoveData apply a change to the template and to every active and
 * cached flow. Each clone reports reference and name changes back to the owning AtomQueue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Flow
{
    public class AtomQueueSetting : AtomInputSettingBase
    {
        private const string SegFlows = "Flows";
        private const string SegFlow = "Flow";
        private const string SegData = "Data";
        private const string SegDataRef = "Ref";
        private const string SegId = "Id";
        private const string SegName = "Name";

        /// <summary>
        /// Receives ChangeOutputType and ChangeOutputName calls from the data item handlers.
        /// </summary>
        private readonly AtomQueue _owner;
        public NotificationList<FlowInfo> Flows { get; }
        public NotificationList<DataItemInfo> Datas { get; }

        /// <summary>
        /// AddData returns this flow's clone and reads its Id, so it must be set whenever Flows is
        /// not empty.
        /// </summary>
        public FlowInfo SelectedFlow { get; set; }

        public event CollectionChangedEventHandler<FlowInfo> FlowsChanged;
        public event CollectionChangedEventHandler<DataItemInfo> DatasChanged;

        /// <summary>
        /// Replaces the cache with the given FlowInfo objects themselves, not copies; the owning
        /// queue calls it when cloning.
        /// </summary>
        internal void CopyCache(List<FlowInfo> flows)
        {
            _cacheFlowInfos.Clear();
            foreach (FlowInfo info in flows)
            {
                _cacheFlowInfos.Add(info);
            }
        }

        /// <summary>
        /// Flows whose node is no longer on the page, kept with their data so UpdateNodes can bring
        /// them back by Id.
        /// </summary>
        internal List<FlowInfo> _cacheFlowInfos = new List<FlowInfo>();

        public AtomQueueSetting(AtomQueue owner)
        {
            _owner = owner;
            Flows = new NotificationList<FlowInfo>(OnFlowsChanged);
            Datas = new NotificationList<DataItemInfo>(OnDatasChanged);
        }

        #region Method

        /// <summary>
        /// Works in two passes. First, each node without a flow either gets its cached flow back,
        /// reattached to the node's atom with handlers rehooked, or gets a new flow whose data are
        /// cloned from Flows[0], or from Datas when there are no flows. Second, any flow whose Id
        /// is missing from nodes is cached, unregistered and removed. Example: flows A and B with
        /// nodes B and C leave flows B and C, with A in the cache.
        /// </summary>
        public void UpdateNodes(IList<IAtomFlowPairInfo> nodes)
        {
            foreach (var node in nodes)
            {
                if (Flows.Any(x => x.Id == node.Id))
                {
                    continue;
                }

                var f = _cacheFlowInfos.FirstOrDefault(x => x.Id == node.Id);
                if (f != null)
                {
                    f.Atom = node.Atom;
                    f.Register();
                    foreach (var data in f.Datas)
                    {
                        // Removing before adding ensures a restored flow never holds a handler
                        // twice.
                        data.Data.RefItemChanged -= Data_RefItemChanged;
                        data.Data.NameChanged -= Data_NameChanged;
                        data.Data.RefItemChanged += Data_RefItemChanged;
                        data.Data.NameChanged += Data_NameChanged;
                    }
                    Flows.Add(f);
                    _cacheFlowInfos.Remove(f);
                    continue;
                }

                f = new FlowInfo(node.Signal, node.Atom){Id = node.Id};

                if (Flows.Count > 0)
                {
                    foreach (var item in Flows[0].Datas)
                    {
                        var data = item.Clone();
                        data.Data.RefItemChanged += Data_RefItemChanged;
                        data.Data.NameChanged += Data_NameChanged;
                        f.Datas.Add(data);
                    }
                }
                else
                {
                    foreach (var item in Datas)
                    {
                        var data = item.Clone();
                        data.Data.RefItemChanged += Data_RefItemChanged;
                        data.Data.NameChanged += Data_NameChanged;
                        f.Datas.Add(data);
                    }
                }

                f.Register();
                Flows.Add(f);
            }

            var toBeRemovedFlows = new List<FlowInfo>();
            foreach (var flow in Flows)
            {
                if (nodes.All(x => x.Id != flow.Id))
                {
                    if (!_cacheFlowInfos.Contains(flow))
                    {
                        _cacheFlowInfos.Add(flow);
                    }
                    flow.UnRegister();
                    toBeRemovedFlows.Add(flow);
                }
            }
            Flows.RemoveRange(toBeRemovedFlows);
        }
        /// <summary>
        /// Reads each flow Id as three underscore-separated parts, where the first two form the
        /// source atom id, so every flow Id needs at least three parts. Example: with old Id A_1
        /// and new Id B_7, flow A_1_2 becomes B_7_2 and takes the new atom's display name. Flows of
        /// other atoms keep their Ids.
        /// </summary>
        public void UpdateFlowInfo(IAtom oldAtom, IAtom newAtom)
        {
            var oldAtomId = oldAtom.Id;
            var newAtomId = newAtom.Id;
            var newAtomDisplayName = newAtom.DisplayName;
            foreach (var flow in Flows)
            {
                var flowAtomId = flow.Id.Split('_');
                var oldSubId = flowAtomId[0]+"_"+flowAtomId[1];
                var newSubId = newAtomId +"_"+ flowAtomId[2];
                if (oldSubId == oldAtomId)
                {
                    flow.Id = newSubId;
                    flow.Name = newAtomDisplayName;
                }
            }
        }

        /// <summary>
        /// Expects UpdateNodes to have run. For each node that has a flow, it refreshes the flow's
        /// branch signal and atom, then hands the atom to action, which AtomQueue uses to register
        /// it as a source.
        /// </summary>
        public void UpdateBranchNodes(IList<IAtomFlowPairInfo> nodes, Action<IAtom> action)
        {
            foreach (var node in nodes)
            {
                var flow = Flows.FirstOrDefault(x => x.Id == node.Id);
                if (flow != null)
                {
                    flow.UpdateBranchNode(node.Signal, node.Atom);
                    action(node.Atom);
                }
            }
        }

        private void OnFlowsChanged(object sender, CollectionChangedArgs<FlowInfo> e)
        {
            FlowsChanged?.Invoke(this, e);
        }

        private void OnDatasChanged(object sender, CollectionChangedArgs<DataItemInfo> e)
        {
            DatasChanged?.Invoke(this, e);
        }

        /// <summary>
        /// The template entry gets the first free id from GetId and the given type. Then every
        /// active and cached flow receives its own clone with handlers hooked, so restored flows
        /// keep the same columns. Returns the clone in SelectedFlow, or null when there are no
        /// active flows.
        /// </summary>
        public RefInputItem AddData(Type type = null)
        {
            RefInputItem result = null;

            var refId = GetId();
            var data = new DataItemInfo(this){Id = refId};
            data.Initialize(type);
            Datas.Add(data);
            foreach (var flow in Flows)
            {
                var d = data.Clone();
                d.Data.RefItemChanged += Data_RefItemChanged;
                d.Data.NameChanged += Data_NameChanged;
                flow.Datas.Add(d);
                if (flow.Id == SelectedFlow.Id)
                {
                    result = d.Data;
                }
            }

            foreach (var flow in _cacheFlowInfos)
            {
                if (!Flows.Contains(flow))
                {
                    var inputData = data.Clone();
                    inputData.Data.RefItemChanged += Data_RefItemChanged;
                    inputData.Data.NameChanged += Data_NameChanged;
                    flow.Datas.Add(inputData);
                }
            }

            return result;
        }

        /// <summary>
        /// Keeps only the base sources whose key is the item id of some data in an active flow, so
        /// sources used only by cached flows are dropped.
        /// </summary>
        public override IReadOnlyDictionary<string, RefInfo> GetRefSources()
        {
            var result = new Dictionary<string, RefInfo>();
            var sourceKeys = new List<string>();

            foreach (var item in base.GetRefSources())
            {
                result.Add(item.Key, item.Value);
                sourceKeys.Add(item.Key);
            }

            var refItemIds = new List<string>();
            foreach (var flow in Flows)
            {
                foreach (var data in flow.Datas)
                {
                    refItemIds.Add(data.Data.Item.Id);
                }
            }

            foreach (var key in sourceKeys)
            {
                if (! refItemIds.Contains(key))
                {
                    result.Remove(key);
                }
            }

            return result;
        }

        private void Data_RefItemChanged(object sender, EventArgs e)
        {
            _owner.ChangeOutputType((RefInputItem) sender);
        }
        /// <summary>
        /// Renames the template entry that has the old name, then the owner's output of that name.
        /// </summary>
        private void Data_NameChanged(object sender, RefInputItemRenameEventArgs e)
        {
            var data = Datas.FirstOrDefault(x => x.Name == e.OldName);
            if (data != null)
            {
                data.Data.Name = e.NewName;
            }

            _owner.ChangeOutputName(e.OldName, e.NewName);
        }

        /// <summary>
        /// Removes by Id from the template and from every active and cached flow, unhooking each
        /// clone and releasing its reference, so no flow keeps the removed column.
        /// </summary>
        public void RemoveData(DataItemInfo info)
        {
            var data = Datas.FirstOrDefault(x => x.Id == info.Id);
            Datas.Remove(data);

            foreach (var flow in Flows)
            {
                data = flow.Datas.FirstOrDefault(x => x.Id == info.Id);
                if (data != null)
                {
                    data.Data.RefItemChanged -= Data_RefItemChanged;
                    data.Data.NameChanged -= Data_NameChanged;

                    flow.Datas.Remove(data);
                    RemoveReference(data.Data.Item);
                }
            }

            foreach (var flow in _cacheFlowInfos)
            {
                data = flow.Datas.FirstOrDefault(x => x.Id == info.Id);
                if (data != null)
                {
                    data.Data.RefItemChanged -= Data_RefItemChanged;
                    data.Data.NameChanged -= Data_NameChanged;

                    flow.Datas.Remove(data);
                    RemoveReference(data.Data.Item);
                }
            }
        }

        /// <summary>
        /// Returns the smallest i from 0 to 99 that is neither a data Id nor used in a name Data_i.
        /// Example: Ids {0} with names Data_0 and Data_1 give 2, since 0 is a used Id and 1 a used
        /// name. If all 100 are taken, it falls back to 0.
        /// </summary>
        private int GetId()
        {
            var withIds = Datas.Select(x => x.Id).ToList();

            for (int i = 0; i < 100; i++)
            {
                if ((! withIds.Contains(i)) && Datas.All(x => x.Name != $"Data_{i}"))
                {
                    return i;
                }
            }

            return 0;
        }
        #endregion

        #region Override

        public override void OnAdded()
        {
            foreach (var flow in Flows)
            {
                foreach (var data in flow.Datas)
                {
                    data.Data.RefItemChanged += Data_RefItemChanged;
                    data.Data.NameChanged += Data_NameChanged;
                }
                flow.Register();
            }

            foreach (var flow in _cacheFlowInfos)
            {
                foreach (var data in flow.Datas)
                {
                    data.Data.RefItemChanged -= Data_RefItemChanged;
                    data.Data.NameChanged -= Data_NameChanged;
                }

                flow.Register();
            }

            base.OnAdded();
        }

        /// <summary>
        /// Detaches the handlers and registrations that OnAdded and UpdateNodes set up, for both
        /// active and cached flows.
        /// </summary>
        public override void OnDeleted()
        {
            foreach (var flow in Flows)
            {
                foreach (var data in flow.Datas)
                {
                    data.Data.RefItemChanged -= Data_RefItemChanged;
                    data.Data.NameChanged -= Data_NameChanged;
                }

                flow.UnRegister();
            }

            foreach (var flow in _cacheFlowInfos)
            {
                foreach (var data in flow.Datas)
                {
                    data.Data.RefItemChanged -= Data_RefItemChanged;
                    data.Data.NameChanged -= Data_NameChanged;
                }

                flow.UnRegister();
            }
            base.OnDeleted();
        }

        /// <summary>
        /// Expects a Flows element whose flow children hold Data elements, each with a Ref element
        /// that wraps a RefInputItem. Flow atoms are not set here. Datas is rebuilt as clones of
        /// the first flow's data, so it stays empty when no flows were saved.
        /// </summary>
        protected override void DoDeserialize(XElement ele)
        {
            foreach (var f in ele.Element(SegFlows).Elements())
            {
                FlowInfo flow = new FlowInfo();
                flow.Id = XmlHelper.GetAttributeValue(f, SegId, string.Empty);
                flow.Name = XmlHelper.GetAttributeValue(f, SegName, string.Empty);

                foreach (var d in f.Elements(SegData))
                {
                    DataItemInfo data = new DataItemInfo(this);
                    data.Id = XmlHelper.GetAttributeValue(d, SegId, 0);
                    data.Data = CreateRefInputItem(d.Element(SegDataRef).Element(nameof(RefInputItem)));
                    data.Data.RefItemChanged += Data_RefItemChanged;
                    data.Data.NameChanged += Data_NameChanged;

                    flow.Datas.Add(data);
                }

                Flows.Add(flow);
            }

            if (Flows.Count > 0)
            {
                foreach (var item in Flows[0].Datas)
                {
                    Datas.Add(item.Clone());
                }
            }
        }

        /// <summary>
        /// Writes only the active flows, with each data item's Id, Name and serialized ref item.
        /// Cached flows and the Datas template are not saved; Datas is rebuilt from the first flow
        /// on load.
        /// </summary>
        protected override XElement DoSerialize()
        {
            XElement root = new XElement(SegSetting);

            XElement flowsEle = new XElement(SegFlows);
            foreach (var flow in Flows)
            {
                XElement flowEle = new XElement(SegFlow);
                flowEle.SetAttributeValue(SegId, flow.Id);
                flowEle.SetAttributeValue(SegName, flow.Name);

                foreach (var data in flow.Datas)
                {
                    XElement dataEle = new XElement(SegData);
                    dataEle.SetAttributeValue(SegId, data.Id);
                    dataEle.SetAttributeValue(SegName, data.Name);

                    dataEle.Add(new XElement(SegDataRef, data.Data.Serialize()));

                    flowEle.Add(dataEle);
                }

                flowsEle.Add(flowEle);
            }

            root.Add(flowsEle);

            return root;
        }
        #endregion
    }
}
