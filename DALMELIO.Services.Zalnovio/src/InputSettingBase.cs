/*
 * Base for an input setting that keeps, next to its own content, a table of references. Each key
 * is a ref item id, and each RefInfo names the data source that item takes its value from.
 * Serialize and Export append the table as a RefSources element after the subclass content from
 * DoSerialize or DoExport. Deserialize and Import run PreDeserialize first and rebuild the table
 * from that element. Ref items are built by reflection with fresh REF_ ids, and their reference
 * mode is set from the table and from RefItemBase.BaseTypes. Referenced values, types and validity
 * come from the IReferencedDataService in ServiceManager, and SetReference and RemoveReference
 * raise ReferenceChanged.
 */
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;

namespace DALMELIO.Services.Zalnovio
{
    /// <summary>
    /// 一个输入参数设定必须继承这个类。一个输入参数设定作为一个配方存储在机台正式配方目录、研发配方目录或者操作员配方目录下。
    /// </summary>
    public abstract class InputSettingBase : IInputSetting
    {
        /// <summary>
        /// 参数设定内容的XML分支节点名
        /// </summary>
        public const string SegSetting = "Setting";

        /// <summary>
        /// Prefix of generated ref item ids; GetRefItemId appends a new GUID to it.
        /// </summary>
        protected const string SegRefItem = "REF";

        public const string SegLastRefId = "LastRefId";

        public const string SegRefSources = "RefSources";

        private const string SegRefSource = "RefSource";

        private const string SegKey = "Key";

        /// <summary>
        /// Reference的信息字典
        /// </summary>
        private Dictionary<string, RefInfo> _refSources = new Dictionary<string, RefInfo>();

        /// <summary>
        /// Validate的option字典
        /// </summary>
        private Dictionary<RefItemBase, string> _validateRefItems = new Dictionary<RefItemBase, string>();
        /// <summary>
        /// Calls the virtual GetRefSources on every read. By default this returns the _refSources
        /// dictionary itself, not a copy, so callers see later changes.
        /// </summary>
        public IReadOnlyDictionary<string, RefInfo> RefSources => GetRefSources();

        /// <summary>
        /// Validate的option字典
        /// </summary>
        public ReadOnlyDictionary<RefItemBase, string> ValidateRefItems { get; }

        /// <summary>
        /// ValidateRefItems is built once over _validateRefItems, which is never replaced.
        /// AddValidateRefItem and RemoveValidateRefItem therefore change the dictionary it wraps.
        /// </summary>
        public InputSettingBase()
        {
            ValidateRefItems = Utility2.AsReadOnly(_validateRefItems);
        }
        /// <summary>
        /// 参数设定反序列化
        /// </summary>
        public virtual void Deserialize(XElement ele)
        {
            // PreDeserialize runs first and ignores its own failures. The reference table is
            // rebuilt before DoDeserialize, so ref items the subclass creates or deserializes
            // already see their references through GetReference.
            PreDeserialize(ele);
            _refSources.Clear();
            // ele must have a RefSources child, or Element returns null and this throws. Each
            // child is read whatever its element name: its Key attribute becomes the table key and
            // its RefInfo child is deserialized as the info. A missing or repeated Key makes Add
            // throw.
            foreach (XElement refSourceEle in ele.Element(SegRefSources).Elements())
            {
                var info = new RefInfo();
                info.Deserialize(refSourceEle.Element("RefInfo"));
                _refSources.Add(refSourceEle.GetAttributeValue(SegKey, (string)null), info);
            }
            DoDeserialize(ele);
        }

        internal void PreDeserialize(XElement ele, bool isImport = false)
        {
            // Any exception from DoPreDeserialize is swallowed, so loading continues. isImport
            // tells the hook whether Import or Deserialize called it.
            try
            {
                DoPreDeserialize(ele, isImport);
            }
            catch { }
        }

        protected virtual void DoPreDeserialize(XElement ele, bool isImport)
        {

        }

