/*
 * Keeps a recipe template: an ordered list of item definitions plus an ordered list of instances,
 * where each instance holds its own copy of those items keyed by the same ids. Edits made to the
 * template's items (add, remove, rename, move, retype, edit mode) go first to the template list
 * and then to every instance, and most of them then raise DataItemChanged. Instance and item ids
 * have the form "{template id}_INSTANCE_{n}" and "{template id}_ITEM_{n}", with two counters that
 * are raised to the highest suffix seen. SetActivatedInstance swaps which instance is registered
 * with the referenced-data service and listened to, and may send a recipe-switch signal when the
 * template has a ModulePath item. Serialize, Deserialize and Import move the whole structure to
 * and from XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.GlobalSignal;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Recipe;
using DALMELIO.Services.Zalnovio.GlobalSignal;

namespace DALMELIO.Services.Zalnovio.Recipe
{
    /// <summary>
    /// The two counters only grow. SetInstanceId and SetItemId read the fourth underscore-separated
    /// part of an id as the counter, so ids parse only when the template id itself has exactly one
    /// underscore, as in "A_B" giving "A_B_ITEM_3", where part 3 is "3".
    /// </summary>
    internal class RecipeTemplate : IRecipeTemplate
    {
        #region 文本段落常量定义声明 / Text Segment Constants

        /// <summary>
        /// 配方模版段落
        /// </summary>
        public const string SegRecipeTemplate = "RecipeTemplate";
        /// <summary>
        /// 名称段落
        /// </summary>
        public const string SegName = "Name";
        /// <summary>
        /// 标识段落
        /// </summary>
        public const string SegId = "Id";
        /// <summary>
        /// 当前实例标识段落
        /// </summary>
        private const string SegCurrentInstanceId = "CurrentInstanceId";
        /// <summary>
        /// 数据项集合段落
        /// </summary>
        private const string SegItems = "Items";
        /// <summary>
        /// 配方实例段落
        /// </summary>
        private const string SegInstances = "Instances";
        /// <summary>
        /// 配方实例标识段落
        /// </summary>
        private const string SegInstanceId = "INSTANCE";
        /// <summary>
        /// 数据项标识段落
        /// </summary>
        private const string SegItemId = "ITEM";

        #endregion

        #region 字段属性定义声明 / Fields and Properties

        /// <summary>
        /// 实例自增计数(用于确保实例ID唯一性)
        /// </summary>
        private int _idInstance = 0;
        /// <summary>
        /// 数据项自增计数(用于确保数据项ID唯一性)
        /// </summary>
        private int _idItem = 0;
        /// <summary>
        /// 配方实例集合
        /// </summary>
        private List<IRecipeInstance> _instances = new List<IRecipeInstance>();
        /// <summary>
        /// 配方模版数据集合
        /// </summary>
        private List<IRecipeItem> _items = new List<IRecipeItem>();
        /// <summary>
        /// 名称获取实现
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// 标识获取实现
        /// </summary>
        public string Id { get; private set; }
        /// <summary>
        /// 已激活的实例获取实现
        /// </summary>
        public IRecipeInstance ActivatedInstance { get; private set; }
        /// <summary>
        /// 配方模版集合获取实现
        /// </summary>
        public IReadOnlyList<IRecipeItem> Items { get { return _items; } }
        /// <summary>
        /// 配方实例集合获取实现
        /// </summary>
        public IReadOnlyList<IRecipeInstance> Instances { get { return _instances; } }

        #endregion

        #region 事件声明 / Events

        /// <summary>
        /// 配方实例变更事件
        /// </summary>
        public event EventHandler<RecipeInstanceEventArgs> RecipeInstanceChanged;
        /// <summary>
        /// 数据项变更事件
        /// </summary>
        public event EventHandler<DataItemEventArgs> DataItemChanged;
        /// <summary>
        /// 配方模版变更事件
        /// </summary>
        public event EventHandler<RecipeTemplateEventArgs> RecipeTemplateChanged;
        #endregion

        #region Constructor

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="id">配方模版标识</param>
        /// <param name="name">配方模版名称</param>
        public RecipeTemplate(string id, string name)
        {

            // The lists start empty and the counters start at zero, so the first GenerateItemId
            // call on a template "A_B" yields "A_B_ITEM_1".
            Id = id;
            Name = name;
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="ele">XML元素</param>
        public RecipeTemplate(XElement ele)
        {
            // On a new object ActivatedInstance is null, so Deserialize skips the referenced-data
            // cleanup, fills the empty lists and finally activates the saved current instance.
            Deserialize(ele);
        }
        #endregion

        #region Method

        /// <summary>
        /// 克隆实现
        /// </summary>
        /// <returns>克隆副本</returns>
        public IRecipeTemplate Clone()
        {
            // The clone keeps Id and Name and deep-copies both lists through each element's Clone.
            // ActivatedInstance is not set on the clone, and the new object has no event
            // subscribers.
            RecipeTemplate obj = new RecipeTemplate(this.Id, this.Name)
            {
                _items = new List<IRecipeItem>(this._items.Select(x =>
                {
                    return x.Clone();
                })),
                _instances = new List<IRecipeInstance>(this._instances.Select(x =>
                {
                    return x.Clone();
                }))
            };
            // The counters are recomputed from the cloned ids, so ids the clone generates later
            // continue after the highest copied suffix instead of restarting at 1.
            obj.UpdateInstanceIdIndex();
            obj.UpdateItemIdIndex();
            return obj;
        }
        /// <summary>
        /// 克隆实现
        /// </summary>
        /// <returns>克隆副本</returns>
        public IRecipeInstance CloneRecipeInstance(IRecipeInstance instance)
        {
            // The copy gets a new id from this template's counter, a free "name(n)" name, and a
            // new global index from the recipe service. It is appended to the list and announced
            // as Add, but it is not activated.
            var recipeService = ServiceManager.Instance.GetService<IRecipeService>();

            // The source may be the active instance, so the flag is cleared on the copy. Otherwise
            // two instances would be marked active.
            IRecipeInstance obj = instance.Clone();
            (obj as RecipeInstance).Activated = false;
            string id = this.GenerateInstanceId();
            obj.SetId(id);
            // The name is chosen before the copy is added, so it is unique among the current
            // instances. For example, with "Day" and "Day(1)" present, cloning "Day" gives
            // "Day(2)".
            obj.Rename(this.GetClonedInstanceName(obj.Name));
            obj.SetIndex(recipeService.GetNewInstanceIndex());
            this._instances.Add(obj);

            this.RecipeInstanceChanged?.Invoke(this, new RecipeInstanceEventArgs(obj, RecipeInstanceChangeMode.Add, null, obj));

            return obj;
        }
        /// <summary>
        /// 添加实现
        /// </summary>
        /// <param name="name">实例名称</param>
        /// <returns>添加的实例</returns>
        public IRecipeInstance AddInstance(string name)
        {
            var recipeService = ServiceManager.Instance.GetService<IRecipeService>();

            string id = this.GenerateInstanceId();
            // Each new instance starts with clones of the template items, so its values start as
            // the template's values but change independently.
            var itemValues = this._items.Select(x => x.Clone());
            RecipeInstance instance = new RecipeInstance(id, recipeService.GetNewInstanceIndex(), name, itemValues);
            this.AddInstance(instance);
            return instance;
        }
        /// <summary>
        /// 添加实现
        /// </summary>
        /// <param name="id">实例ID</param>
        /// <param name="name">实例名称</param>
        /// <returns>添加的实例</returns>
        private IRecipeInstance AddInstance(string id, string name)
        {
            var recipeService = ServiceManager.Instance.GetService<IRecipeService>();

            // Used by Import to keep the id read from XML. The instance counter is not touched
            // here.
            var itemValues = this._items.Select(x => x.Clone());
            RecipeInstance instance = new RecipeInstance(id, recipeService.GetNewInstanceIndex(), name, itemValues);
            this.AddInstance(instance);
            return instance;
        }
        /// <summary>
        /// 添加实现
        /// </summary>
        /// <param name="instance">添加的实例</param>
        public void AddInstance(IRecipeInstance instance)
        {
            // Nothing is checked here. The caller must supply an instance with an id that is not
            // already in the list, for example one passed through SetInstanceToNewId first.
            this._instances.Add(instance);
            this.RecipeInstanceChanged?.Invoke(this, new RecipeInstanceEventArgs(instance, RecipeInstanceChangeMode.Add, null, instance));
        }
        /// <summary>
        /// 设置实例新标识实现
        /// </summary>
        /// <param name="instance">实例</param>
        public void SetInstanceToNewId(ref IRecipeInstance instance)
        {
            // Only the id is changed, from this template's counter. The instance is not added to
            // the list and no event is raised.
            string id = this.GenerateInstanceId();
            instance.SetId(id);
        }
        /// <summary>
        /// 移除实现
        /// </summary>
        /// <param name="id">实例ID</param>
        public void RemoveInstance(string id)
        {
            // An unknown id removes nothing and raises no event.
            var result = this._instances.FirstOrDefault(x => x.Id == id);
            if (result != null)
            {
                this._instances.Remove(result);
                this.RecipeInstanceChanged?.Invoke(this, new RecipeInstanceEventArgs(result, RecipeInstanceChangeMode.Remove, result, null));
            }

            // When there is no active instance, result and ActivatedInstance are both null for an
            // unknown id, so this branch also runs and activates the first instance.
            if (this.ActivatedInstance == result)
            {
                // Removing the active instance moves activation to the first remaining instance.
                // With an empty list the id is null, and SetActivatedInstance then unregisters the
                // removed instance and leaves ActivatedInstance null.
                this.SetActivatedInstance(this._instances.FirstOrDefault()?.Id);
            }
        }
        /// <summary>
        /// 重命名实现
        /// </summary>
        /// <param name="newName">实例新名称</param>
        public void Rename(string newName)
        {
            string oldName = this.Name;
            // The name is not checked for uniqueness. The event carries the old name and the new
            // name.
            this.Name = newName;
            this.RecipeTemplateChanged?.Invoke(this, new RecipeTemplateEventArgs(this, RecipeTemplateChangeMode.Rename, oldName, newName));
        }
        /// <summary>
        /// 添加数据项实现
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="type">类型</param>
        /// <returns>添加的数据项</returns>
        public IRecipeItem AddItem(string name, Type type)
        {
            // The id comes from the item counter. The private AddItem then puts an entry for this
            // item into every instance and raises Added.
            RecipeItem item = new RecipeItem(this.GenerateItemId(), name, type);
            this.AddItem(item);
            return item;
        }
        /// <summary>
        /// 移除数据项实现
        /// </summary>
        /// <param name="id">标识</param>
        public void RemoveItem(string id)
        {
            var result = this._items.FirstOrDefault(x => x.Id == id);
            if (result != null)
            {
                // The referenced-data service only holds the items of the active instance (see
                // AddItem and SetActivatedInstance). With no active instance there is nothing
                // registered to remove.
                if (this.ActivatedInstance != null)
                {
                    // 配方放源在可移除的时候才进行移除，防止性能损失
                    ServiceManager.Instance.GetService<IReferencedDataService>().RemoveItem(id);
                }
                this._items.Remove(result);

                // 需要同步把实例移除 
                foreach (var instance in this._instances)
                {
                    // Each instance drops its entry with the same id, so instances keep exactly
                    // the template's item set.
                    instance.Remove(id);
                }
                this.DataItemChanged?.Invoke(this, new DataItemEventArgs(result, DataItemChangeMode.Removed, result, null));
            }
        }
        /// <summary>
        /// 重命名实现
        /// </summary>
        /// <param name="id">标识</param>
        /// <param name="newName">名称</param>
        public bool RenameItem(string id, string newName)
        {
            // The check includes the item being renamed, so renaming an item to its current name
            // returns false. An unknown id with a free name returns true and changes nothing.
            if (this._items.Any(x => x.Name == newName))
            {
                return false;
            }
            var result = this._items.FirstOrDefault(x => x.Id == id);
            if (result != null)
            {
                string oldValue = result.Name;
                result.Rename(newName);
                foreach (var instance in this._instances)
                {
                    // Instances rename their entry by id, so their item names stay equal to the
                    // template's.
                    instance.Rename(id, newName);
                }
                this.DataItemChanged?.Invoke(this, new DataItemEventArgs(result, DataItemChangeMode.Renamed, oldValue, newName));
            }
            return true;
        }
        /// <summary>
        /// 向前移动实现
        /// </summary>
        /// <param name="id">标识</param>
        public void ForewardItem(string id)
        {
            var result = this._items.FirstOrDefault(x => x.Id == id);
            if (result != null)
            {
                int index = this._items.IndexOf(result);
                // An item already at index 0 is left in place and no event is raised.
                if (index > 0)
                {
                    this._items.Remove(result);
                    this._items.Insert(index - 1, result);

                    foreach (var instance in this._instances)
                    {
                        // Each instance moves its own entry the same way, so item order stays
                        // aligned with the template. Moving index 2 reports Moved with old index 2
                        // and new index 1.
                        instance.MoveForeward(id);
                    }
                    this.DataItemChanged?.Invoke(this, new DataItemEventArgs(result, DataItemChangeMode.Moved, index, index - 1));
                }
            }
        }
        /// <summary>
        /// 向后移动实现
        /// </summary>
        /// <param name="id">标识</param>
        public void BackwardItem(string id)
        {
            var result = this._items.FirstOrDefault(x => x.Id == id);
            if (result != null)
            {
                int index = this._items.IndexOf(result);
                // The last item (index Count - 1) stays put. Otherwise it swaps with its
                // successor, for example index 1 to 2 in a three-item list.
                if (index < this._items.Count - 1)
                {
                    this._items.Remove(result);
                    this._items.Insert(index + 1, result);

                    foreach (var instance in this._instances)
                    {
                        instance.MoveBackward(id);
                    }
                    this.DataItemChanged?.Invoke(this, new DataItemEventArgs(result, DataItemChangeMode.Moved, index, index + 1));
                }
            }
        }
        /// <summary>
        /// 向前移动实现
        /// </summary>
        /// <param name="id">标识</param>
        public void ForewardInstance(string id)
        {
            // Only the template's instance order changes. The instances' contents are untouched,
            // and the event reports the old and new positions.
            var result = this._instances.FirstOrDefault(x => x.Id == id);
            if (result != null)
            {
                int index = this._instances.IndexOf(result);
                if (index > 0)
                {
                    this._instances.Remove(result);
                    this._instances.Insert(index - 1, result);
                    this.RecipeInstanceChanged?.Invoke(this, new RecipeInstanceEventArgs(result, RecipeInstanceChangeMode.Move, index, index - 1));
                }
            }
        }
        /// <summary>
        /// 向后移动实现
        /// </summary>
        /// <param name="id">标识</param>
        public void BackwardInstance(string id)
        {
            var result = this._instances.FirstOrDefault(x => x.Id == id);
            if (result != null)
            {
                int index = this._instances.IndexOf(result);
                // The last instance stays put. Any other instance swaps with the one after it.
                if (index < this._instances.Count - 1)
                {
                    this._instances.Remove(result);
                    this._instances.Insert(index + 1, result);
                    this.RecipeInstanceChanged?.Invoke(this, new RecipeInstanceEventArgs(result, RecipeInstanceChangeMode.Move, index, index + 1));
                }
            }
        }
        /// <summary>
        /// 变更类型实现
        /// </summary>
        /// <param name="id">标识</param>
        /// <param name="newType">新类型</param>
        public void ChangeType(string id, Type newType)
        {
            var result = this._items.FirstOrDefault(x => x.Id == id);
            if (result != null)
            {
                // The template item and every instance entry change type by id. No DataItemChanged
                // event is raised here.
                result.ChangeType(newType);
                foreach (var instance in this._instances)
                {
                    instance.ChangeType(id, newType);
                }
            }
        }
        /// <summary>
        /// 更改编辑模式实现
        /// </summary>
        /// <param name="id">标识</param>
        /// <param name="editMode">编辑模式</param>
        public void ChangeItemEditMode(string id, DataItemEditMode editMode)
        {
            var result = this._items.FirstOrDefault(x => x.Id == id);
            if (result != null)
            {
                // The edit mode is set on the template item and on each instance entry with the
                // same id, again without raising an event.
                result.EditMode = editMode;
                foreach (var instance in this._instances)
                {
                    instance.ChangeItemEditMode(id, editMode);
                }
            }
        }

        /// <summary>
        /// 设置当前配方实例实现
        /// </summary>
        /// <param name="id">实例标识</param>
        /// <param name="forceChange">强制发送改变信号</param>
        public void SetActivatedInstance(string id, bool forceChange = false)
        {
            bool result = true;
            var instance = this._instances.FirstOrDefault(x => x.Id == id);
            // result is false when there was no active instance or the id is unknown. A false
            // result later suppresses the switch signal, so the first activation (for example from
            // Deserialize) sends none.
            if (ActivatedInstance == null || instance == null)
            {
                result = false;
            }
            // 如果已有当前实例，并且当前实例没有变化，则直接返回，但强制模式时会强制发送求下载信号
            if (ActivatedInstance == instance && result)
            {
                if (forceChange)
                {
                    if (this.ContainsModulePath())
                    {
                        var signalService = ServiceManager.Instance.GetService<IGlobalSignalService>();
                        if (signalService != null && this.ActivatedInstance != null && signalService.PreSwitchRecipe(this.Id))
                        {
                            SwitchRecipeSignal signal = new SwitchRecipeSignal(this.Id, this.ActivatedInstance.Id, this.ActivatedInstance.Index);
                            signalService.RecipeInstanceChanged(signal);
                        }
                    }
                }
                return;
            }

            var service = ServiceManager.Instance.GetService<IReferencedDataService>();
            // The old instance (possibly null) is unregistered from the referenced-data service
            // before its flag is cleared and before the new instance, possibly null, is
            // registered.
            service.RemoveRecipeInstance(ActivatedInstance);
            if (ActivatedInstance != null)
            {
                (ActivatedInstance as RecipeInstance).Activated = false;
            }
            var old = ActivatedInstance;
            if (old != null)
            {
                // The old instance is unsubscribed, so value changes on instances that are no
                // longer active no longer reach this template.
                old.DataItemChanged -= this.Instance_DataItemChanged;
            }
            this.ActivatedInstance = instance;
            if (ActivatedInstance != null)
            {
                (ActivatedInstance as RecipeInstance).Activated = true;
            }
            service.AddRecipeInstance(instance);
            if (ActivatedInstance != null)
            {
                // The handler is removed before it is added, so the instance holds at most one
                // subscription even if it was already subscribed.
                ActivatedInstance.DataItemChanged -= this.Instance_DataItemChanged;
                ActivatedInstance.DataItemChanged += this.Instance_DataItemChanged;
            }
            // The Active event carries the previous and new instance, and either may be null.
            this.RecipeInstanceChanged?.Invoke(this, new RecipeInstanceEventArgs(instance, RecipeInstanceChangeMode.Active, old, instance));

            // The switch signal goes out only for a real change between two existing instances in
            // a template that has a ModulePath item, and only if PreSwitchRecipe returns true for
            // this template id.
            if (this.ContainsModulePath() && result)
            {
                var signalService = ServiceManager.Instance.GetService<IGlobalSignalService>();
                if (signalService != null && this.ActivatedInstance != null && signalService.PreSwitchRecipe(this.Id))
                {
                    SwitchRecipeSignal signal = new SwitchRecipeSignal(this.Id, this.ActivatedInstance.Id, this.ActivatedInstance.Index);
                    signalService.RecipeInstanceChanged(signal);
                }
            }
        }
        /// <summary>
        /// 是否包含模块路径数据项
        /// </summary>
        private bool ContainsModulePath()
        {
            // This compares exact types, so a subtype of ModulePath would not count.
            return this._items.Any(x => x.Type == typeof(ModulePath));
        }
        /// <summary>
        ///  数据项变更之发生事件处理
        /// </summary>
        ///<param name="sender">发送方</param>
        ///<param name="e">事件参数</param>
        private void Instance_DataItemChanged(object sender, DataItemEventArgs e)
        {
            // The event is forwarded with the instance as sender, not the template, so subscribers
            // can tell which instance changed.
            this.DataItemChanged?.Invoke(sender, e);

            if (e.ChangeMode == DataItemChangeMode.ValueChanged)
            {
                var instance = sender as IRecipeInstance;
                // Only the active instance is subscribed, but the id is checked again. A value
                // change on a ModulePath item of the active instance fires SignalTrigger rather
                // than RecipeInstanceChanged.
                if (instance != null && this.ActivatedInstance != null && instance.Id == this.ActivatedInstance.Id)
                {
                    var item = e.Source as IRecipeItem;
                    if (item != null && item.Type == typeof(ModulePath))
                    {
                        var signalService = ServiceManager.Instance.GetService<IGlobalSignalService>();
                        if (signalService != null)
                        {
                            SwitchRecipeSignal signal = new SwitchRecipeSignal(this.Id, instance.Id, instance.Index);
                            signalService.SignalTrigger(signal);
                        }
                    }
                }
            }
        }

        #region 序列化反序列化
        /// <summary>
        /// 序列化
        /// </summary>
        /// <returns>XML元素</returns>
        public XElement Serialize()
        {
            // The layout is a RecipeTemplate element with Id, Name and CurrentInstanceId
            // attributes, holding an Items element and an Instances element. XLinq's
            // SetAttributeValue with null omits the attribute, so with no active instance
            // CurrentInstanceId is absent.
            XElement ele = new XElement(SegRecipeTemplate);
            ele.SetAttributeValue(SegId, Id);
            ele.SetAttributeValue(SegName, Name);
            ele.SetAttributeValue(SegCurrentInstanceId, ActivatedInstance?.Id);
            XElement elements = new XElement(SegItems);
            ele.Add(elements);
            foreach (var item in this._items)
            {
                elements.Add(item.Serialize());
            }
            XElement instances = new XElement(SegInstances);
            ele.Add(instances);
            foreach (var item in this._instances)
            {
                instances.Add(item.Serialize());
            }
            return ele;
        }
        /// <summary>
        /// 反序列化
        /// </summary>
        ///<param name="ele">XML元素</param>
        public void Deserialize(XElement ele)
        {
            // When this runs on a template that already has an active instance, that instance's
            // item ids are first removed from the referenced-data service.
            if (this.ActivatedInstance != null)
            {
                var service = ServiceManager.Instance.GetService<IReferencedDataService>();
                foreach (var item in this.ActivatedInstance.Items)
                {
                    service.RemoveItem(item.Id);
                }
            }

            this.Id = XmlHelper.GetAttributeValue<string>(ele, SegId, null);
            this.Name = XmlHelper.GetAttributeValue<string>(ele, SegName, string.Empty);
            var currentInstanceId = XmlHelper.GetAttributeValue<string>(ele, SegCurrentInstanceId, null);
            // Entries read from XML are appended to the existing lists. A missing Items or
            // Instances element makes the Elements() call throw a NullReferenceException.
            var eleItems = ele.Element(SegItems).Elements();
            foreach (var item in eleItems)
            {
                RecipeItem obj = new RecipeItem(item);
                this._items.Add(obj);
                // Each loaded id raises the counter to at least its suffix, so ids generated later
                // do not reuse a loaded number.
                this.SetItemId(obj.Id);
            }
            var eleInstances = ele.Element(SegInstances).Elements();
            foreach (var item in eleInstances)
            {
                RecipeInstance obj = new RecipeInstance(item);
                this._instances.Add(obj);
                this.SetInstanceId(obj.Id);
            }
            // A missing CurrentInstanceId gives null, which leaves no instance active.
            this.SetActivatedInstance(currentInstanceId);
        }
        /// <summary>
        /// 导入实现
        /// </summary>
        ///<param name="ele">XML元素</param>
        ///<param name="overrideExisting">覆盖已有标志位</param>
        ///<param name="addedInstances">已添加的实例集合</param>
        ///<param name="skipedInstances">已跳过的实例集合</param>
        ///<param name="addedItems">已添加的数据集合</param>
        ///<param name="modifiedItems">已修改的数据集合</param>
        ///<param name="skipedItems">已跳过的数据集合</param>
        public void Import(
            XElement ele,
            bool overrideExisting,
            out List<string> addedInstances,
            out List<string> skipedInstances,
            out List<string> addedItems,
            out List<string> modifiedItems,
            out List<string> skipedItems)
        {
            addedInstances = new List<string>();
            skipedInstances = new List<string>();
            addedItems = new List<string>();
            modifiedItems = new List<string>();
            skipedItems = new List<string>();

            string oldName = this.Name;
            // The name is overwritten first, so every result label "TemplateName.ItemName" uses
            // the imported name. A missing Name attribute sets Name to null. Rename is raised even
            // when the name is unchanged.
            this.Name = XmlHelper.GetAttributeValue<string>(ele, SegName, null);
            this.RecipeTemplateChanged?.Invoke(this, new RecipeTemplateEventArgs(this, RecipeTemplateChangeMode.Rename, oldName, this.Name));
            var recipeService = ServiceManager.Instance.GetService<IRecipeService>();

            var eleItems = ele.Element(SegItems).Elements();
            foreach (var eleItem in eleItems)
            {
                RecipeItem item = new RecipeItem(eleItem);
                // Items are matched by id. New ids are added regardless of overrideExisting,
                // unless their name is taken.
                var result = this._items.FirstOrDefault(x => x.Id == item.Id);
                if (result == null)
                {
                    //1，忽略配方中已有同名测量数据(替代条件：新增)
                    if (this._items.Any(x => x.Name == item.Name))
                    {
                        skipedItems.Add(this.Name + "." + item.Name);
                    }
                    else
                    {
                        // The private overload keeps the imported id, raises the item counter and
                        // adds the item to every instance.
                        this.AddItem(item);
                        addedItems.Add(this.Name + "." + item.Name);
                    }
                }
                else if (overrideExisting && result.Type == item.Type)
                {
                    // A rename is allowed only if the imported name is not held by another item.
                    // Otherwise the whole item is skipped, values included.
                    if ((item.Name != result.Name) && this._items.Any(x => x.Name == item.Name))
                    {
                        skipedItems.Add(this.Name + "." + item.Name);
                    }
                    else
                    {
                        if (item.Name != result.Name)
                        {
                            this.RenameItem(result.Id, item.Name);    //2，析出ID,修改测量数据名称（替代条件：不忽略）
                        }

                        result.EditMode = item.EditMode;
                        result.Description = item.Description;
                        result.SetValue(item.Value, false);           //3，同ID，同名，深度还原测量数据(替代条件：锁定与否设置为相同状态)
                        modifiedItems.Add(this.Name + "." + item.Name);
                    }
                }
                else
                {
                    skipedItems.Add(this.Name + "." + item.Name);
                }
            }

            // Items are processed before instances, so instances created below already carry any
            // newly added items.
            var eleInstances = ele.Element(SegInstances).Elements();
            foreach (var eleInstance in eleInstances)
            {
                string instanceId = XmlHelper.GetAttributeValue<string>(eleInstance, SegId, null);
                string instanceName = XmlHelper.GetAttributeValue<string>(eleInstance, SegName, null);
                int index = XmlHelper.GetAttributeValue<int>(eleInstance, "Index", 0);
                // An instance is skipped when another instance in this template already has its
                // name, or when the recipe service already maps the XML Index to an instance with
                // a different id.
                if (this._instances.Where(x => x.Id != instanceId).Any(x => x.Name == instanceName)
                    || recipeService.GetRecipeInstance(index).Item2 != null && recipeService.GetRecipeInstance(index).Item2?.Id != instanceId)
                {
                    skipedInstances.Add(Name + "." + instanceName);
                }
                else
                {
                    var result = this._instances.FirstOrDefault(x => x.Id == instanceId);
                    if (result != null)
                    {
                        // An existing id merges the XML into that instance whatever
                        // overrideExisting is, but it is not recorded in any result list.
                        result.Import(eleInstance, overrideExisting);
                    }
                    else if (overrideExisting)
                    {
                        // An unknown id is created only under overrideExisting. It gets a new
                        // index from the recipe service; the XML Index is used here only for the
                        // clash check.
                        IRecipeInstance obj = this.AddInstance(instanceId, instanceName);
                        obj.Import(eleInstance, overrideExisting);
                        addedInstances.Add(Name + "." + obj.Name);
                    }
                }
            }
        }

        #endregion

        #region Id相关方法实现
        /// <summary>
        /// 获取父代Id实现
        /// </summary>
        ///<returns>返回值及参数说明<see cref="string"/></returns>
        public string GetParentId()
        {
            // Everything but the last two underscore parts is returned, so "A_B_C_D" gives "A_B".
            // An id with fewer than two parts gives an empty string.
            string[] splits = this.Id.Split('_');
            return string.Join("_", splits.Take(splits.Length - 2).ToArray());
        }
        /// <summary>
        /// 获取SubIdt实现
        /// </summary>
        ///<returns>返回值及参数说明<see cref="string"/></returns>
        public string GetSubId()
        {
            string[] splits = this.Id.Split('_');
            // Only the last two underscore parts are kept, so "A_B_C_D" gives "C_D" and "X" gives
            // "X".
            return string.Join("_", splits.Skip(splits.Length - 2).ToArray());
        }
        /// <summary>
        /// 设置新ID实现
        /// </summary>
        /// <param name="newId">新IDt</param>
        public void SetId(string newId)
        {
            this.Id = newId;

            foreach (var item in this._instances)
            {
                // The kind and counter suffix are kept. With newId "P_Q", "A_B_INSTANCE_3" becomes
                // "P_Q_INSTANCE_3", so the counters stay valid.
                string newInstanceId = newId + "_" + item.GetSubId();
                item.SetId(newInstanceId);     // 设置实例新Id
            }
            foreach (var item in this._items)
            {
                // 保存老Id
                string oldItemId = item.Id;
                // 修正Item的Id
                string newItemId = newId + "_" + item.GetSubId();
                item.SetId(newItemId);
                // 修正实例中的Item标识
                foreach (var instance in this._instances)
                {
                    // Each instance re-keys its entry from the old item id to the new one, so the
                    // template-to-instance link by id survives the rename.
                    instance.SetItemId(oldItemId, newItemId);
                }
            }
        }
        #endregion
        #region Item相关方法实现
        /// <summary>
        /// 克隆集合项实现
        /// </summary>
        /// <param name="recipeItem">配方项</param>
        /// <returns>克隆的配方项</returns>
        public IRecipeItem CloneItem(IRecipeItem recipeItem)
        {
            // The clone gets a fresh id and a free "name(n)" name, then AddItem propagates it to
            // every instance with a copy of its value.
            var clone = recipeItem.Clone();
            clone.SetId(this.GenerateItemId());
            clone.Rename(this.GetClonedItemName(clone.Name));
            this.AddItem(clone);
            return clone;
        }
        //添加
        ///<param name="item">参数</param>
        private void AddItem(IRecipeItem item)
        {
            // Names are not checked here. SetItemId raises the counter, which matters for imported
            // items that keep their own id.
            this._items.Add(item);
            SetItemId(item.Id);
            foreach (var instance in this._instances)
            {
                // Each instance adds an entry with the template's id, name and type. Only values
                // implementing ICloneable are copied into it here.
                var addedItem = instance.Add(item.Id, item.Name, false, item.Type, null, false);
                if (item.Value is ICloneable cloneable)
                {
                    // 更新数据.
                    addedItem.SetValue(cloneable.Clone(), false);
                }
            }

            // 如果存在激活的配方实例，则也必须添加
            if (this.ActivatedInstance != null)
            {
                var referenceService = ServiceManager.Instance.GetService<IReferencedDataService>();
                // The active instance's new entry, found by id, is registered with the
                // referenced-data service like the rest of its items.
                referenceService.AddItem(this.ActivatedInstance.Items.FirstOrDefault(x => x.Id == item.Id));
            }
            this.DataItemChanged?.Invoke(this, new DataItemEventArgs(item, DataItemChangeMode.Added, null, item));
        }
        //生成实例Id
        ///<returns>返回值及参数说明<see cref="string"/></returns>
        private string GenerateInstanceId()
        {
            // The counter is incremented before formatting, so ids start at 1. For template "A_B"
            // the first id is "A_B_INSTANCE_1".
            this._idInstance++;
            return string.Format("{0}_{1}_{2}", this.Id, RecipeTemplate.SegInstanceId, this._idInstance);
        }
        //设置实例Id
        ///<param name="id">参数</param>
        private void SetInstanceId(string id)
        {
            var splits = id.Split('_');
            // Math.Max keeps the counter from going down. An id with fewer than four parts throws
            // IndexOutOfRangeException, and a non-numeric fourth part throws FormatException.
            this._idInstance = Math.Max(this._idInstance, Int32.Parse(splits[3]));
        }
        //生成子项Id
        ///<returns>返回值及参数说明<see cref="string"/></returns>
        private string GenerateItemId()
        {
            this._idItem++;
            // Same scheme as instances, with "ITEM" as the kind, for example "A_B_ITEM_2" after
            // one earlier item.
            return string.Format("{0}_{1}_{2}", this.Id, RecipeTemplate.SegItemId, this._idItem);
        }
        //设置数据项Id
        ///<param name="id">参数</param>
        private void SetItemId(string id)
        {
            var splits = id.Split('_');
            // Same parsing rule as SetInstanceId, applied to the item counter.
            this._idItem = Math.Max(this._idItem, Int32.Parse(splits[3]));
        }
        #endregion

        #region 命名方法
        //获取克隆子项名称
        ///<param name="name">参数</param>
        ///<returns>返回值及参数说明<see cref="string"/></returns>
        private string GetClonedItemName(string name)
        {
            int index = 1;
            // Suffixes 1, 2 and so on are tried until one is free among the item names. Cloning
            // "X(1)" gives "X(1)(1)", because the suffix is appended to the whole name.
            while (this._items.Any(x => x.Name == string.Format("{0}({1})", name, index)))
            {
                index++;
            }
            return string.Format("{0}({1})", name, index);
        }
        //获取克隆实例名称
        ///<param name="name">参数</param>
        ///<returns>返回值及参数说明<see cref="string"/></returns>
        private string GetClonedInstanceName(string name)
        {
            int index = 1;
            // Same search over instance names. With "Day(1)" taken, cloning "Day" gives "Day(2)".
            while (this._instances.Any(x => x.Name == string.Format("{0}({1})", name, index)))
            {
                index++;
            }
            return string.Format("{0}({1})", name, index);
        }
        //更新实例Id自增数字
        private void UpdateInstanceIdIndex()
        {
            // Used after Clone to raise the counter past every copied instance id. Because
            // SetInstanceId uses Math.Max, running it again never lowers the counter.
            foreach (var item in this._instances)
            {
                this.SetInstanceId(item.Id);
            }
        }
        //更新项Id自增数字
        private void UpdateItemIdIndex()
        {
            // Same for items, so ids from GenerateItemId on a clone do not collide with copied
            // item ids.
            foreach (var item in this._items)
            {
                this.SetItemId(item.Id);
            }
        }
        #endregion
        #endregion
    }
}
