/*
 * Holds a report table's settings: a reference to the grid's data source, a reference to the
 * decimal-place count, a filter object and per-column visibility and filtering flags. These are
 * saved as child elements of one setting element. DoDeserialize rewrites a type name inside the
 * stored RefData before passing it to the reference item. It reloads decimal places and columns
 * only when their elements exist. GridColunmSetting writes each column as attributes, while
 * FilterDescriptorProxy and FilterSetting are plain data holders that this serialization does not
 * touch.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Linq;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.HMI.Tools.Tables.CommonReport
{
    /// <summary>
    /// 常规结果表输入设置
    /// </summary>
    public class HMICommonReportTableSetting : HMIInputSettingBase
    {
        #region Private Fields
        private const string SegRefData = "RefData";
        private const string SegRefDecimalPlaces = "RefDecimalPlaces";
        private const string SegFilterSetting = "FilterSetting";

        /// <summary>
        /// 过滤器
        /// </summary>
        private HMISettingDataGridFilter _filterSetting;
        /// <summary>
        /// Created in the constructor and filled in place by DoDeserialize, so replacing it with
        /// null through the setter makes the next load throw.
        /// </summary>
        private RefItem<object> _refDataGridSource;

        private RefItem<int> _refDecimalPlaces;
        #endregion

        #region Public Constructors

        public List<GridColunmSetting> GridColunmSettings { get; set; } = new List<GridColunmSetting>();
        /// <summary>
        /// SortDirections, FilterSettings and PinnedNames are public fields that DoSerialize and
        /// DoDeserialize never read or write, so their contents are not kept in this class's XML.
        /// </summary>
        public Dictionary<string, ListSortDirection> SortDirections = new Dictionary<string, ListSortDirection>();
        public IEnumerable<FilterSetting> FilterSettings = new List<FilterSetting>();
        public List<string> PinnedNames = new List<string>();
        public HMICommonReportTableSetting()
        {
            _refDataGridSource = CreateRefItem<object>();
            _refDecimalPlaces = CreateRefItem<int>();
            // This starting value of 3 stays in effect when a loaded setting has no
            // RefDecimalPlaces element, because that load step is then skipped.
            _refDecimalPlaces.CustomValue = 3;

            _filterSetting = new HMISettingDataGridFilter();
        }
        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// 过滤器
        /// </summary>
        public HMISettingDataGridFilter FilterSetting
        {
            set { _filterSetting = value; }
            get { return _filterSetting; }
        }

        /// <summary>
        /// 获取或设置RefDataGridSource
        /// <para>选择具体的引用数据</para>
        /// </summary>
        public RefItem<object> RefDataGridSource
        {
            get => _refDataGridSource;
            set => _refDataGridSource = value;
        }

        /// <summary>
        /// 获取或设置RefDecimalPlaces
        /// <para>选择小数点位数</para>
        /// </summary>
        public RefItem<int> RefDecimalPlaces
        {
            get => _refDecimalPlaces;
            set => _refDecimalPlaces = value;
        }

        #endregion Public Properties

        #region Protected Methods

        /// <summary>
        /// 自定义解析
        /// </summary>
        protected override void DoDeserialize(XElement ele)
        {
            // RefData must contain a RefItem child, or ToString is called on null and throws. The
            // XML is round-tripped through text, so every occurrence of "ResultDataSystemBase", in
            // names or in values, becomes "FAIData". For example, a value "ResultDataSystemBase.X"
            // becomes "FAIData.X".
            var RefDataXEle = XElement.Parse(ele.Element(SegRefData).Element("RefItem").ToString().Replace("ResultDataSystemBase", "FAIData"));
            _refDataGridSource.Deserialize(RefDataXEle);
            // The filter reads from the child element that DoSerialize names with
            // SegFilterSetting.
            _filterSetting.DoDeSerialize(ele.Element(SegFilterSetting));
            // This element is optional; if it is absent, _refDecimalPlaces keeps what it held.
            if (ele.Element(SegRefDecimalPlaces) != null)
            {
                _refDecimalPlaces.Deserialize(ele.Element(SegRefDecimalPlaces).Element("RefItem"));
            }
            var gridColunmSettings = ele.Element("GridColunmSettings");
            if (gridColunmSettings != null)
            {
                // Loaded columns replace the list, so a second load on the same object does not
                // duplicate them.
                GridColunmSettings.Clear();
                // Every child element becomes a column whatever its name, and document order is
                // kept as list order.
                foreach (var item in gridColunmSettings.Elements())
                {
                    var ce = new GridColunmSetting();
                    ce.Deserialize(item);
                    GridColunmSettings.Add(ce);
                }
            }
        }

        /// <summary>
        /// 自定义序列化
        /// </summary>
        protected override XElement DoSerialize()
        {
            var ele = new XElement(SegSetting);
            // Each reference item is wrapped in a named container, and DoDeserialize looks for a
            // RefItem child inside it.
            ele.Add(new XElement(SegRefData, _refDataGridSource.Serialize()));
            ele.Add(new XElement(SegRefDecimalPlaces, _refDecimalPlaces.Serialize()));
            ele.Add(_filterSetting.DoSerialize(SegFilterSetting));
            // The container is written even when the list is empty, so reloading clears any
            // existing columns rather than keeping them.
            var gridColunmSettingEle = new XElement("GridColunmSettings");
            foreach (var gridColunmSetting in GridColunmSettings)
            {
                gridColunmSettingEle.Add(gridColunmSetting.Serialize());
            }
            ele.Add(gridColunmSettingEle);
            return ele;
        }

        #endregion Protected Methods
    }
    /// <summary>
    /// 列设置
    /// </summary>
    public class GridColunmSetting : ISerialize
    {
        private const string SegGridColunmSetting = "GridColunmSetting";
        private const string SegColunmName = "ColunmName";
        private const string SegVisible = "Visible";
        private const string SegFilting = "Filting";

        public string ColunmName { get; set; }
        public bool IsVisible { get; set; } = true;
        public bool IsFilterEnabled { get; set; }

        public void Deserialize(XElement ele)
        {
            // A missing name loads as an empty string, a missing visibility as true and a missing
            // filter flag as false.
            ColunmName = Core.Serialization.XmlHelper.GetAttributeValue(ele, SegColunmName, string.Empty);
            IsVisible = Core.Serialization.XmlHelper.GetAttributeValue(ele, SegVisible, true);
            IsFilterEnabled = Core.Serialization.XmlHelper.GetAttributeValue(ele, SegFilting, false);
        }

        public XElement Serialize()
        {
            var element = new XElement(SegGridColunmSetting);
            // A null name is left out and loads back as an empty string, so null and "" look the
            // same after a round trip.
            if (ColunmName != null)
            {
                element.Add(new XAttribute(SegColunmName, ColunmName));
            }
            // Bool attributes are written as "true" or "false", which Deserialize reads back.
            element.Add(new XAttribute(SegVisible, IsVisible));
            element.Add(new XAttribute(SegFilting, IsFilterEnabled));
            return element;
        }
    }

    /// <summary>
    /// 过滤描述器代理
    /// </summary>
    public class FilterDescriptorProxy
    {
        /// <summary>
        /// 取值
        /// </summary>
        public FilterOperator Operator { get; set; }

        /// <summary>
        /// 值
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// 大小写敏感
        /// </summary>
        public bool IsCaseSensitive { get; set; }
    }

    /// <summary>
    /// 过滤设置
    /// </summary>
    public class FilterSetting
    {
        /// <summary>
        /// 表格物件排序方式
        /// </summary>
        public ListSortDirection SortDirection { get; set; }

        /// <summary>
        /// 表格物件名称
        /// </summary>
        public string ColumnUniqueName { get; set; }

        /// <summary>
        /// Filter1 and Filter2 start as null; nothing in this class creates them.
        /// </summary>
        public FilterDescriptorProxy Filter1 { get; set; }

        public FilterCompositionLogicalOperator FieldFilterLogicalOperator { get; set; }

        public FilterDescriptorProxy Filter2 { get; set; }

        /// <summary>
        /// This list is initialized, so a new instance never holds null here.
        /// </summary>
        public List<object> SelectedDistinctValues = new List<object>();
    }
}