        /// <summary>
        /// 参数设定序列化
        /// </summary>
        public virtual XElement Serialize()
        {
            // The table is appended after the subclass content. Only entries whose SourceId the
            // referenced data service still contains are written, so references to vanished
            // sources are left out of the XML but stay in memory.
            var ele = DoSerialize();
            var sources = new XElement(SegRefSources);
            ele.Add(sources);
            var refDataService = ServiceManager.Instance.GetService<IReferencedDataService>();
            foreach (var item in _refSources)
            {
                if (refDataService.Contains(item.Value.SourceId))
                {
                    var refSourceEle = new XElement(SegRefSources);
                    refSourceEle.SetAttributeValue(SegKey, item.Key);
                    refSourceEle.Add(item.Value.Serialize());
                    sources.Add(refSourceEle);
                }
            }
            return ele;
        }

        /// <summary>
        /// 自定义导入方法。
        /// </summary>
        /// <param name="ele">待导入的XML节点</param>
        public void Import(XElement ele)
        {
            // Unlike Deserialize, the table is replaced after DoImport, so during DoImport
            // GetReference still sees the references held before the import.
            PreDeserialize(ele, isImport: true);
            DoImport(ele);
            ImportRefSources(ele);
        }

        protected void ImportRefSources(XElement ele)
        {
            // Clears the table before reading, so entries absent from ele are lost. The same
            // RefSources rules as in Deserialize apply.
            _refSources.Clear();
            foreach (XElement refSourceEle in ele.Element(SegRefSources).Elements())
            {
                var info = new RefInfo();
                info.Deserialize(refSourceEle.Element("RefInfo"));
                _refSources.Add(refSourceEle.GetAttributeValue(SegKey, (string)null), info);
            }
        }

        /// <summary>
        /// Replaces the table from ele but keeps the current entries of retainItems, which override
        /// imported ones. Example: table {A:x, B:y}, retainItems [A] and ele holding {A:z, C:w}
        /// give {A:x, C:w}.
        /// </summary>
        protected void UpdateRefSources(XElement ele, IList<RefItemBase> retainItems)
        {
            var stash = new Dictionary<string, RefInfo>();

            // A null retainItems keeps nothing, which makes this the same as ImportRefSources.
            if (retainItems != null)
            {
                foreach (var item in retainItems)
                {
                    if (_refSources.ContainsKey(item.Id))
                    {
                        stash.Add(item.Id, _refSources[item.Id]);
                    }
                }
            }

            ImportRefSources(ele);

            foreach (var item in stash)
            {
                _refSources[item.Key] = item.Value;
            }
        }

        /// <summary>
        /// 自定义导入方法。
        /// </summary>
        /// <param name="ele">待导入的XML节点</param>
        protected virtual void DoImport(XElement ele)
        {
            DoDeserialize(ele);
        }

        /// <summary>
        /// 自定义导出方法。
        /// </summary>
        /// <returns>返回导出的XML节点</returns>
        public XElement Export()
        {
            // Writes every entry of the table, whereas Serialize skips sources the referenced data
            // service does not contain.
            var ele = DoExport();
            var sources = new XElement(SegRefSources);
            ele.Add(sources);
            foreach (var item in _refSources)
            {
                var refSourceEle = new XElement(SegRefSources);
                refSourceEle.SetAttributeValue(SegKey, item.Key);
                refSourceEle.Add(item.Value.Serialize());
                sources.Add(refSourceEle);
            }
            return ele;
        }

        /// <summary>
        /// 自定义导出方法。
        /// </summary>
        /// <returns>返回导出的XML节点</returns>
        protected virtual XElement DoExport()
        {
            return DoSerialize();
        }

        /// <summary>
        /// Overriding this changes what RefSources and ValidateRefItem see. The other members here
        /// keep using the _refSources field directly.
        /// </summary>
        public virtual IReadOnlyDictionary<string, RefInfo> GetRefSources()
        {
            return _refSources;
        }

        public virtual void OnDeleted()
        {

        }

        public virtual void OnAdded()
        {

        }

        public RefItem<T> CreateRefItem<T>(IList<Type> compatibleTypes = null)
        {
            // Shortcut that builds a RefItem<T> with a newly generated id.
            return CreateRefItem(typeof(T), compatibleTypes) as RefItem<T>;
        }

        public RefItemBase CreateRefItem(Type type, IList<Type> compatibleTypes = null)
        {
            var id = GetRefItemId();
            return CreateRefItem(id, type, compatibleTypes);
        }

