/*
 * Joins the paths of a branch: at run time it copies the data of whichever branch ran into its own
 * output items, and resets them when no branch ran. Refresh looks up the owning flow page, hands
 * that page's branch nodes to the setting to reconcile, and links the branch start to this end in
 * both directions. The setting's DatasChanged event becomes output items that are added or removed
 * here, and renames and type changes of branch data come back through ChangeOutputName and
 * ChangeOutputType. CurrentBranch is written outside this class and read in DoRun. The atom itself
 * serializes only the start id.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Flow
{
    public class AtomBranchEnd : AtomBase, Models.Base.Specific.Procedure.IAtomBranchEnd, IDisposable
    {
        /// <summary>
        /// Static, so one lock is shared by every instance; it guards only reads and writes of
        /// CurrentBranch.
        /// </summary>
        private static readonly object LockObj = new object();

        public const string SegStartID = "StartID";

        /// <summary>
        /// Branch node taken in the current run; null means no branch's data applies and DoRun
        /// resets all outputs.
        /// </summary>
        Models.Base.Specific.Procedure.IAtomBranchNode _currentBranch;

        Models.Base.Specific.Procedure.IAtomBranchStart _start;
        public Models.Base.Specific.Procedure.IAtomBranchStart Start
        {
            get => _start;
            // The setter keeps StartID in step with Start; a null start leaves StartID as an empty
            // string.
            set
            {
                _start = value;
                StartID = _start?.Id ?? string.Empty;
            }
        }
        /// <summary>
        /// After DoDeserialize, StartID can hold an id while Start is still null, until Refresh
        /// sets Start from the page's branch nodes.
        /// </summary>
        public string StartID { get; private set; }


        protected override bool ValidateAvailableAtoms => false;


        public Models.Base.Specific.Procedure.IAtomBranchNode CurrentBranch
        {
            get
            {
                lock (LockObj)
                {
                    return _currentBranch;
                }
            }
            set
            {
                lock (LockObj)
                {
                    _currentBranch = value;

                }
            }
        }
        /// <summary>
        /// The clone's setting cache is filled with the same BranchInfo instances held in this
        /// atom's cache; CopyCache adds them without copying.
        /// </summary>
        public override Models.Base.Specific.Procedure.IAtom Clone()
        {
            var atom = new AtomBranchEnd();
            DoClone(atom);
            var setting = (AtomBranchEndSetting)this.Setting;
            ((AtomBranchEndSetting)atom.Setting).CopyCache(setting._cacheBranchInfos);
            return atom;
        }

        /// <summary>
        /// Nothing happens unless the owner page is a FlowPage. UpdateNodes runs first so that
        /// branches restored from the cache or newly built are in Branches before UpdateBranchNodes
        /// re-binds nodes by Id.
        /// </summary>
        public void Refresh()
        {
            if (Core.ServiceManager.Instance.GetService<Models.Base.Specific.IFlowPageService>().FlowPageSet.GetOwnerPage(this) is FlowPage page)
            {
                var nodes = page.GetBranchNodes(this);
                var setting = this.Setting as AtomBranchEndSetting;
                setting.UpdateNodes(nodes);
                setting.UpdateBranchNodes(nodes);

                // The first node's owner is taken as the start, and the start's End is pointed
                // back here. With no nodes, both sides of the link are cleared.
                if (nodes.Count > 0)
                {
                    Start = nodes[0].Owner;
                    Start.End = this;
                }
                else
                {
                    if (Start != null)
                    {
                        Start.End = null;
                    }
                    Start = null;
                }
            }
        }

        protected override Models.Base.Specific.Enums.AtomStatus DoRun()
        {
            var status = base.DoRun();

            // No branch ran, yet the start's current branch is not the default one: the atom
            // reports error 0x00450091 and fails instead of emitting empty outputs.
            if (CurrentBranch == null && Start != null && !Start.CurrentBranch.ConditionInfo.IsDefault)
            {
                SetErrorInfo("0x00450091");
                return Models.Base.Specific.Enums.AtomStatus.FAIL;
            }

            var setting = this.Setting as AtomBranchEndSetting;
            // No branch taken: every output is reset rather than keeping values from an earlier
            // run.
            if (CurrentBranch == null)
            {
                foreach (var item in this.OutputItems.Items)
                {
                    this.OutputItems.ResetValueByName(item.Name);
                }
            }
            else
            {
                // Branch data is matched by the node Id; when no branch info has that Id, the
                // outputs are left as they are.
                var branch = setting.Branches.FirstOrDefault(x => x.Id == CurrentBranch.Id);
                if (branch != null)
                {
                    foreach (var d in branch.Datas)
                    {
                        // If resolving a reference throws, a default branch resets that output and
                        // carries on, while any other branch rethrows and ends the run.
                        try
                        {
                            var data = setting.GetReferencedData(d.Data);
                            this.OutputItems.SetValueByName(d.Name, data);
                        }
                        catch
                        {
                            if (branch.BranchNode.ConditionInfo.IsDefault)
                            {
                                this.OutputItems.ResetValueByName(d.Name);
                            }
                            else
                            {
                                throw;
                            }
                        }

                    }
                }
            }

            return status;
        }

        protected override void CreateSetting()
        {
            var setting = new AtomBranchEndSetting(this);
            Setting = setting;
            setting.DatasChanged += OnDatasChanged;
        }

        /// <summary>
        /// Added data creates an output item only when no output of that name exists yet; removed
        /// data deletes the output found by its name.
        /// </summary>
        void OnDatasChanged(object sender, DALMELIO.Core.Collections.CollectionChangedArgs<DataItemInfo> e)
        {
            foreach (var item in e.AddedItems)
            {
                if (this.OutputItems.GetItemByName(item.Name) == null)
                {
                    this.AddOutputItem(item.Name, true, item.Data.Type);
                }
            }
            foreach (var item in e.RemovedItems)
            {
                var o = this.OutputItems.GetItemByName(item.Name);
                if (o != null)
                {
                    this.RemoveOutputItem(o.Id);
                }
            }
        }

        /// <summary>
        /// Unhooks from the setting and unlinks the start on both sides before the base deletion
        /// runs.
        /// </summary>
        public override void OnDeleted()
        {
            (this.Setting as AtomBranchEndSetting).DatasChanged -= OnDatasChanged;
            if (Start != null)
            {
                Start.End = null;
                Start = null;
            }
            base.OnDeleted();
        }

        /// <summary>
        /// Removing the handler before adding it leaves exactly one subscription, even though
        /// CreateSetting has already attached it or OnAdded runs more than once.
        /// </summary>
        public override void OnAdded()
        {
            (Setting as AtomBranchEndSetting).DatasChanged -= OnDatasChanged;
            (Setting as AtomBranchEndSetting).DatasChanged += OnDatasChanged;
            base.OnAdded();
        }

        /// <summary>
        /// Called when a branch data's reference changes; the output is found by the data's name,
        /// so names must stay in sync through ChangeOutputName.
        /// </summary>
        internal void ChangeOutputType(Models.Base.Specific.Procedure.RefInputItem data)
        {
            ChangeOutputItemType(this.OutputItems.GetItemByName(data.Name).Id, data.Type);
        }

        internal void ChangeOutputName(string oldName, string newName)
        {
            var item = this.OutputItems.GetItemByName(oldName);
            if (item != null)
            {
                RenameOutputItem(item.Id, newName);
            }
        }

        /// <summary>
        /// Disposing does the same detach and unlink work as deletion.
        /// </summary>
        public void Dispose()
        {
            OnDeleted();
        }

        /// <summary>
        /// All branches carry the same data names, so only the first branch is checked. With no
        /// branches, any name is accepted.
        /// </summary>
        public bool CanRename(string newName)
        {
            var setting = this.Setting as AtomBranchEndSetting;
            if (setting.Branches.Count > 0)
            {
                if (setting.Branches[0].Datas.Any(x => x.Name == newName))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Only the start id is restored; the Start link itself is set again by Refresh.
        /// </summary>
        protected override void DoDeserialize(XElement ele)
        {
            StartID = ele.GetAttributeValue(SegStartID, string.Empty);
        }

        protected override void DoSerialize(XElement ele)
        {
            ele.SetAttributeValue(SegStartID, StartID);
        }

        /// <summary>
        /// Only non-default branches are checked. Every data reference must pass ValidateRefItem,
        /// and outside algorithm flows a reference to an atom must point to an atom inside that
        /// same branch. Each failure appends error 0x00450092 and marks the result invalid, but the
        /// loop keeps going so that every error gets reported.
        /// </summary>
        public override bool Validate()
        {
            var setting = this.Setting as AtomBranchEndSetting;
            var valid = base.Validate();
            var page = Core.ServiceManager.Instance.GetService<Models.Base.Specific.IFlowPageService>().FlowPageSet.GetOwnerPage(this);
            foreach (var branch in setting.Branches)
            {
                if (!branch.BranchNode.ConditionInfo.IsDefault)
                {
                    // Atoms that belong to this branch, used below to reject references that reach
                    // into other branches.
                    var atoms = ((Models.Base.Specific.Procedure.IFlowPageRetrival)page).GetBranchAtoms(branch.BranchNode);
                    foreach (var item in branch.Datas)
                    {
                        if (!this.Setting.ValidateRefItem(item.Data.Item))
                        {
                            string msg = string.Format(Infrastructure.Utilities.TranslateHelper.Translate("ErrorList.Build.AtomError"), DisplayName, item.Name);
                            AppendBuildMessage("0x00450092", msg, Models.Base.Specific.InfoType.Error);
                            valid = false;
                        }
                        else if (!(page is Models.Base.Specific.Algorithm.IAlgoFlow))
                        {
                            var itemStr = this.Setting.GetReference(item.Data.Item);

                            // Only references whose id type is an atom are checked for branch
                            // membership; blank and other references pass.
                            if (!string.IsNullOrWhiteSpace(itemStr) && Models.Base.IDHelper.GetIdType(itemStr) == Models.Base.IdType.Atom)
                            {
                                // An atom reference whose parent id cannot be extracted is
                                // reported as the same build error.
                                if (Models.Base.IDHelper.ExtractParentId(itemStr, out var atomId))
                                {
                                    if (!atoms.Any(x => x.Id == atomId))
                                    {
                                        string msg = string.Format(Infrastructure.Utilities.TranslateHelper.Translate("ErrorList.Build.AtomError"), DisplayName, item.Name);
                                        AppendBuildMessage("0x00450092", msg, Models.Base.Specific.InfoType.Error);
                                        valid = false;
                                    }
                                }
                                else
                                {
                                    string msg = string.Format(Infrastructure.Utilities.TranslateHelper.Translate("ErrorList.Build.AtomError"), DisplayName, item.Name);
                                    AppendBuildMessage("0x00450092", msg, Models.Base.Specific.InfoType.Error);
                                    valid = false;
                                }
                            }
                        }
                    }
                }
            }
            return valid;
        }

        /// <summary>
        /// Clears branch, data and cached state through the setting.
        /// </summary>
        public void ClearNodes()
        {
            var setting = this.Setting as AtomBranchEndSetting;
            setting.ClearNodes();
        }
    }
}
