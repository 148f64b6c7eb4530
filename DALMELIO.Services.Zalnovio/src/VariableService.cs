/*
 * Keeps variables in named groups and gives lookup by variable id across all groups. A dictionary
 * index is kept in step by subscribing to each group's DataItemChanged event and forwarding it as
 * VariableChanged. The index is also rebuilt wholesale after Deserialize and Import. Group ids
 * come from a counter as "Group_N". Save writes the serialized groups to a file and returns a
 * small element naming the subfolder, which Load later uses to find and deserialize that file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Interfaces;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Variable;
using DALMELIO.Services.Zalnovio.Variable;

namespace DALMELIO.Services.Zalnovio
{
    public class VariableService : IVariableService, ISerialize, IResetService
    {
        #region Fields and Consts

        public const string SegVariableService = "VariableService";
        const string SegVariableGroups = "VGroups";
        const string SegGroupId = "Group";
        const string SegSubFolder = "SubFolder";
        const string SegVariable = "Variable";
        public const string SegVariableFileExtension = ".variable";
        /// <summary>
        /// Relative folder under the save folder. Save stores it in the SubFolder attribute so Load
        /// can locate the file again.
        /// </summary>
        const string SegVariableFolder = @"Config\Variable";
        private const string GroupDefaultName = "Group";
        /// <summary>
        /// GetGroupId increments before formatting, so the first id is "Group_1". UpdateGroupId
        /// raises the counter past ids read from XML.
        /// </summary>
        int _idGroup = 0;
        List<IVariableGroup> _groups = new List<IVariableGroup>();
        /// <summary>
        /// Index used by GetValue, SetValue, Contains and Items.
        /// </summary>
        IDictionary<string, IVariableItem> _idToVariableDic = new Dictionary<string, IVariableItem>();

        #endregion

        #region Properties

        public IReadOnlyList<IVariableItem> Items
        {
            get
            {
                // A new list is built on every read, so callers get a snapshot rather than a live
                // view.
                return _idToVariableDic.Values.ToList();
            }
        }

        public IReadOnlyList<IVariableGroup> Groups
        {
            get
            {
                return _groups;
            }
        }

        #endregion

        #region Events

        public event EventHandler<ValueChangedEventArgs<IVariableGroup>> GroupChanged;
        public event EventHandler<DataItemEventArgs> VariableChanged;

        #endregion

        /// <summary>
        /// Starts with one group named "Group1" with id "Group_1", registered without raising
        /// GroupChanged.
        /// </summary>
        public VariableService()
        {
            var g1 = new VariableGroup(GetGroupId(), "Group1");
            _groups.Add(g1);
            RegisterGrpup(g1);
        }

        #region methods

        public IVariableGroup AddGroup(string name)
        {
            var group = new VariableGroup(GetGroupId(), name);
            _groups.Add(group);
            RegisterGrpup(group);
            GroupChanged?.Invoke(this, new ValueChangedEventArgs<IVariableGroup>(null, group));
            return group;
        }

        /// <summary>
        /// The group is cleared while the handler is still attached, so any removal events it
        /// raises still update the index.
        /// </summary>
        public void RemoveGroup(string id)
        {
            var group = _groups.FirstOrDefault(x => x.Id == id);
            if(group != null)
            {
                group.Clear();
                _groups.Remove(group);
                UnregisterGrpup(group);
                GroupChanged?.Invoke(this, new ValueChangedEventArgs<IVariableGroup>(group, null));
            }
        }

        /// <summary>
        /// Each group is detached before it is emptied, so its change events are not forwarded. The
        /// index is then cleared in one step.
        /// </summary>
        public void Clear()
        {
            foreach(var item in _groups)
            {
                UnregisterGrpup(item);
                item.Clear();
                GroupChanged?.Invoke(this, new ValueChangedEventArgs<IVariableGroup>(item, null));
            }
            _groups.Clear();
            _idToVariableDic.Clear();
        }
        public void Clear(string groupId)
        {
            var group = _groups.FirstOrDefault(x => x.Id == groupId);
            if(group != null)
            {
                var referenceDataServices = ServiceManager.Instance.GetService<IReferencedDataService>();
                (group as VariableGroup).Clear();
            }
        }
        /// <summary>
        /// The id counter is not reset here. If it stood at 2, the new "Group1" gets id "Group_3".
        /// </summary>
        public void Reset()
        {
            Clear();
            var g1 = new VariableGroup(GetGroupId(), "Group1");
            _groups.Add(g1);
            RegisterGrpup(g1);
        }

        /// <summary>
        /// The counter is reset before loading, and a missing VGroups child makes the call throw.
        /// Groups are collected and announced first, then registered and indexed.
        /// </summary>
        public void Deserialize(XElement ele)
        {
            _idGroup = 0;
            Clear();

            foreach(var child in ele.Element(VariableService.SegVariableGroups).Elements())
            {
                var group = new VariableGroup(child);
                _groups.Add(group);
                UpdateGroupId(group.Id);
                GroupChanged?.Invoke(this, new ValueChangedEventArgs<IVariableGroup>(null, group));
            }
            foreach(var group in _groups)
            {
                RegisterGrpup(group);
                foreach(var item in group.Items)
                {
                    _idToVariableDic[item.Id] = item;
                }
            }
        }

        /// <summary>
        /// Merges by group name: a matching group imports into itself, and an unknown name creates
        /// a group via AddGroup, which raises GroupChanged. Each group's out lists are appended to
        /// the combined results.
        /// </summary>
        public void Import(XElement ele, bool overrideExisting,
                            out List<IVariableItem> addedVariables,
                            out List<IVariableItem> modifiedVariables,
                            out List<IVariableItem> skipedVariables,
                            out List<IVariableItem> failedVariables)
        {
            addedVariables = new List<IVariableItem>();
            modifiedVariables = new List<IVariableItem>();
            skipedVariables = new List<IVariableItem>();
            failedVariables = new List<IVariableItem>();
            List<IVariableItem> vAdd = new List<IVariableItem>();
            List<IVariableItem> vOvd = new List<IVariableItem>();
            List<IVariableItem> vSkp = new List<IVariableItem>();
            List<IVariableItem> vFail = new List<IVariableItem>();
            foreach(var child in ele.Element(VariableService.SegVariableGroups).Elements())
            {
                string groupName = XmlHelper.GetAttributeValue<string>(child, "Name");
                var group = _groups.FirstOrDefault(x => x.Name == groupName);
                if(group == null)
                {
                    if(string.IsNullOrEmpty(groupName))
                    {
                        // With translated text T and no existing match, this yields "(T)Group1",
                        // or the next free index.
                        groupName = GetNewGroupName($"({TranslateHelper.Translate("Variable.GroupNameIsEmptyWhenImporting")})Group");
                    }
                    AddGroup(groupName).Import(child, overrideExisting, out vAdd, out vOvd, out vSkp, out vFail);
                }
                else
                {
                    group.Import(child, overrideExisting, out vAdd, out vOvd, out vSkp, out vFail);
                }
                addedVariables.AddRange(vAdd);
                modifiedVariables.AddRange(vOvd);
                skipedVariables.AddRange(vSkp);
                failedVariables.AddRange(vFail);
            }
            // Every group is re-registered. Because RegisterGrpup detaches first, groups already
            // subscribed are not subscribed twice, and every item is re-indexed.
            foreach(var group in _groups)
            {
                RegisterGrpup(group);
                foreach(var item in group.Items)
                {
                    _idToVariableDic[item.Id] = item;
                }
            }
        }
        public XElement Serialize()
        {
            XElement ele = new XElement(VariableService.SegVariableService);
            XElement srcs = new XElement(VariableService.SegVariableGroups);
            ele.Add(srcs);
            foreach(var item in _groups)
            {
                var e = item.Serialize();
                srcs.Add(e);
            }
            return ele;
        }
        /// <summary>
        /// Data goes to folder\Config\Variable\Variable.variable; the returned element carries only
        /// the SubFolder attribute.
        /// </summary>
        public XElement Save(string folder)
        {
            var folderVariable = Path.Combine(folder, SegVariableFolder);
            if(!Directory.Exists(folderVariable))
            {
                Directory.CreateDirectory(folderVariable);
            }
            XElement ele = new XElement(VariableService.SegVariableService);
            ele.SetAttributeValue(SegSubFolder, SegVariableFolder);
            var segPath = Path.Combine(folderVariable, "Variable" + VariableService.SegVariableFileExtension);
            XmlHelper.SaveToDisk(Serialize(), segPath);
            return ele;
        }
        /// <summary>
        /// Reverses Save, and Deserialize replaces all current groups.
        /// </summary>
        public void Load(string folder, XElement ele)
        {
            var subFolder = ele.Attribute(SegSubFolder).Value;
            XElement ele2 = XElement.Load(Path.Combine(Path.Combine(folder, subFolder), "Variable" + VariableService.SegVariableFileExtension));
            Deserialize(ele2);
        }
        /// <summary>
        /// A null or blank prefix falls back to "Group". With "Group1" and "Group2" taken, the
        /// result is "Group3".
        /// </summary>
        public string GetNewGroupName(string groupDefaultName = null)
        {
            if(string.IsNullOrWhiteSpace(groupDefaultName))
            {
                groupDefaultName = GroupDefaultName;
            }
            int index = 1;
            while(_groups.Any(x => x.Name == $"{groupDefaultName}{index}"))
                index++;
            return $"{groupDefaultName}{index}";
        }
        public object GetValue(string id)
        {
            if(_idToVariableDic.TryGetValue(id, out var variable))
            {
                return variable.GetValue();
            }
            return null;
        }
        /// <summary>
        /// Returns false for an id not in the index; otherwise it returns the variable's own
        /// result.
        /// </summary>
        public bool SetValue(string Id, object value, bool isManual = false)
        {
            if(_idToVariableDic.ContainsKey(Id))
            {
                return _idToVariableDic[Id].SetValue(value, isManual);
            }
            return false;
        }
        /// <summary>
        /// Does nothing if either group id is unknown.
        /// </summary>
        public void MoveVariable(string sourceGroupId, string targetGroupId, IVariableItem variable)
        {
            var sourceGroup = _groups.FirstOrDefault(x => x.Id == sourceGroupId);
            var targetGroup = _groups.FirstOrDefault(x => x.Id == targetGroupId);
            if(sourceGroup == null || targetGroup == null)
                return;

            (sourceGroup as VariableGroup).Remove(variable);
            (targetGroup as VariableGroup).Add(variable);
        }

        public void RenameGroup(string id, string newName)
        {
            var group = _groups.FirstOrDefault(x => x.Id == id);
            if(group != null)
            {
                group.Rename(newName);
            }
        }

        public bool Contains(string variableId)
        {
            return _idToVariableDic.ContainsKey(variableId);
        }
        #region private methods

        private string GetGroupId()
        {
            _idGroup++;
            return string.Format("{0}_{1}", VariableService.SegGroupId, _idGroup);
        }

        private void UpdateGroupId(string id)
        {
            // "Group_7" splits to "7", so the counter becomes at least 7. An id without an integer
            // after the first underscore makes int.Parse throw.
            _idGroup = Math.Max(_idGroup, int.Parse(id.Split('_')[1]));
        }

        private void RegisterGrpup(IVariableGroup group)
        {
            // Detaching before attaching keeps a second registration of the same group from
            // doubling the handler.
            group.DataItemChanged -= Group_VariableChanged;
            group.DataItemChanged += Group_VariableChanged;
        }

        private void UnregisterGrpup(IVariableGroup group)
        {
            group.DataItemChanged -= Group_VariableChanged;
        }

        /// <summary>
        /// Added indexes the new item and Removed drops the old one; other modes are only
        /// forwarded. The sender passed on is the group that raised the event.
        /// </summary>
        private void Group_VariableChanged(object sender, DataItemEventArgs e)
        {
            if(e.ChangeMode == DataItemChangeMode.Added)
            {
                var variable = (e.NewValue as IVariableItem);
                _idToVariableDic[variable.Id] = variable;
            }
            else if(e.ChangeMode == DataItemChangeMode.Removed)
            {
                var variable = (e.OldValue as IVariableItem);
                _idToVariableDic.Remove(variable.Id);
            }
            VariableChanged?.Invoke(sender, e);
        }
        #endregion
        #endregion
    }
}