        public RefItemBase CreateRefItem(string id, Type type, IList<Type> compatibleTypes = null)
        {
            // Creates RefItem<type> through its constructor that takes the id.
            var refItem = Activator.CreateInstance(typeof(RefItem<>).MakeGenericType(type), id) as RefItemBase;
            if (compatibleTypes != null)
            {
                refItem.CompatibleTypes = compatibleTypes;
            }
            // Reference mode starts on when the table already holds a reference for this id, or
            // when IsCustomableType rejects the type. For a fresh generated id, only the type
            // decides.
            refItem.IsReferenceMode = !string.IsNullOrWhiteSpace(GetReference(refItem))
                || !IsCustomableType(refItem.Type);

            return refItem;
        }

        public RefItemBase CreateRefItem(XElement ele, IList<Type> compatibleTypes = null)
        {
            // The Type attribute must exist and name a type ITypeService can resolve, or this
            // throws.
            var typeName = ele.Attribute("Type").Value;
            var typeService = ServiceManager.Instance.GetService<ITypeService>();
            var type = typeService.GetType(typeName);
            var refItem = Activator.CreateInstance(typeof(RefItem<>).MakeGenericType(type)) as RefItemBase;

            refItem.Deserialize(ele);
            if (compatibleTypes != null)
            {
                refItem.CompatibleTypes = compatibleTypes;
            }
            // The |= keeps a reference mode read from XML and can only switch it on, never off.
            refItem.IsReferenceMode |= !string.IsNullOrWhiteSpace(GetReference(refItem))
                || !IsCustomableType(refItem.Type);

            return refItem;
        }

        public void DeserializeRefItem(XElement ele, ref RefItemBase refItem)
        {
            refItem.Deserialize(ele);
            // Applies the same switch-on-only reference-mode rule as the XML overload of
            // CreateRefItem to an existing item.
            refItem.IsReferenceMode |= !string.IsNullOrWhiteSpace(GetReference(refItem))
                || !IsCustomableType(refItem.Type);
        }

        public RefItemBase CloneRefItem(RefItemBase source, bool withReference = true)
        {
            // The clone gets a new generated id, and the reference mode CreateRefItem chose is
            // then overwritten by the source's.
            var refItem = CreateRefItem(source.Type);
            refItem.CustomValue = source.CustomValue;
            refItem.IsReferenceMode = source.IsReferenceMode;
            // With withReference, the source's reference is copied under the new id with the same
            // SourceId and Info. Unlike SetReference, no ReferenceChanged event is raised.
            if (withReference && _refSources.TryGetValue(source.Id, out var info))
            {
                _refSources[refItem.Id] = new RefInfo()
                {
                    SourceId = info.SourceId,
                    ItemId = refItem.Id,
                    Info = info.Info
                };
            }
            return refItem;
        }

        public RefInputItem CreateRefInputItem(string name, Type type)
        {
            var id = GetRefItemId();
            return CreateRefInputItem(id, name, type);
        }

        public RefInputItem CreateRefInputItem(string id, string name, Type type)
        {
            // Builds RefInputItem by reflection from (id, name, type) and applies the
            // reference-mode rule to its inner Item.
            var refInputItem = Activator.CreateInstance(typeof(RefInputItem), id, name, type) as RefInputItem;
            refInputItem.Item.IsReferenceMode = !string.IsNullOrWhiteSpace(GetReference(refInputItem.Item))
                || !IsCustomableType(refInputItem.Item.Type);

            return refInputItem;
        }

        public RefInputItem CreateRefInputItem(XElement ele)
        {
            // Id, Name and Type attributes must all exist. The item is constructed from them,
            // Deserialize fills in the rest, and reference mode can then only be switched on.
            var typeName = ele.Attribute("Type").Value;
            var typeService = ServiceManager.Instance.GetService<ITypeService>();
            var type = typeService.GetType(typeName);
            string id = ele.Attribute("Id").Value;
            string name = ele.Attribute("Name").Value;
            var refInputItem = Activator.CreateInstance(typeof(RefInputItem), id, name, type) as RefInputItem;

            refInputItem.Deserialize(ele);
            refInputItem.Item.IsReferenceMode |= !string.IsNullOrWhiteSpace(GetReference(refInputItem.Item))
                || !IsCustomableType(refInputItem.Item.Type);
            return refInputItem;
        }

