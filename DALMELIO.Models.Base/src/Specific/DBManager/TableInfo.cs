/*
 * Describes one acquisition table as its id plus a list of ColumnInfo entries. It is written as a
 * TableInfo element whose Columns child holds one Column element per entry, and loading rebuilds
 * the list from that child.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Models.Base.Specific.DBManager
{
    /// <summary>
    /// 表信息，封装了一个采集数据库表的列信息、id等.
    /// </summary>
    public class TableInfo : ISerialize
    {
        private const string SegTableInfo = "TableInfo";
        private const string SegColumns = "Columns";
        private const string SegTableId = "TableId";

        #region Public Properties
        public List<ColumnInfo> Columns { get; set; } = new List<ColumnInfo>();
        /// <summary>
        /// 采集表id，可以唯一对应一个数据库采集表.
        /// 这个id是每个产品模块唯一的.
        /// </summary>
        public string TableId { get; set; } 
        #endregion

        #region Public Methods
        public void Deserialize(XElement ele)
        {
            // Clearing first makes a repeated load replace the columns instead of appending to
            // them.
            Columns.Clear();
            TableId = XmlHelper.GetAttributeValue<string>(ele, SegTableId);
            // The element must have a Columns child. Every element inside it, whatever its name,
            // is read as a ColumnInfo.
            var columnInfos = ele.Element(SegColumns);
            foreach (var columnInfo in columnInfos.Elements())
            {
                var column = new ColumnInfo();
                column.Deserialize(columnInfo);
                Columns.Add(column);
            }
        }

        public XElement Serialize()
        {
            var ele = new XElement(SegTableInfo);
            ele.SetAttributeValue(SegTableId, TableId);
            // The Columns child is written even when the list is empty, so a later load finds it.
            var eleColumns = new XElement(SegColumns);
            foreach (var column in Columns)
            {
                eleColumns.Add(column.Serialize());
            }
            ele.Add(eleColumns);
            return ele;
        } 
        #endregion
    }
}
