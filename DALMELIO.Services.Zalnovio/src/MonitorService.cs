/*
 * Tracks which data items the user has chosen to monitor, covering global variables and atom
 * result or output items. It stores that choice on disk and drops entries whose source is removed.
 * MonitorItem adds a snapshot entry keyed by Id and UnmonitorItem removes one, and each change is
 * announced through MonitoredItemChanged with separate removed and added lists. The service
 * subscribes to page atom changes and variable changes, and its handlers remove matching entries
 * when an atom, an atom data item or a variable is reported removed. Save writes the entries
 * grouped by owner to Config\Monitor\Monitor.mont and returns only an element pointing at that
 * folder. Load reads the file back and refills names, values and types from the live model.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Serialization;
using DALMELIO.Core.Interfaces;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Variable;

namespace DALMELIO.Services.Zalnovio
{
   
    /// <summary>
    /// 监视服务
    /// </summary>
    public class MonitorService : IMonitorService, IResetService
    {
        #region attributes

        /// <summary>
        /// 流程页设置
        /// </summary>
        private IFlowPageSet _flowPageSet;
        /// <summary>
        /// 变量服务
        /// </summary>
        private IVariableService _variableService;
        /// <summary>
        /// SegMonitorService names both the element returned by Save and the root of the file on
        /// disk. SegFolderName is relative to the folder passed to Save and Load.
        /// </summary>
        private const string SegMonitorService = "MonitorService";
        private const string SegSubFolder = "SubFolder";
        private const string SegFolderName = @"Config\Monitor";
        private const string SegOwner = "Owner";
        private const string SegOwnerId = "OwnerId";
        private const string SegItem = "Item";
        private const string SegId = "Id";
        private const string SegItemType = "ItemType";
        private const string FileName = "Monitor.mont";
        private const string VariableParentKey = "Variable";
        #endregion 
        #region properties
        /// <summary>
        /// 已监视的项
        /// </summary>
        public IReadOnlyList<IMonitorItem> MonitoredItems { get; private set; }

        #endregion
        /// <summary>
        /// 已监视的项列表
        /// </summary>
        private List<IMonitorItem> _monitoredItems = new List<IMonitorItem>();

        /// <summary>
        /// 构造方法
        /// </summary>
        public MonitorService()
        {
            // Both services must already be registered in ServiceManager when this constructor
            // runs, since the page set and variable service are read once and kept.
            _flowPageSet = ServiceManager.Instance.GetService<IFlowPageService>().FlowPageSet;
            _variableService = ServiceManager.Instance.GetService<IVariableService>();
            // AsReadOnly wraps the same list rather than copying it, so MonitoredItems reflects
            // every later Add, Remove and Clear without being reassigned.
            MonitoredItems = _monitoredItems.AsReadOnly();
            // Subscriptions are made here; Reset detaches them and attaches them again, and Load
            // attaches them to the pages present at load time.
            RegisterEvents();
        }

        #region methods

        /// <summary>
        /// 监视项
        /// </summary>
        /// <param name="item"></param>
        public void MonitorItem(IDataItem item)
        {
            // Entries are unique by Id. Monitoring an item that is already present does nothing
            // and raises no event.
            var monitorItem = this.GetMonitorItem(item.Id);
            if (monitorItem == null)
            {
                // Variables all share the fixed owner key Variable. Atom items take their parent's
                // Id, which Load later uses to find the atom again.
                var parentid = item is IVariableItem ? VariableParentKey : item.GetParentId();//变量不用找父控件
                monitorItem = new MonitorItem
                {
                    OwnerId = parentid,
                    Id = item.Id,
                    ItemType = item is IVariableItem ? ItemType.Variable : ItemType.Atom,
                    Value = item.Value,
                    Name = item.Name,
                    Type = item.Type
                };

                _monitoredItems.Add(monitorItem);
                // The removed list is empty and the added list holds just the new entry.
                MonitoredItemChanged?.Invoke(
                    this,
                    new CollectionChangedArgs<IMonitorItem>(
                        new List<IMonitorItem>(),
                        new List<IMonitorItem> { monitorItem },
                        -1));
            }
        }

        /// <summary>
        /// 取消监视项
        /// </summary>
        /// <param name="itemId"></param>
        public void UnmonitorItem(string itemId)
        {
            // An unknown Id is ignored silently and no event is raised.
            var item = this.GetMonitorItem(itemId);
            if (item != null)
            {
                _monitoredItems.Remove(item);
                MonitoredItemChanged?.Invoke(
                    this,
                    new CollectionChangedArgs<IMonitorItem>(
                        new List<IMonitorItem> { item },
                        new List<IMonitorItem>(),
                        -1));
            }
        }

        /// <summary>
        /// 判断监视项列表中是否包含指定id的监视项
        /// </summary>
        /// <param name="itemId"></param>
        /// <returns></returns>
        public bool Contains(string itemId)
        {
            var item = this.GetMonitorItem(itemId);
            return item != null;
        }
        #endregion

        #region events

        /// <summary>
        /// 已监视的项发生了变化
        /// </summary>
        public event CollectionChangedEventHandler<IMonitorItem> MonitoredItemChanged;
        #endregion

        #region IProcedures Implements

        /// <summary>
        /// 保存整个
        /// </summary>
        /// <param name="folder"></param>
        /// <returns></returns>
        public XElement Save(string folder)
        {
            // The returned element only records the subfolder name. The items themselves go to a
            // separate file, and Load needs this element to find that file.
            var ele = new XElement(SegMonitorService);
            ele.SetAttributeValue(SegSubFolder, SegFolderName);

            // For example, a folder named proj gives proj\Config\Monitor, which is created if it
            // does not exist yet.
            var monitorFolder = Path.Combine(folder, SegFolderName);
            if (!Directory.Exists(monitorFolder))
            {
                Directory.CreateDirectory(monitorFolder);
            }
            var fileName = Path.Combine(monitorFolder, FileName);
            XElement root = new XElement(SegMonitorService);
            // Entries are grouped by OwnerId, so one Owner element holds every item of the same
            // atom or all variables. For example, two variables and one atom output produce two
            // Owner elements, one with two Item children and one with a single Item child.
            var groups = _monitoredItems.GroupBy(i => i.OwnerId);
            foreach (var group in groups)
            {
                XElement ownerEle = new XElement(SegOwner);
                ownerEle.SetAttributeValue(SegOwnerId, group.Key);
                root.Add(ownerEle);
                foreach (var monitorItem in group)
                {
                    XElement item = new XElement(SegItem);
                    item.SetAttributeValue(SegId, monitorItem.Id);
                    item.SetAttributeValue(SegItemType, monitorItem.ItemType);
                    ownerEle.Add(item);
                }
            }
            // Only Id and ItemType are written per item. Name, value and type are rebuilt from the
            // live model on Load.
            XmlHelper.SaveToDiskDirectly(root, fileName);
            return ele;
        }

        /// <summary>
        /// 加载监视列表
        /// </summary>
        /// <param name="dir"></param>
        /// <param name="ele"></param>
        public void Load(string dir, XElement ele)
        {
            // The list is emptied before reading, and no removal event is raised for the entries
            // cleared here.
            _monitoredItems.Clear();
            RegisterEvents();
            // The path is built from dir plus the SubFolder attribute that Save wrote, plus the
            // fixed file name.
            var fileName = Path.Combine(dir, ele.Attribute(SegSubFolder).Value, FileName);

            if (File.Exists(fileName))
            {
                var root = XElement.Load(fileName);
                if (root != null)
                {
                    foreach (var owner in root.Elements())
                    {
                        foreach (var item in owner.Elements())
                        {
                            // The owner Id comes from the enclosing Owner element, and
                            // ItemType.Atom is the default passed for the item type.
                            var monitorItem = new MonitorItem
                            {
                                OwnerId = XmlHelper.GetAttributeValue<string>(owner, SegOwnerId, null),
                                Id = XmlHelper.GetAttributeValue<string>(item, SegId, null),
                                ItemType = XmlHelper.GetAttributeValue(item, SegItemType, ItemType.Atom),
                            };
                            IDataItem dataItem = null;
                            if (monitorItem.ItemType == ItemType.Variable)
                            {
                                // A variable is found by its own Id in the variable service's
                                // items.
                                dataItem = this._variableService.Items.FirstOrDefault(i => i.Id.Equals(monitorItem.Id));

                            }
                            else if (monitorItem.ItemType == ItemType.Atom)
                            {
                                // An atom item is found in two steps: first the atom by its owner
                                // Id, then the item by Id among its common result items, falling
                                // back to its output items.
                                IAtom atom = _flowPageSet.GetAtom(monitorItem.OwnerId);
                                if (atom != null)
                                {
                                    dataItem = atom.CommonResultItems.GetItemById(monitorItem.Id);
                                    if (dataItem == null)
                                    {
                                        dataItem = atom.OutputItems.GetItemById(monitorItem.Id);
                                    }
                                }

                            }

                            // When no live item is found, the entry is still added with only its
                            // owner, Id and type set, so Name, Value and Type stay null.
                            if (dataItem != null)
                            {
                                monitorItem.Name = dataItem.Name;
                                monitorItem.Value = dataItem.Value;
                                monitorItem.Type = dataItem.Type;
                            }
                            _monitoredItems.Add(monitorItem);
                        }
                    }
                }
                // One event reports all loaded entries as added. Nothing is raised when the file
                // yields no entries or does not exist.
                if (_monitoredItems.Count > 0)
                {
                    MonitoredItemChanged?.Invoke(
                        this,
                        new CollectionChangedArgs<IMonitorItem>(
                            new List<IMonitorItem>(),
                            _monitoredItems,
                            -1));
                }
            }
        }

        /// <summary>
        /// 重置所有流程的监视列表
        /// </summary>
        public void Reset()
        {
            // Handlers are detached here and then reattached by RegisterEvents at the end, so the
            // pages and the variable service hold a single subscription afterwards.
            _flowPageSet.ChildPages.ForEach(p =>
           {
               //子界面的移除子界面元素的事件
               p.AtomsChanged -= OnMainPageAtomsChanged;
           });

            _variableService.VariableChanged -= VariableService_OnVariableChanged;
            // The event fires before Clear, so subscribers are notified of the removal while the
            // items are still in the list.
            this.MonitoredItemChanged?.Invoke(
                this,
                new CollectionChangedArgs<IMonitorItem>(
                    _monitoredItems,
                    new List<IMonitorItem>(),
                    -1));
            _monitoredItems.Clear();
            RegisterEvents();
        }
        #endregion

        #region private methods


        /// <summary>
        /// 注册事件
        /// </summary>
        private void RegisterEvents()
        {
            // Removing each handler before adding it keeps a single subscription per page and per
            // variable service, even though this method runs from the constructor, Load and Reset.
            // Only the pages present at the time of the call are covered.
            _flowPageSet.ChildPages.ForEach(p =>
            {
                //子界面的移除子界面元素的事件
                p.AtomsChanged -= OnMainPageAtomsChanged;
                p.AtomsChanged += OnMainPageAtomsChanged;
            });

            //全局变量的改变移除事件
            _variableService.VariableChanged -= VariableService_OnVariableChanged;
            _variableService.VariableChanged += VariableService_OnVariableChanged;

        }
        /// <summary>
        /// 改变全局变量
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VariableService_OnVariableChanged(object sender, DataItemEventArgs e)
        {
            // Only removals matter here. A variable that is removed takes its monitor entry with
            // it, matched by the variable's Id.
            if (e.ChangeMode == DataItemChangeMode.Removed)
            {
                var item = GetMonitorItem(e.Source.Id);
                if (item != null)
                {
                    _monitoredItems.Remove(item);
                    MonitoredItemChanged?.Invoke(
                        this,
                        new CollectionChangedArgs<IMonitorItem>(
                            new List<IMonitorItem>() { item },//一次只会移除一个
                            new List<IMonitorItem>(),
                            -1));
                }
            }
        }
        /// <summary>
        /// 算子注册完成移除
        /// </summary>
        /// <param name="atom"></param>
        private void AtomRegisterEvents(IAtom atom)
        {
            // The -= before += stops an atom that is reported as added more than once from calling
            // the handler twice.
            if (atom != null)
            {
                //算子的数据删除

                atom.DataItemChanged -= OnAtomOutputItemChanged;
                atom.DataItemChanged += OnAtomOutputItemChanged;
            }
        }
        /// <summary>
        /// 算子容器删减算子
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMainPageAtomsChanged(object sender, CollectionChangedArgs<IAtom> e)
        {
            // Newly added atoms are subscribed so that removal of their data items is seen.
            if (e.AddedItems != null)
            {
                foreach (var atom in e.AddedItems)
                {
                    AtomRegisterEvents(atom);
                }
            }
            if (e.RemovedItems != null)
            {
                List<IMonitorItem> removedItems = new List<IMonitorItem>();
                foreach (var item in e.RemovedItems)
                {
                    // Entries are matched by owner Id and limited to atom items, so variable
                    // entries are never touched. ToList snapshots the matches, because removing
                    // from a List while enumerating it throws.
                    foreach (var monitorItem in _monitoredItems.Where(x => x.ItemType == ItemType.Atom && x.OwnerId.Equals(item.Id)).ToList())
                    {
                        removedItems.Add(monitorItem);
                        _monitoredItems.Remove(monitorItem);
                    }
                }
                // All entries removed for all the deleted atoms are reported in a single event.
                if (removedItems.Any())
                {
                    MonitoredItemChanged?.Invoke(
                                     this,
                                     new CollectionChangedArgs<IMonitorItem>(
                                         removedItems,
                                         new List<IMonitorItem>(),
                                     -1));
                }
            }
        }
        /// <summary>
        /// 算子的数据项改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnAtomOutputItemChanged(object sender, DataItemEventArgs e)
        {
            // A removed atom data item drops the entry with that item's Id.
            if (e.ChangeMode == DataItemChangeMode.Removed)
            {
                var item = GetMonitorItem(e.Source.Id);
                if (item != null)
                {
                    _monitoredItems.Remove(item);
                    MonitoredItemChanged?.Invoke(
                        this,
                        new CollectionChangedArgs<IMonitorItem>(
                            new List<IMonitorItem>() { item },//一次只会移除一个
                            new List<IMonitorItem>(),
                            -1));
                }
            }
        }

        /// <summary>
        /// 获取指定id的监视项
        /// </summary>
        /// <param name="itemId"></param>
        /// <returns></returns>
        private IMonitorItem GetMonitorItem(string itemId)
        {
            // Ids are compared with string Equals, which is ordinal and case-sensitive, and the
            // first match is returned, or null when none exists.
            return _monitoredItems.FirstOrDefault(i => i.Id.Equals(itemId));
        }
        #endregion

    }
    /// <summary>
    /// 监视项
    /// </summary>
    public class MonitorItem : IMonitorItem
    {
        /// <summary>
        /// 拥有者标识
        /// </summary>
        public string OwnerId { get; set; }

        /// <summary>
        /// 监视项Id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 监视类型
        /// </summary>
        public ItemType ItemType { get; set; }

        /// <summary>
        /// 值
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// 监视项名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public Type Type { get; set; }
    }
}
