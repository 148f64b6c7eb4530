using System;
using System.Collections.Generic;

namespace DALMELIO.Models.Base.Specific.DBManager
{
    /// <summary>
    /// 行数据
    /// </summary>
    public class RowData
    {
        #region Property

        /// <summary>
        /// 数据源.如果表示Vision产生的数据，则这个值是vs000X。
        /// 如果是来自Tower或者AC1的0数据， 那这个值就是000X,X 表示相机的id
        /// </summary>
        public string SourceId { get; set; }

        /// <summary>
        /// 表的id号，可以唯一对应一个表
        /// </summary>
        public string TableId { get; set; }

        /// <summary>
        /// 创建的时间
        /// </summary>
        public DateTime CreateTime { get; set; }
        
        /// <summary>
        /// 单元格数据
        /// </summary>
        public List<CellData> Cells { get; set; } = new List<CellData>();

        #endregion
    }

    /// <summary>
    /// 数据
    /// </summary>
    public class CellData
    {
        /// <summary>
        /// 列的编号
        /// </summary>
        public int ColumnId { get; set; }
        /// <summary>
        /// 值
        /// </summary>
        public object Value { get; set; }
    }
}