        public RefInputItem CloneRefInputItem(RefInputItem source, bool withReference = true)
        {
            // As in CloneRefItem, the clone gets a generated id and copies the inner item's
            // CustomValue and reference mode. The reference is looked up and stored under the
            // RefInputItem ids.
            var refInputItem = CreateRefInputItem(source.Name, source.Type);
            refInputItem.Item.CustomValue = source.Item.CustomValue;
            refInputItem.Item.IsReferenceMode = source.Item.IsReferenceMode;
            if (withReference && _refSources.TryGetValue(source.Id, out var info))
            {
                _refSources[refInputItem.Id] = new RefInfo()
                {
                    SourceId = info.SourceId,
                    ItemId = refInputItem.Id,
                    Info = info.Info
                };
            }
            return refInputItem;
        }

        /// <summary>
        /// 修改Source的目录
        /// </summary>
        public void UpdateSoureAtomId(string oldId, string newId)
        {
            // Rewrites the first two underscore parts of matching sources. Example: oldId "P_1",
            // newId "Q_2" and SourceId "P_1_X_Y" give "Q_2_X_Y". Every SourceId and oldId need at
            // least two parts, and matching SourceIds at least four, or indexing throws. Parts
            // after the fourth are dropped.
            foreach (var item in _refSources.ToList())
            {
                var sourceItem = item.Value.SourceId.Split('_');
                var oldAtomId = oldId.Split('_');
                if (sourceItem[0] == oldAtomId[0] && sourceItem[1] == oldAtomId[1])
                {
                    string[] newAtomId = newId.Split('_');
                    string newSource = string.Format("{0}_{1}_{2}_{3}", newAtomId[0], newAtomId[1], sourceItem[2], sourceItem[3]);
                    _refSources[item.Key].SourceId = newSource;
                }
            }
        }

        /// <summary>
        /// 修改Source的目录,同时修改出自于Group的结果
        /// </summary>
        public void UpdateSoureAtomIdInGroup(string oldAtomId, string newAtomId, string oldGroupId, string newGroupId)
        {
            //修改自身
            UpdateSoureAtomId(oldAtomId, newAtomId);

            //修改Group输入
            var oldId = oldGroupId.Split('_')[1];
            // Only the second underscore part of each group id is used, so both group ids need at
            // least two parts.
            var newId = newGroupId.Split('_')[1];
            foreach (var item in _refSources.ToList())
            {
                var sourceItem = item.Value.SourceId.Split('_');
                // With oldGroupId "G_5" and newGroupId "G_7", source "GroupInput_5_A_B" becomes
                // "GroupInput_7_A_B".
                if (sourceItem[0] == "GroupInput" && sourceItem[1] == oldId)
                {
                    string groupReferenceId = sourceItem[0] + "_" + newId + "_" + sourceItem[2] + "_" + sourceItem[3];
                    _refSources[item.Key].SourceId = groupReferenceId;
                }
            }
        }

        public void UpdateRefItemInfo(string refItemId, string info)
        {
            // Changes only the Info of an existing entry. An unknown id is ignored and no event is
            // raised.
            if (_refSources.TryGetValue(refItemId, out var refInfo))
            {
                refInfo.Info = info;
            }
        }

        private string GetRefItemId()
        {
            // Default GUID text holds no underscores, so a generated id splits on '_' into exactly
            // two parts.
            return string.Format("{0}_{1}", SegRefItem, Guid.NewGuid());
        }

        public void RemoveReference(RefItemBase item)
        {
            if(item != null)
            {
                RemoveReference(item.Id);
            }
        }

        public void RemoveReference(string refItemId)
        {
            // ReferenceChanged is raised only when an entry was removed, with the old source and
            // null as the new one.
            if (_refSources.ContainsKey(refItemId))
            {
                var oldSource = _refSources[refItemId].SourceId;
                _refSources.Remove(refItemId);
                ReferenceChanged?.Invoke(this, new ExtendedValueChangedEventArgs<string>(refItemId, oldSource, null));
            }
        }

