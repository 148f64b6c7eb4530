/*
 * Holds the description of one database column (its id, table column name, display name and data
 * type) and reads and writes it as a Column XML element. The data type is stored by name:
 * ITypeService turns the Type into a name on save and turns the name back into a Type on load.
 */
using System;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Models.Base.Specific.DBManager
{
    /// <summary>
    /// 列信息
    /// </summary>
    public class ColumnInfo : ISerialize
    {
        private const string SegColumn = "Column";
        private const string SegName = "Name";
        private const string SegId = "Id";
        private const string SegDisplayName = "DisplayName";
        private const string SegType = "Type";

        public ColumnInfo()
        {
        }
        /// <summary>
        /// Id has a private setter, so apart from this constructor only Deserialize can change it.
        /// </summary>
        public ColumnInfo(int id)
        {
            Id = id;
        }
        /// <summary>
        /// 列的id
        /// </summary>
        public int Id { get; private set; }
        /// <summary>
        /// 列在界面显示的名称
        /// </summary>
        public string DisplayName { get; set; }
        /// <summary>
        /// 数据库表的列名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 数据的类型
        /// </summary>
        public Type DataType { get; set; }
        public void Deserialize(XElement ele)
        {
            var ts = ServiceManager.Instance.GetService<ITypeService>();
            Id = XmlHelper.GetAttributeValue<int>(ele, SegId);
            Name = XmlHelper.GetAttributeValue<string>(ele, SegName);
            DisplayName = XmlHelper.GetAttributeValue<string>(ele, SegDisplayName);
            // Without a Type attribute, DataType keeps its current value, which on a new instance
            // is null.
            if (ele.Attribute(SegType) != null)
            {
                DataType = ts.GetType(XmlHelper.GetAttributeValue<string>(ele, SegType));
            }
        }

        public XElement Serialize()
        {
            var ts = ServiceManager.Instance.GetService<ITypeService>();
            var ele = new XElement(SegColumn);
            ele.SetAttributeValue(SegId, Id);
            // XElement.SetAttributeValue removes the attribute when given null, so a null
            // DisplayName or Name leaves no attribute in the output.
            ele.SetAttributeValue(SegDisplayName, DisplayName);
            if (DataType != null)
            {
                ele.SetAttributeValue(SegType, ts.GetTypeName(DataType));
            }
            ele.SetAttributeValue(SegName, Name);
            return ele;
        }
    }
}
