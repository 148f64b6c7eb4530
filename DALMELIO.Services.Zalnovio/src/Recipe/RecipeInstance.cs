/*
 * Holds one recipe's items together with its id, name, order index and activation flag, and
 * converts that state to and from an XML element. Items sit in the inherited `_items` list. Two
 * lookups go with it: one maps each id to its item, the other maps each name to its id, and the
 * constructor and `UpdateDic` rebuild both from the list. `Deserialize` loads a complete recipe,
 * passes each item id to `IDGenerator` and, when the recipe is activated, registers each item with
 * the referenced-data service. `Import` only overwrites values of items that already exist and
 * match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Recipe;

namespace DALMELIO.Services.Zalnovio.Recipe
{
    /// <summary>
    /// 配方中的一个的具体实现
    /// </summary>
    class RecipeInstance : DataItems<IRecipeItem>, IRecipeInstance
    {
        /// <summary>
        /// 配方子项目名称
        /// </summary>
        public const string SegRecipeInstance = "RecipeInstance";
        public const string SegId = "Id";
        public const string SegName = "Name";
        private const string SegActivated = "Activated";
        private const string SegRecipeItems = "Items";
        public const string SegIndex = "Index";

        /// <summary>
        /// Starts at -1, which is also what `Deserialize` and `Import` keep when the Index
        /// attribute is missing, because both pass the current value as the default.
        /// </summary>
        public int Index { get; private set; } = -1;


        /// <summary>
        /// Items are added in the given order; with duplicate Ids or Names the list keeps every
        /// entry but each lookup keeps only the last one.
        /// </summary>
        public RecipeInstance(string id, int index, string name, IEnumerable<IRecipeItem> items = null)
        {
            Id = id;
            Index = index;
            Name = name;

            // A null item sequence leaves an empty recipe with empty lookups.
            if (items is not null)
            {
                _items.AddRange(items);
                foreach (var each in _items)
                {
                    _itemsDic[each.Id] = each;
                    _nameToIdDic[each.Name] = each.Id;
                }
            }
        }

        /// <summary>
        /// Every value comes from the element through `Deserialize`, so the element must have the
        /// layout that `Serialize` writes.
        /// </summary>
        public RecipeInstance(XElement ele)
        {
            Deserialize(ele);
        }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// Id
        /// </summary>
        public string Id { get; private set; }
        /// <summary>
        /// 是否被激活
        /// </summary>
        public bool Activated { get; internal set; }


        /// <summary>
        /// 克隆对象
        /// </summary>
        /// <returns></returns>
        public IRecipeInstance Clone()
        {
            // The copy starts with no items; its list is then replaced with clones of this
            // recipe's items, and `UpdateDic` fills its lookups, which would otherwise stay empty.
            RecipeInstance instance = new RecipeInstance(Id, Index, Name, null);
            foreach (var each in _items)
            {
                instance._items = new List<IRecipeItem>(_items.Select(x => x.Clone()));
                instance.UpdateDic();
            }

            return instance;
        }
        /// <summary>
        /// 序列化
        /// </summary>
        /// <returns></returns>
        public override XElement Serialize()
        {
            // Writes a RecipeInstance element with Id, Name, Activated and Index attributes and an
            // Items child holding each item's element in list order; `Deserialize` and `Import`
            // read the same names.
            XElement element = new XElement(SegRecipeInstance);
            element.SetAttributeValue(SegId, Id);
            element.SetAttributeValue(SegName, Name);
            element.SetAttributeValue(SegActivated, Activated);
            element.SetAttributeValue(SegIndex, Index);
            //保存配方项
            XElement itemsElement = new XElement(SegRecipeItems);
            element.Add(itemsElement);
            foreach (var each in _items)
            {
                itemsElement.Add(each.Serialize());
            }

            return element;
        }

        /// <summary>
        /// 反序列化，执行者为新配方
        /// </summary>
        /// <param name="ele"></param>
        public override void Deserialize(XElement ele)
        {
            // Missing attributes give a null Id, an empty Name and Activated false.
            Id = XmlHelper.GetAttributeValue<string>(ele, SegId, null);
            Name = XmlHelper.GetAttributeValue<string>(ele, SegName, string.Empty);
            Activated = XmlHelper.GetAttributeValue<bool>(ele, SegActivated, false);
            Index = XmlHelper.GetAttributeValue<int>(ele, SegIndex, Index);

            // The service is fetched once before the loop and used only when the recipe is
            // activated.
            var referenceService = Core.ServiceManager.Instance.GetService<IReferencedDataService>();
            // Clearing first makes a reload replace the items instead of appending to them.
            Clear();

            // Expects an Items child; each of its child elements becomes one `RecipeItem`.
            foreach (var each in ele.Element(SegRecipeItems).Elements())
            {
                RecipeItem recipeItem = new RecipeItem(each);
                Add(recipeItem);
                // Each loaded item id is passed to `IDGenerator` under the Recipe id type.
                IDGenerator.Instance.SetId(Models.Base.IdType.Recipe, recipeItem.Id);
                if (Activated)
                {
                    referenceService.AddItem(recipeItem);
                }
            }
        }

        /// <summary>
        /// 导入
        /// </summary>
        /// <param name="ele"></param>
        /// <param name="overrideExisting"></param>
        public void Import(XElement ele, bool overrideExisting)
        {
            // Reads Index and Name but not Id or Activated; a missing Name attribute sets Name to
            // null.
            var recipeItemsEle = ele.Element(SegRecipeItems);
            Index = XmlHelper.GetAttributeValue<int>(ele, SegIndex, Index);
            Name = XmlHelper.GetAttributeValue<string>(ele, SegName, null);
            // Incoming items are never added, and existing items are never removed; an incoming
            // element only affects an item that already has the same id.
            foreach (var recipeInstance in recipeItemsEle.Elements())
            {
                RecipeItem recipeItemIn = new RecipeItem(recipeInstance);
                var recipeItem = GetItemById(recipeItemIn.Id);

                // All four conditions must hold. For example, an incoming item with a matching id
                // but a different Name is skipped, and nothing is updated at all when
                // `overrideExisting` is false.
                if (overrideExisting && recipeItem is not null && recipeItem.Type == recipeItemIn.Type && recipeItem.Name == recipeItemIn.Name)
                {
                    recipeItem.Description = recipeItemIn.Description;
                    recipeItem.EditMode = recipeItemIn.EditMode;
                    // Only Description, EditMode and Value are taken over; Id, Name and Type stay
                    // as they were.
                    recipeItem.SetValue(recipeItemIn.Value, false);
                }
            }
        }

        /// <summary>
        /// 获取父ID
        /// </summary>
        /// <returns></returns>
        public string GetParentId()
        {
            // Drops the last two underscore-separated parts: for example, "A_B_C_D" gives "A_B".
            // An id with two or fewer parts gives an empty string, because `Take` with a zero or
            // negative count yields nothing.
            var splited = Id.Split('_');
            return string.Join("_", splited.Take(splited.Length - 2).ToArray());
        }

        /// <summary>
        /// 获取子ID
        /// </summary>
        /// <returns></returns>
        public string GetSubId()
        {
            // Keeps the last two parts: for example, "A_B_C_D" gives "C_D". For "X", `Skip(-1)`
            // keeps everything and gives "X". With three or more parts, parent id + "_" + sub id
            // equals Id.
            var splited = Id.Split('_');
            return string.Join("_", splited.Skip(splited.Length - 2).ToArray());
        }

        /// <summary>
        /// 重命名
        /// </summary>
        /// <param name="newName"></param>
        public void Rename(string newName)
        {
            Name = newName;
        }

        /// <summary>
        /// 设置顺序号
        /// </summary>
        /// <param name="index"></param>
        public void SetIndex(int index)
        {
            Index = index;
        }

        /// <summary>
        /// 修改配方ID
        /// </summary>
        /// <param name="newId"></param>
        public void SetId(string newId)
        {
            Id = newId;
        }

        public void SetItemId(string itemId, string newItemId)
        {
            // Finds the first item in the list whose id matches; nothing changes when none does.
            var item = _items.FirstOrDefault(x => x.Id == itemId);
            if (item is not null)
            {
                item.SetId(newItemId);
                if (_itemsDic.ContainsKey(itemId))
                {
                    _itemsDic.Remove(itemId);
                }

                // `Dictionary.Add` throws if `newItemId` is already a key for another item.
                _itemsDic.Add(newItemId, item);
            }
        }

        public void ChangeItemEditMode(string id, DataItemEditMode editMode)
        {
            // Does nothing when no item has this id.
            var item = _items.FirstOrDefault(x => x.Id == id);
            if (item is not null)
            {
                item.EditMode = editMode;
            }
        }

        /// <summary>
        /// 生成参数的方法
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <param name="isFixed"></param>
        /// <param name="type"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        protected override IRecipeItem GenerateItem(string id, string name, bool isFixed, Type type, object value, bool isOtherItem = false)
        {
            // Only the id, name and type arguments are used to build the item.
            return new RecipeItem(id, name, type);
        }

        internal void UpdateDic()
        {
            // Clearing first keeps entries of removed or renamed items from lingering; with
            // duplicate names the last item in the list wins the name lookup.
            _itemsDic.Clear();
            _nameToIdDic.Clear();
            foreach (var each in _items)
            {
                _itemsDic[each.Id] = each;
                _nameToIdDic[each.Name] = each.Id;
            }
        }
    }
}