        public void SetReference(RefItemBase item, string sourceId, string info = null)
        {
            var oldSource = string.Empty;
            // Any existing entry is removed first, so a non-blank sourceId stores a fresh RefInfo
            // and a null or blank one just clears the reference.
            if (_refSources.ContainsKey(item.Id))
            {
                oldSource = _refSources[item.Id].SourceId;
                _refSources.Remove(item.Id);
            }
            
            if (!string.IsNullOrWhiteSpace(sourceId))
            {
                if (!_refSources.ContainsKey(item.Id))
                {
                    _refSources[item.Id] = (new RefInfo() { SourceId = sourceId, ItemId = item.Id, Info = info });
                }
                else
                {
                    _refSources[item.Id].SourceId = sourceId;
                    _refSources[item.Id].Info = info;
                }
            }
            // Raised on every call, even when nothing changed. The old source is an empty string
            // when there was no entry.
            ReferenceChanged?.Invoke(this, new ExtendedValueChangedEventArgs<string>(item.Id, oldSource, sourceId));
        }

        public string GetReference(RefItemBase item)
        {
            // Returns null when the item has no entry, which the reference-mode checks treat as
            // having no reference.
            if (_refSources.TryGetValue(item.Id, out var info))
            {
                return info.SourceId;
            }
            return null;
        }

        public bool ContainsReference(string sourceId)
        {
            // Scans every entry, comparing SourceId with ordinal string equality.
            return _refSources.Any(x => x.Value.SourceId == sourceId);
        }

        public bool ContainsReference(RefItemBase item)
        {
            return _refSources.ContainsKey(item.Id);
        }

        public T GetReferencedData<T>(RefItem<T> item)
        {
            // The service is cast to the concrete ReferencedDataService. If another implementation
            // is registered, the cast gives null and the call throws. Returns default(T) when no
            // data is found.
            var refDataService = ServiceManager.Instance.GetService<IReferencedDataService>() as ReferencedDataService;
            if (refDataService.TryGetData<T>(this, item, out T data))
            {
                return data;
            }
            return default(T);
        }

        public T GetReferencedDataOrCustomValue<T>(RefItem<T> item)
        {
            var refDataService = ServiceManager.Instance.GetService<IReferencedDataService>() as ReferencedDataService;
            // Falls back to CustomValue when no data is found or the found data is null. For a
            // value-type T a found value is never null, so a found 0 is returned instead of the
            // custom value.
            if (refDataService.TryGetData<T>(this, item, out T data))
            {
                if (data != null)
                {
                    return data;
                }
                return item.CustomValue;
            }
            return item.CustomValue;
        }

        public object GetReferencedData(RefItemBase item)
        {
            var refDataService = ServiceManager.Instance.GetService<IReferencedDataService>() as ReferencedDataService;
            if (refDataService.TryGetData(this, item, out object data))
            {
                return data;
            }
            return null;
        }

        public object GetReferencedDataOrCustomValue(RefItemBase item)
        {
            var refDataService = ServiceManager.Instance.GetService<IReferencedDataService>() as ReferencedDataService;
            // Same fallback as the generic overload on boxed data, so any non-null value the
            // service finds wins over CustomValue.
            if (refDataService.TryGetData(this, item, out object data))
            {
                if (data != null)
                {
                    return data;
                }
                return item.CustomValue;
            }
            return item.CustomValue;
        }

        public object GetReferencedData(RefInputItem inputItem)
        {
            return GetReferencedData(inputItem.Item);
        }

        public object GetReferencedDataOrCustomValue(RefInputItem inputItem)
        {
            return GetReferencedDataOrCustomValue(inputItem.Item);
        }

        public Type GetReferencedType(RefItemBase item)
        {
            var refDataService = ServiceManager.Instance.GetService<IReferencedDataService>();
            // Uses the referenced source's type when the item has an entry and the service reports
            // a non-null type; otherwise returns the item's declared Type.
            if (_refSources.TryGetValue(item.Id, out var info))
            {
                var sourceType = refDataService.GetSourceType(info.SourceId);
                if (sourceType != null)
                {
                    return sourceType;
                }
            }
            return item.Type;
        }

        public Type GetReferencedType(string sourceID)
        {
            // Returns null for a blank id or for a source the service does not contain.
            if (string.IsNullOrWhiteSpace(sourceID))
            {
                return null;
            }
            var refDataService = ServiceManager.Instance.GetService<IReferencedDataService>();
            if (refDataService.Contains(sourceID))
            {
                return refDataService.GetSourceType(sourceID);
            }
            return null;
        }

