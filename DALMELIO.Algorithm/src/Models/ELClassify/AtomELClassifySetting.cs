/*
 * Holds the settings of a classification step and the editable training state behind it.
 * AtomELClassifySetting writes its flags, model file name and ROI to XML, reloads the model once
 * they are restored, and keeps an ID-to-name category map with a display order that is filled from
 * the training categories and serialized separately. ELClassifyTrainingSetting owns the list of
 * ModelCategoryItem objects, hands out new category IDs and names, and raises change events for
 * every edit. It also follows the atom's loaded-model categories through the atom's
 * ModelCategoriesUpdate event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Tool.ELClassify;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Algorithm.Models.ELClassify
{
    /// <summary>
    /// ModelType, TrainingSetting and the category map are not part of DoSerialize; the map has its
    /// own SerializeCategoryMap/DeserializeCategoryMap pair.
    /// </summary>
    public class AtomELClassifySetting : AtomAlgoSettingSpecBase
    {
        #region Parameters

        public AlgoROISetting ROISetting { get; private set; }

        public PelnoLio.DalreNo_Enum_ELToolModelType_Advanced ModelType { get; set; }

        public ELClassifyTrainingSetting TrainingSetting { get; private set; }

        public Dictionary<int, string> CategoryMap { get; private set; }

        public List<int> CategoryOrders { get; private set; }

        public string ModelFileName { get; set; } = "NA";

        public bool OutputROIImage { get; set; }

        public bool ShowSearchRegion { get; set; }

        public bool ShowResultMark { get; set; } = true;

        #endregion Parameters

        #region Ctor

        public AtomELClassifySetting(IAtom atom)
            : base(atom)
        {
            ROISetting = new AlgoROISetting(atom);
            CategoryMap = new Dictionary<int, string>();
            CategoryOrders = new List<int>();
            // The atom must be an AtomELClassify, because the training setting subscribes to its
            // events inside its constructor.
            TrainingSetting = new ELClassifyTrainingSetting(atom as AtomELClassify);
            ModelType = PelnoLio.DalreNo_Enum_ELToolModelType_Advanced.COMMON_0;
        }

        #endregion Ctor

        #region Constants

        private const string SegROISetting = "ROISetting";
        private const string SegModelFileName = "ModelFileName";
        private const string SegShowSearchRegion = "ShowSearchRegion";
        private const string SegShowResultMark = "ShowResultMark";
        private const string SegOutputROIImage = "OutputROIImage";
        private const string SegCategoryMap = "CategoryMap";
        private const string SegSingleCategoryMap = "SingleCategoryMap";
        private const string SegCategoryID = "ID";
        private const string SegCategoryName = "Name";
        private const string SegCategoryOrders = "Orders";

        #endregion Constants

        #region Override Methods

        protected override XElement DoSerialize()
        {
            var ele = base.DoSerialize();

            ele.SetAttributeValue(SegModelFileName, ModelFileName);
            ele.SetAttributeValue(SegShowSearchRegion, ShowSearchRegion);
            ele.SetAttributeValue(SegShowResultMark, ShowResultMark);
            ele.SetAttributeValue(SegOutputROIImage, OutputROIImage);

            // The ROI output is wrapped in an extra element of the same name, so DoDeserialize
            // reads two levels down.
            ele.Add(new XElement(SegROISetting, ROISetting.Serialize()));

            return ele;
        }

        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);

            // The two display flags fall back to their current values, while the file name and
            // OutputROIImage fall back to fixed defaults.
            ShowSearchRegion = XmlHelper.GetAttributeValue<bool>(ele, SegShowSearchRegion, ShowSearchRegion);
            ShowResultMark = XmlHelper.GetAttributeValue<bool>(ele, SegShowResultMark, ShowResultMark);
            ModelFileName = XmlHelper.GetAttributeValue<string>(ele, SegModelFileName, "NA");
            OutputROIImage = XmlHelper.GetAttributeValue<bool>(ele, SegOutputROIImage, false);

            // Needs the ROISetting wrapper and a same-named child inside it; both come from
            // DoSerialize above.
            ROISetting.Deserialize(ele.Element(SegROISetting).Element(SegROISetting));

            // Reloading runs last, after every attribute and the ROI have been restored.
            if (Atom is AtomELClassify atom)
            {
                atom.LoadModel(false);
            }
        }

        #endregion Override Methods

        #region Method

        /// <summary>
        /// Rebuilds both collections from the training categories in list order, and the first item
        /// wins on a duplicate ID. For example, IDs 3, 1, 3 give the map {3, 1} and the orders [3,
        /// 1].
        /// </summary>
        public void UpdateCategoryMap()
        {
            CategoryMap.Clear();
            CategoryOrders.Clear();
            foreach (var c in TrainingSetting.CategoryItems)
            {
                if (!CategoryMap.ContainsKey(c.ID))
                {
                    CategoryMap.Add(c.ID, c.Name);
                    CategoryOrders.Add(c.ID);
                }
            }
        }

        public XElement SerializeCategoryMap()
        {
            var ele = new XElement(SegCategoryMap);
            var ids = CategoryMap.Keys;
            foreach (var id in ids)
            {
                var single = new XElement(SegSingleCategoryMap);
                single.SetAttributeValue(SegCategoryID, id);
                single.SetAttributeValue(SegCategoryName, CategoryMap[id]);
                ele.Add(single);
            }

            // Orders are stored as one comma-joined attribute, for example "3,1". An empty map
            // gives no children and an empty attribute.
            ele.SetAttributeValue(SegCategoryOrders, string.Join(",", CategoryOrders));

            return ele;
        }

        public void DeserializeCategoryMap(XElement ele)
        {
            // A missing or childless element leaves the current map and orders unchanged.
            if (ele == null || !ele.HasElements)
            {
                return;
            }

            CategoryMap.Clear();
            CategoryOrders.Clear();
            foreach (var single in ele.Elements())
            {
                // A missing ID reads as 1 and a missing name as "NA". Duplicate IDs keep the first
                // name read.
                var id = XmlHelper.GetAttributeValue(single, SegCategoryID, 1);
                var name = XmlHelper.GetAttributeValue(single, SegCategoryName, "NA");
                if (!CategoryMap.ContainsKey(id))
                {
                    CategoryMap.Add(id, name);
                }
            }

            var orders = XmlHelper.GetAttributeValue(ele, SegCategoryOrders, string.Empty);
            if (string.IsNullOrEmpty(orders))
            {
                // Without a stored order, the map's key order is used, and the field is replaced
                // by a new list rather than refilled.
                CategoryOrders = CategoryMap.Keys.ToList();
            }
            else
            {
                // Tokens that are not integers are skipped, so "3,x,1" gives [3, 1]. Parsed IDs
                // are not checked against the map.
                var os = orders.Split(',');
                foreach (var o in os)
                {
                    if (int.TryParse(o, out var n))
                    {
                        CategoryOrders.Add(n);
                    }
                }
            }
        }

        #endregion Method
    }

    public class ELClassifyTrainingSetting
    {
        #region Parameters

        public TrainMode TrainMode { get; set; }

        public string ModelFileName { get; set; }

        public PelnoLio.DalreNo_Enum_ELToolModelType_Advanced ModelType { get; set; }

        public List<ModelCategoryItem> CategoryItems { get; set; }

        #endregion Parameters

        #region Events

        public event CollectionChangedEventHandler<TrainItem> TrainingItemsChanged;

        public event CollectionChangedEventHandler<ModelCategoryItem> ModelCategoriesChanged;

        #endregion Events

        #region Ctor

        /// <summary>
        /// The atom must not be null, because the handler is attached right away.
        /// </summary>
        public ELClassifyTrainingSetting(AtomELClassify atom)
        {
            _atom = atom;
            _atom.ModelCategoriesUpdate += _atom_ModelCategoriesUpdate;

            TrainMode = TrainMode.New;
            // The default name stamps the time from two-digit year down to seconds, so two names
            // made in the same second are equal.
            ModelFileName = "Mod" + DateTime.Now.ToString("yyMMddHHmmss") + ".Smod";
            ModelType = PelnoLio.DalreNo_Enum_ELToolModelType_Advanced.COMMON_0;
            CategoryItems = new List<ModelCategoryItem>();
        }

        #endregion Ctor

        #region Constants and Fileds

        private AtomELClassify _atom;
        /// <summary>
        /// This field is only ever raised, by the loaded-model handler, and is never lowered. It is
        /// the base that GetDefaultCategoryID counts up from.
        /// </summary>
        private int _categoryMaxID;
        private const string SegStandardModelFileName = "Standard.Smod";
        private const string SegFastModelFileName = "Fast.Qmod";

        private const string SegTrainingSetting = "TrainingSetting";
        private const string SegTrainMode = "TrainMode";
        private const string SegModelFileName = "ModelFileName";
        private const string SegModelType = "ModelType";
        private const string SegCategoryPrefix = "Category";

        #endregion Constants and Fileds

        #region Public Methods

        /// <summary>
        /// Only the mode, file name and model type are written. Categories and training items are
        /// not part of this element.
        /// </summary>
        public XElement Serialize()
        {
            var ele = new XElement(SegTrainingSetting);
            ele.SetAttributeValue(SegTrainMode, TrainMode);
            ele.SetAttributeValue(SegModelFileName, ModelFileName);
            ele.SetAttributeValue(SegModelType, ModelType);

            return ele;
        }

        public void Deserialize(XElement ele)
        {
            TrainMode = XmlHelper.GetAttributeValue(ele, SegTrainMode, TrainMode.New);
            // A missing file name reads as empty, not as a new timestamped name.
            ModelFileName = XmlHelper.GetAttributeValue(ele, SegModelFileName, string.Empty);
            ModelType = XmlHelper.GetAttributeValue(ele, SegModelType, PelnoLio.DalreNo_Enum_ELToolModelType_Advanced.COMMON_0);
        }

        /// <summary>
        /// An item whose CategoryID matches no category is dropped without raising an event. The
        /// event args hold removed items first, then added items, with index -1.
        /// </summary>
        public void AddTrainintItem(TrainItem item)
        {
            var category = CategoryItems.FirstOrDefault(p => p.ID == item.CategoryID);
            if (category != null)
            {
                category.TrainingItems.Add(item);
                TrainingItemsChanged?.Invoke(this, new CollectionChangedArgs<TrainItem>(new List<TrainItem>(), new List<TrainItem>() { item }, -1));
            }
        }

        /// <summary>
        /// The event fires whenever the category is found, even if the item was not in its list.
        /// </summary>
        public void RemoveTrainingItem(TrainItem item)
        {
            var category = CategoryItems.FirstOrDefault(p => p.ID == item.CategoryID);
            if (category != null)
            {
                category.TrainingItems.Remove(item);
                TrainingItemsChanged?.Invoke(this, new CollectionChangedArgs<TrainItem>(new List<TrainItem>() { item }, new List<TrainItem>(), -1));
            }
        }

        public void AddCategory()
        {
            var category = new ModelCategoryItem(GetDefaultCategoryID(), GetDefaultCategoryName());
            CategoryItems.Add(category);
            ModelCategoriesChanged?.Invoke(this, new CollectionChangedArgs<ModelCategoryItem>(new List<ModelCategoryItem>(), new List<ModelCategoryItem>() { category }, -1));
        }

        /// <summary>
        /// CanRemove is not checked here, and the event fires even if the item was not in the list.
        /// </summary>
        public void RemoveCategory(ModelCategoryItem categoryItem)
        {
            CategoryItems.Remove(categoryItem);
            ModelCategoriesChanged?.Invoke(this, new CollectionChangedArgs<ModelCategoryItem>(new List<ModelCategoryItem>() { categoryItem }, new List<ModelCategoryItem>(), -1));
        }

        /// <summary>
        /// newIndex applies to the list after removal: moving index 0 to 2 in [A, B, C] gives [B,
        /// C, A]. Both indices must be in range.
        /// </summary>
        public void MoveCategory(int oldIndex, int newIndex)
        {
            var category = CategoryItems[oldIndex];
            CategoryItems.RemoveAt(oldIndex);
            CategoryItems.Insert(newIndex, category);
            ModelCategoriesChanged?.Invoke(this, new CollectionChangedArgs<ModelCategoryItem>(category, newIndex, oldIndex));
        }

        /// <summary>
        /// Flattens training items in category order. TrainedItems are not included.
        /// </summary>
        public List<TrainItem> GetAllTrainingItems()
        {
            List<TrainItem> items = new List<TrainItem>();
            foreach (var category in CategoryItems)
            {
                items.AddRange(category.TrainingItems);
            }
            return items;
        }

        /// <summary>
        /// TrainMode is kept. Old categories are copied before clearing so the event can report
        /// them, and their training items are cleared only after handlers have seen them.
        /// TrainedItems stay as they are.
        /// </summary>
        public void ResetToEmpty()
        {
            ModelFileName = "Mod" + DateTime.Now.ToString("yyMMddHHmmss") + ".Smod";
            ModelType = PelnoLio.DalreNo_Enum_ELToolModelType_Advanced.COMMON_0;

            var oldItems = new List<ModelCategoryItem>(CategoryItems);
            CategoryItems.Clear();
            ModelCategoriesChanged?.Invoke(this, new CollectionChangedArgs<ModelCategoryItem>(oldItems, new List<ModelCategoryItem>(), -1));

            foreach (var cate in oldItems)
            {
                cate.TrainingItems.Clear();
            }
        }

        /// <summary>
        /// The atom's Setting must be an AtomELClassifySetting. The category list becomes a new
        /// list that holds the same item objects as the atom's loaded categories.
        /// </summary>
        public void UpdateToLoaded()
        {
            ResetToEmpty();

            ModelFileName = (_atom.Setting as AtomELClassifySetting).ModelFileName;
            ModelType = (_atom.Setting as AtomELClassifySetting).ModelType;
            CategoryItems = new List<ModelCategoryItem>(_atom.LoadedModelCategoryItems);
            ModelCategoriesChanged?.Invoke(this, new CollectionChangedArgs<ModelCategoryItem>(new List<ModelCategoryItem>(), CategoryItems, -1));
        }

        #endregion Public Methods

        #region Events Handler

        private void _atom_ModelCategoriesUpdate(object sender, CollectionChangedArgs<ModelCategoryItem> e)
        {
            // Only Replace updates are handled. They produce a removal event for all current
            // categories, then an addition event for the loaded ones.
            if (e.Mode == CollectionChangedMode.Replace)
            {
                var oldItems = new List<ModelCategoryItem>(CategoryItems);
                CategoryItems.Clear();
                ModelCategoriesChanged?.Invoke(this, new CollectionChangedArgs<ModelCategoryItem>(oldItems, new List<ModelCategoryItem>(), -1));

                CategoryItems = new List<ModelCategoryItem>(_atom.LoadedModelCategoryItems);
                // For example, loaded IDs 2 and 7 with a stored maximum of 4 raise it to 7, so the
                // next default ID is 8.
                var maxID = CategoryItems.Count > 0 ? CategoryItems.Max(p => p.ID) : 0;
                if (maxID > _categoryMaxID)
                {
                    _categoryMaxID = maxID;
                }
                ModelCategoriesChanged?.Invoke(this, new CollectionChangedArgs<ModelCategoryItem>(new List<ModelCategoryItem>(), CategoryItems, -1));
            }
        }

        #endregion Events Handler

        #region Private Methods

        /// <summary>
        /// Picks the lowest "CategoryN", counting from N = 1, that is used neither in the current
        /// nor in the loaded categories. If Category1 and Category3 exist, the result is Category2.
        /// </summary>
        private string GetDefaultCategoryName()
        {
            string categoryName;
            var index = 0;
            do
            {
                index += 1;
                categoryName = $"{SegCategoryPrefix}{index}";
            } while (CategoryItems.Any(p => p.Name == categoryName)
            || _atom.LoadedModelCategoryItems.Any(p => p.Name == categoryName));

            return categoryName;
        }

        /// <summary>
        /// Starts one above the stored maximum and skips IDs already in use. AddCategory does not
        /// raise the maximum, so with a maximum of 0 and IDs 1 and 2, adding gives 3, and removing
        /// 3 and adding again gives 3 once more.
        /// </summary>
        private int GetDefaultCategoryID()
        {
            var id = _categoryMaxID + 1;
            while (CategoryItems.Any(p => p.ID == id))
            {
                id++;
            }
            return id;
        }

        #endregion Private Methods
    }

    public class ModelCategoryItem
    {
        #region Parameters

        public int ID { get; }

        public string Name { get; set; }

        public int TrainedCount => TrainedItems.Count;

        public List<TrainItem> TrainedItems { get; set; }

        public List<TrainItem> TrainingItems { get; set; }

        /// <summary>
        /// A category can be removed only while it has no trained items. Pending training items do
        /// not count.
        /// </summary>
        public bool CanRemove => TrainedItems.Count == 0;

        #endregion Parameters

        #region Ctor

        public ModelCategoryItem(int id, string name)
        {
            ID = id;
            Name = name;
            TrainedItems = new List<TrainItem>();
            TrainingItems = new List<TrainItem>();
        }

        #endregion Ctor

        #region Method
        
        /// <summary>
        /// Copies only ID and Name. The copy starts with empty trained and training lists.
        /// </summary>
        public ModelCategoryItem Clone()
        {
            return new ModelCategoryItem(ID, Name);
        }

        #endregion Method
    }
}
