/*
 * Keeps the output data of a branch end, once per branch. Datas is the template list, and each
 * BranchInfo in Branches holds its own DataItemInfo for every template entry under the same Id. A
 * branch whose node disappears is moved to _cacheBranchInfos, so its references can come back if
 * the node returns. AddData and RemoveData keep the template, the active branches and the cached
 * branches in step. Changes to Datas are raised as DatasChanged, which the owner turns into output
 * items, and each branch data's rename or reference change is routed back to the owner. Only
 * Branches is written to XML, and Datas is rebuilt from the first branch when read back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Flow
{
    public class AtomBranchEndSetting : AtomInputSettingBase
    {
        /// <summary>
        /// XML element and attribute names used by DoSerialize and DoDeserialize.
        /// </summary>
        private const string SegBranches = "Branches";
        private const string SegBranch = "Branch";
        private const string SegData = "Data";
        private const string SegDataRef = "Ref";
        private const string SegId = "Id";
        private const string SegName = "Name";

        public event CollectionChangedEventHandler<BranchInfo> BranchesChanged;
        public event CollectionChangedEventHandler<DataItemInfo> DatasChanged;

        /// <summary>
        /// One entry per branch node of the owning page, matched to the node by Id.
        /// </summary>
        public NotificationList<BranchInfo> Branches { get; }
        /// <summary>
        /// Template data definitions; adding or removing entries raises DatasChanged, which adds or
        /// removes the owner's output items.
        /// </summary>
        public NotificationList<DataItemInfo> Datas { get; }

        readonly AtomBranchEnd _owner;

        /// <summary>
        /// Set from outside; AddData returns the new data item that belongs to the branch with this
        /// Id.
        /// </summary>
        public BranchInfo SelectedBranch { get; set; }

        /// <summary>
        /// Branches whose nodes are gone from the page. They stay unregistered but keep their data,
        /// and AddData and RemoveData still update them.
        /// </summary>
        internal System.Collections.Generic.List<BranchInfo> _cacheBranchInfos=new System.Collections.Generic.List<BranchInfo>();

        /// <summary>
        /// Replaces the cache contents with the given instances; the instances themselves are not
        /// copied.
        /// </summary>
        internal void CopyCache(List<BranchInfo> branches)
        {
            this._cacheBranchInfos.Clear();
            foreach (var item in branches)
            {
                _cacheBranchInfos.Add(item);
            }
        }

        public AtomBranchEndSetting(AtomBranchEnd owner)
        {
            _owner = owner;
            Branches = new NotificationList<BranchInfo>(OnBranchesChanged);
            Datas = new NotificationList<DataItemInfo>(OnDatasChanged);
        }

        /// <summary>
        /// Re-binds only branches that already exist with a matching Id; nodes without a branch are
        /// ignored.
        /// </summary>
        public void UpdateBranchNodes(IList<Models.Base.Specific.Procedure.IAtomBranchNode> nodes)
        {
            foreach (var node in nodes)
            {
                var branch = Branches.FirstOrDefault(x => x.Id == node.Id);
                if (branch != null)
                {
                    branch.UpdateBranchNode(node);
                }
            }
        }

        /// <summary>
        /// Branch ids are split on '_'. When the first two parts equal the old atom's id, the id is
        /// rebuilt from the new atom's id plus the third part, for example "P_7_3" with old id
        /// "P_7" and new id "Q_9" becomes "Q_9_3". Ids need at least three parts.
        /// </summary>
        public void UpdateBranchInfo(Models.Base.Specific.Procedure.IAtom oldAtom,Models.Base.Specific.Procedure.IAtom newAtom)
        {
            string oldId = oldAtom.Id;
            string newId = newAtom.Id;
            foreach (var item in Branches)
            {
                string[] arr=item.Id.Split('_');


                string old = arr[0] + "_" + arr[1];

                string newStr = newId + "_" + arr[2];
                if (old==oldId)
                {
                    item.Id = newStr;
                }
            }
        }
        /// <summary>
        /// For each node without a branch, a cached branch with the same Id is restored if it is
        /// compatible; otherwise a new branch is built. Then every branch whose node is gone is
        /// unregistered, cached and removed.
        /// </summary>
        public void UpdateNodes(IList<Models.Base.Specific.Procedure.IAtomBranchNode> nodes)
        {
            foreach (var node in nodes)
            {     
                if (!Branches.Any(x => x.Id == node.Id))
                {

                    var branch = _cacheBranchInfos.FirstOrDefault(x => x.Id == node.Id);
                    if (branch != null )
                    {
                        // Set to true when any cached data has the same Id as data in the first
                        // active branch but a different type; such a cached branch is not reused.
                        bool sameId=false;
                        var firstBranch = Branches.FirstOrDefault();
                        if (firstBranch!=null)
                        {
                            foreach (var item in branch.Datas)
                            {
                                var dataInfo = firstBranch.Datas.FirstOrDefault(x => x.Id == item.Id);
                                if (dataInfo!=null)
                                {
                                    if (dataInfo.Data.Type!=item.Data.Type)
                                    {
                                        sameId = true;
                                        break;
                                    }
                                }

                            }
                          
                        }
                      
                        if (!sameId)
                        {
                            // The restored branch takes the node's case as its name. Each handler
                            // is removed before it is added so that it is attached only once.
                            branch.UpdateName(node.ConditionInfo.Case);
                            branch.Register();
                            foreach (var data in branch.Datas)
                            {
                                data.Data.RefItemChanged -= Data_RefItemChanged;
                                data.Data.NameChanged -= Data_NameChanged;
                                data.Data.RefItemChanged += Data_RefItemChanged;
                                data.Data.NameChanged += Data_NameChanged;
                            }
                            Branches.Add(branch);
                        }
                        else
                        {
                            AddNewBranch(node);
                        }
                       
                       // The cached entry is dropped either way, including when a fresh branch
                       // replaced an incompatible one.
                       _cacheBranchInfos.Remove(branch);
                    }
                    else
                    {
                        AddNewBranch(node);
                    }

                }
            }

            // Branches to drop are collected first and removed afterwards, so Branches is not
            // changed while it is being enumerated.
            var removeList=new List<BranchInfo>();
            foreach (var branch in Branches)
            {
                if (!nodes.Any(x => x.Id == branch.Id))
                {
                    if (!_cacheBranchInfos.Contains(branch))
                    {
                        _cacheBranchInfos.Add(branch);
                    }
                    branch.UnRegister();
                    removeList.Add(branch);
                }
            }

            Branches.RemoveRange(removeList);
        }

        /// <summary>
        /// The new branch gets clones of the first branch's data, or of the template when no branch
        /// exists yet, so every branch has the same data Ids and names.
        /// </summary>
        void AddNewBranch(Models.Base.Specific.Procedure.IAtomBranchNode node)
        {
          
                      
            var info =new BranchInfo(node);
            info.Register();
            if (Branches.Count > 0)
            {
                
                foreach (var item in Branches[0].Datas)
                {
                    var dataInfo = item.Clone();
                    dataInfo.Data.NameChanged += Data_NameChanged;
                    dataInfo.Data.RefItemChanged += Data_RefItemChanged;
                    info.Datas.Add(dataInfo);
                }
            }
            else
            {
                foreach (var item in Datas)
                {
                    var dataInfo = item.Clone();
                    dataInfo.Data.NameChanged += Data_NameChanged;
                    dataInfo.Data.RefItemChanged += Data_RefItemChanged;
                    info.Datas.Add(dataInfo);
                }
            }
           
            Branches.Add(info);

        }

        private void OnBranchesChanged(object sender, CollectionChangedArgs<BranchInfo> e)
        {
            BranchesChanged?.Invoke(this, e);
        }

        void OnDatasChanged(object sender, CollectionChangedArgs<DataItemInfo> e)
        {
            DatasChanged?.Invoke(this, e);
        }

        /// <summary>
        /// GetId picks a free Id, and the template is added to Datas, which raises DatasChanged and
        /// creates the output. A clone goes into every active branch and into every cached branch
        /// not currently active. The return value is the clone in SelectedBranch, or null when no
        /// branch matches.
        /// </summary>
        public Models.Base.Specific.Procedure.RefInputItem AddData(Type type = null)
        {
            Models.Base.Specific.Procedure.RefInputItem result = null;
            int id = GetId();
            var data = new DataItemInfo(this) { Id = id };
            data.Initialize(type);
            Datas.Add(data);
            foreach (var branch in Branches)
            {
                var newData = data.Clone();
                newData.Data.RefItemChanged += Data_RefItemChanged;
                newData.Data.NameChanged += Data_NameChanged;
                branch.Datas.Add(newData);
                if (branch.Id == SelectedBranch.Id)
                {
                    result = newData.Data;
                }
            }
            foreach (var item in _cacheBranchInfos)
            {
                if (!Branches.Contains(item))
                {
                    var newData = data.Clone();
                    newData.Data.RefItemChanged += Data_RefItemChanged;
                    newData.Data.NameChanged += Data_NameChanged;
                    item.Datas.Add(newData);
                }
            }
            return result;
        }

        /// <summary>
        /// Base reference sources are kept only if their key is the item id of some data in an
        /// active branch, so references held only by cached branches or the template are dropped.
        /// </summary>
        public override IReadOnlyDictionary<string, Models.Base.Specific.RefInfo> GetRefSources()
        {
            var result = new Dictionary<string, Models.Base.Specific.RefInfo>();
            var ids = new List<string>();
            foreach (var item in base.GetRefSources())
            {
                result.Add(item.Key, item.Value);
                ids.Add(item.Key);
            }

           var allItemIds=new List<string>();
            foreach (var item in this.Branches)
            {
                foreach (var d in item.Datas)
                {
                    allItemIds.Add(d.Data.Item.Id);
                }
            }

            foreach (var s in ids)
            {
                if (!allItemIds.Contains(s))
                {
                    result.Remove(s);
                }
            }
            return result;
        }

        /// <summary>
        /// Removes the template with this Id, then the matching data from every active and cached
        /// branch, detaching its handlers and releasing its reference.
        /// </summary>
        public void RemoveData(DataItemInfo info)
        {
            var data = Datas.FirstOrDefault(x => x.Id == info.Id);
            Datas.Remove(data);
            foreach (var branch in Branches)
            {
                data = branch.Datas.FirstOrDefault(x => x.Id == info.Id);
                if (data != null)
                {
                    data.Data.RefItemChanged -= Data_RefItemChanged;
                    data.Data.NameChanged -= Data_NameChanged;
                    branch.Datas.Remove(data);
                    RemoveReference(data.Data.Item);
                }
                branch.Datas.Remove(data);
                
            }
            foreach (var item in _cacheBranchInfos)
            {
                data = item.Datas.FirstOrDefault(x => x.Id == info.Id);
                if (data != null)
                {
                    data.Data.RefItemChanged -= Data_RefItemChanged;
                    data.Data.NameChanged -= Data_NameChanged;
                    item.Datas.Remove(data);
                    RemoveReference(data.Data.Item);
                }
            }
        }

        /// <summary>
        /// Active branches get their data handlers attached and are registered. Cached branches
        /// have their handlers detached, not attached, before being registered.
        /// </summary>
        public override void OnAdded()
        {
            foreach (var branch in Branches)
            {
                foreach (var data in branch.Datas)
                {
                    data.Data.RefItemChanged += Data_RefItemChanged;
                    data.Data.NameChanged += Data_NameChanged;
                }
                branch.Register();
            }
            foreach (var item in _cacheBranchInfos)
            {
                //先取消，防止重复注册
                foreach (var data in item.Datas)
                {
                    data.Data.RefItemChanged -= this.Data_RefItemChanged;
                    data.Data.NameChanged -= this.Data_NameChanged;
                }
                //重新注册
                item.Register();
            }
            base.OnAdded();
        }

        /// <summary>
        /// Detaches every data handler and unregisters all branches, both active and cached, before
        /// the base deletion.
        /// </summary>
        public override void OnDeleted()
        {
            foreach (var branch in Branches)
            {
                foreach (var data in branch.Datas)
                {
                    data.Data.RefItemChanged -= Data_RefItemChanged;
                    data.Data.NameChanged -= Data_NameChanged;
                }
                branch.UnRegister();
            }
            foreach (var item in _cacheBranchInfos)
            {
                foreach (var data in item.Datas)
                {
                    data.Data.RefItemChanged -= Data_RefItemChanged;
                    data.Data.NameChanged -= Data_NameChanged;
                }
                item.UnRegister();
            }
            base.OnDeleted();
        }

        /// <summary>
        /// Releases the references of every active and cached branch before the three lists are
        /// emptied, so no reference is left pointing at removed data.
        /// </summary>
        public void ClearNodes()
        {
            foreach (var branch in Branches)
            {
                branch.UnRegister();
                foreach (var data in branch.Datas)
                {
                    RemoveReference(data.Data.Item);
                }
            }
            foreach (var branch in this._cacheBranchInfos)
            {
                branch.UnRegister();
                foreach (var data in branch.Datas)
                {
                    RemoveReference(data.Data.Item);
                }
            }
            Branches.Clear();
            Datas.Clear();
            this._cacheBranchInfos.Clear();
            
        }

        /// <summary>
        /// The sender is the branch's RefInputItem; the owner changes the output with the same name
        /// to the new type.
        /// </summary>
        void Data_RefItemChanged(object sender, EventArgs e)
        {
            _owner.ChangeOutputType((Models.Base.Specific.Procedure.RefInputItem)sender);
        }

        /// <summary>
        /// Renames the template entry that had the old name, then the owner's output, keeping the
        /// output name tied to the data name.
        /// </summary>
        void Data_NameChanged(object sender, Models.Base.Specific.Procedure.RefInputItemRenameEventArgs e)
        {
            var data = Datas.FirstOrDefault(x => x.Name == e.OldName);
            if (data != null)
            {
                data.Data.Name = e.NewName;
            }
            _owner.ChangeOutputName(e.OldName, e.NewName);
        }

        /// <summary>
        /// Returns the lowest i from 0 to 999 that is unused as an Id and has no data named
        /// "Data_i"; for example, Ids {0,1} named Data_0 and Data_1 give 2. If all are taken, it
        /// returns 0.
        /// </summary>
        int GetId()
        {
            var ids = (from d in Datas
                       select d.Id).ToList();
            for (int i = 0; i < 1000; i++)
            {
                if (!ids.Contains(i) && Datas.All(x => x.Name != $"Data_{i}"))
                {
                    return i;
                }
            }
            return 0;
        }

        /// <summary>
        /// Branches are built without nodes; the nodes are bound later by UpdateBranchNodes through
        /// the owner's Refresh. Datas is rebuilt by cloning the first branch's data.
        /// </summary>
        protected override void DoDeserialize(XElement ele)
        {
            foreach (var item in ele.Element(SegBranches).Elements())
            {
                var branch = new BranchInfo();
                branch.Id = item.GetAttributeValue(SegId, string.Empty);
                branch.Name = item.GetAttributeValue(SegName, string.Empty);

                foreach (var dataItem in item.Elements(SegData))
                {
                    var data = new DataItemInfo(this);
                    data.Id = dataItem.GetAttributeValue(SegId, 0);
                    data.Data = CreateRefInputItem(dataItem.Element(SegDataRef).Element("RefInputItem"));
                    data.Data.RefItemChanged += Data_RefItemChanged;
                    data.Data.NameChanged += Data_NameChanged;
                    branch.Datas.Add(data);
                }
                Branches.Add(branch);
            }
            if (Branches.Count > 0)
            {
                foreach (var data in Branches[0].Datas)
                {
                    Datas.Add(data.Clone());
                }
            }
        }

        /// <summary>
        /// Writes each active branch's Id and Name, and each of its data items with Id, Name and
        /// serialized reference. The cache and the template list are not written.
        /// </summary>
        protected override XElement DoSerialize()
        {
            var setting = new XElement(SegSetting);
            var branches = new XElement(SegBranches);
            foreach (var branch in Branches)
            {
                var node = new XElement(SegBranch);
                node.SetAttributeValue(SegId, branch.Id);
                node.SetAttributeValue(SegName, branch.Name);
                foreach (var data in branch.Datas)
                {
                    var d = new XElement(SegData);
                    d.SetAttributeValue(SegId, data.Id);
                    d.SetAttributeValue(SegName, data.Name);
                    d.Add(new XElement(SegDataRef, data.Data.Serialize()));
                    node.Add(d);
                }
                branches.Add(node);
            }
            setting.Add(branches);
            return setting;
        }


    }
}
