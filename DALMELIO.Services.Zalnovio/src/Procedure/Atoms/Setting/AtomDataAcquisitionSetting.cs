/*
 * Holds the column list for the data-acquisition atom and saves it to and loads it from XML. Each
 * AcquisitionSetting pairs a column name and id with a reference to an input value and that
 * value's type. The outer setting adds and removes items, picks a free default name, and raises
 * AcquisitionsChanged with the added or removed items. Renaming an item immediately updates its
 * column's display name in the atom's latest active acquisition table.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.DBManager;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Setting
{
    /// <summary>
    /// 数据采集结果配置
    /// </summary>
    public class AtomDataAcquisitionSetting : AtomInputSettingBase
    {
        /// <summary>
        /// The element that wraps the item list; DoSerialize writes it and DoDeserialize requires
        /// it.
        /// </summary>
        private const string SegAcquisitionSettings = "AcquisitionSettings";

        private IAtom _atom;

        /// <summary>
        /// The Acquisitions setter replaces this whole list without raising AcquisitionsChanged.
        /// </summary>
        private List<AcquisitionSetting> _acquisitions = new List<AcquisitionSetting>();

        public AtomDataAcquisitionSetting(IAtom atom)
        {
            _atom = atom;
        }

        /// <summary>
        /// Gets the atom.
        /// </summary>
        public IAtom Atom
        {
            get { return _atom; }
        }

        /// <summary>
        /// gets and sets the Acquisitions.
        /// </summary>
        public List<AcquisitionSetting> Acquisitions
        {
            get { return _acquisitions; }
            set { _acquisitions = value; }
        }

        /// <summary>
        /// A plain public delegate field rather than an event, so any caller can assign or invoke
        /// it. Within this class only AddItem and RemoveItem raise it.
        /// </summary>
        public CollectionChangedEventHandler<AcquisitionSetting> AcquisitionsChanged;

        /// <summary>
        /// Appends to the existing list rather than clearing it. If the wrapper element is missing,
        /// Element returns null and the loop throws.
        /// </summary>
        protected override void DoDeserialize(XElement ele)
        {
            foreach (var e in ele.Element(SegAcquisitionSettings).Elements())
            {
                var acquisition = new AcquisitionSetting(this);
                acquisition.Deserialize(e);
                _acquisitions.Add(acquisition);
            }
        }

        /// <summary>
        /// Wraps the items in a SegSetting element, and each item writes its own child element.
        /// </summary>
        protected override XElement DoSerialize()
        {
            XElement eleSetting = new XElement(SegSetting);

            XElement eleAcquisitions = new XElement(SegAcquisitionSettings);
            eleSetting.Add(eleAcquisitions);

            foreach (var item in _acquisitions)
            {
                eleAcquisitions.Add(item.Serialize());
            }

            return eleSetting;
        }

        /// <summary>
        /// The new item is added before the name search, but its name is still empty, so it never
        /// collides. The loop takes the lowest free ColumnN: with Column1 and Column3 present it
        /// stops at 2. At most Count-1 names can be taken, so a free index within 1..Count always
        /// exists.
        /// </summary>
        public void AddItem()
        {
            var coll = new AcquisitionSetting(this);
            _acquisitions.Add(coll);

            // 自动生成新名称
            int idx = 1;
            for (; idx <= _acquisitions.Count; idx++)
            {
                if (!_acquisitions.Any(c => c.Name.Equals(string.Format("Column{0}", idx))))
                {
                    break;
                }
            }

            coll.Name = string.Format("Column{0}", idx);

            // 重置序列
            AcquisitionsChanged?.Invoke(this, 
                new CollectionChangedArgs<AcquisitionSetting>(new List<AcquisitionSetting>(), new List<AcquisitionSetting> { coll }));
        }

        /// <summary>
        /// Releases the item's source reference first. The event fires only if the item was
        /// actually in the list.
        /// </summary>
        public void RemoveItem(AcquisitionSetting collect)
        {
            RemoveReference(collect.Source);
            if (_acquisitions.Remove(collect))
            {
                AcquisitionsChanged?.Invoke(this, new CollectionChangedArgs<AcquisitionSetting>(new List<AcquisitionSetting> { collect }, new List<AcquisitionSetting>()));
            }
        }
    }

    public class AcquisitionSetting : DALMELIO.Models.Base.Specific.ISerialize
    {
        private const string SegAcquisition = "Acquisition";
        private const string SegId = "Id";
        private const string SegName = "Name";
        private const string SegSource = "Source";
        private const string SegSourceType = "SourceType";


        /// <summary>
        /// Column id in the acquisition table; it stays 0 until CreateDataAcquisitionTable assigns
        /// it or Deserialize loads it.
        /// </summary>
        private int _id;
        private RefItemBase _source;
        private System.Type _sourceType;

        private AtomDataAcquisitionSetting _setting;

        private string _name = string.Empty;


        /// <summary>
        /// Initializes a new instance of the <see cref="AcquisitionSetting" /> class.
        /// </summary>
        public AcquisitionSetting(AtomDataAcquisitionSetting setting)
        {
            // New items start with a string-typed reference.
            _setting = setting;
            _source = setting.CreateRefItem<string>();
            _sourceType = typeof(string);
        }

        /// <summary>
        /// Gets the sets.
        /// </summary>
        public AtomDataAcquisitionSetting Setting
        {
            get { return _setting; }
        }

        /// <summary>
        /// gets and sets the Id.
        /// </summary>
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// gets and sets the Name.
        /// </summary>
        public string Name
        {
            get { return _name; }
            // Setting the name also renames the matching database column; Deserialize writes _name
            // directly and so skips that.
            set
            {
                _name = value;
                UpdateDBServiceTableColumn();
            }
        }

        /// <summary>
        /// gets and sets the Source.
        /// </summary>
        public RefItemBase Source
        {
            get { return _source; }
            set { _source = value; }
        }

        /// <summary>
        /// gets and sets the SourceType.
        /// </summary>
        public System.Type SourceType
        {
            get { return _sourceType; }
            // A non-null type replaces the reference with a fresh one of that type, dropping the
            // previous selection; null keeps the old reference.
            set
            {
                _sourceType = value;
                if (value != null)
                {
                    _source = _setting.CreateRefItem(value);
                }
            }
        }

        /// <summary>
        /// Deserialize from the XElement
        /// </summary>
        /// <param name="ele">A XElement.</param>
        public void Deserialize(XElement ele)
        {
            // Reads the id (default 0), the name, the reference and the type name. The type name
            // is resolved through ITypeService, the same service Serialize uses to write it.
            var typeService = ServiceManager.Instance.GetService<ITypeService>();

            _id = XmlHelper.GetAttributeValue(ele, SegId, 0);
            _name = XmlHelper.GetAttributeValue<string>(ele, SegName);
            _source = _setting.CreateRefItem(ele.Element(SegSource).Element("RefItem"));
            _sourceType = typeService.GetType(XmlHelper.GetAttributeValue<string>(ele, SegSourceType));
        }

        /// <summary>
        /// Serialize to the XElement.
        /// </summary>
        /// <returns>return XElement.</returns>
        public XElement Serialize()
        {
            var typeService = ServiceManager.Instance.GetService<ITypeService>();

            XElement eleAcquisition = new XElement(SegAcquisition);
            eleAcquisition.SetAttributeValue(SegId, _id);
            eleAcquisition.SetAttributeValue(SegName, _name);
            eleAcquisition.Add(new XElement(SegSource, _source.Serialize()));
            eleAcquisition.SetAttributeValue(SegSourceType, typeService.GetTypeName(_sourceType));
            return eleAcquisition;
        }

        /// <summary>
        /// Looks up the column by Id in the latest active acquisition table. If there is no table
        /// or no matching column, nothing changes.
        /// </summary>
        private void UpdateDBServiceTableColumn()
        {
            var _dbService = ServiceManager.Instance.GetService<IDBManagerService>();
            var table = _dbService.GetLastActiveTable(_setting.Atom.Id, TableType.DataAcquisition);
            if (table != null)
            {
                var column = table.ColumnInfos.Where(t => t.Id == Id).FirstOrDefault();
                if (column != null)
                {
                    column.DisplayName = Name;
                }
            }
        }

    }
}