        public Type GetReferencedType(RefInputItem inputItem)
        {
            return GetReferencedType(inputItem.Item);
        }

        public virtual bool ValidateRefItem(RefItemBase item)
        {
            // A referenced item is valid only if its source still exists and its type passes
            // CompatibleToRefItemType. An unreferenced item is invalid when it is in reference
            // mode or its type is not customable.
            if (ContainsReference(item))
            {
                // This lookup goes through the overridable RefSources; if that view lacks the id,
                // the item counts as valid.
                if (RefSources.TryGetValue(item.Id, out var info))
                {
                    var refDataType = ServiceManager.Instance.GetService<IReferencedDataService>();
                    if (!refDataType.Contains(info.SourceId))
                    {
                        return false;
                    }
                    var outputType = refDataType.GetSourceType(info.SourceId);
                    if (!CompatibleToRefItemType(outputType, item.Type, item.CompatibleTypes))
                    {
                        return false;
                    };
                }
            }
            else if ((item.IsReferenceMode || !IsCustomableType(item.Type)))
            {
                return false;
            }
            return true;
        }

        public virtual void CleanUpInvalidReference()
        {
            var referencedDataService = ServiceManager.Instance.GetService<IReferencedDataService>();
            // Keys are collected with ToList before removal, because removing from a Dictionary
            // while enumerating it throws. No ReferenceChanged event is raised for removed
            // entries.
            foreach (var refId in _refSources.Where(x => !referencedDataService.Contains(x.Value.SourceId)).Select(x => x.Key).ToList())
            {
                _refSources.Remove(refId);
            }
        }

        protected bool CompatibleToRefItemType(Type candidateType, Type refItemType, IList<Type> compatibleTypes)
        {
            // A non-empty compatibleTypes list replaces the declared type. With [int], a double
            // source fails even for a RefItem<double>.
            if (compatibleTypes != null && compatibleTypes.Count > 0)
            {
                foreach (var type in compatibleTypes)
                {
                    if (type.IsAssignableFrom(candidateType))
                    { 
                        return true;
                    }
                }
                return false;
            }
            if (refItemType.IsAssignableFrom(candidateType))
            {
                return true;
            }
            // IsAssignableFrom returns false for a null candidate, so this check lets an object
            // item accept a source whose type is null.
            if (refItemType.Equals(typeof(object)))
            {
                return true;
            }
            return false;
        }

        protected bool IsCustomableType(Type type)
        {
            return RefItemBase.BaseTypes.Contains(type);
        }

        protected void ClearAllReferences()
        {
            _refSources.Clear();
        }

        /// <summary>
        /// 添加Validate选项
        /// </summary>
        /// <param name="refTitle">用来显示的标题字符串</param>
        /// <param name="refItem">用于做校验的RefItem</param>
        public void AddValidateRefItem(string refTitle, RefItemBase refItem)
        {
            // A repeated item is ignored, so the first title is kept.
            if (!_validateRefItems.ContainsKey(refItem))
            {
                _validateRefItems.Add(refItem, refTitle);
            }
        }

        /// <summary>
        /// 移除Validate选项
        /// </summary>
        /// <param name="refTitle">用来显示的标题字符串</param>
        /// <param name="refItem">用于做校验的RefItem</param>
        public void RemoveValidateRefItem(string refTitle, RefItemBase refItem)
        {
            // refTitle is not used; the entry is found by the item alone.
            if (_validateRefItems.ContainsKey(refItem))
            {
                _validateRefItems.Remove(refItem);
            }
        }

        public List<KeyValuePair<RefItemBase, string>> GetValidateRefItems()
        {
            return OnGetValidateRefItems();
        }

        protected virtual List<KeyValuePair<RefItemBase, string>> OnGetValidateRefItems()
        {
            // Default returns a snapshot list of ValidateRefItems; subclasses can override it to
            // return a different list.
            return ValidateRefItems.ToList();
        }

        /// <summary>
        /// 参数设定反序列化
        /// </summary>
        protected abstract void DoDeserialize(XElement ele);

        /// <summary>
        /// 参数设定序列化
        /// </summary>
        protected abstract XElement DoSerialize();

        public event EventHandler<ExtendedValueChangedEventArgs<string>> ReferenceChanged;
    }
}
