/*
 * Carries one row of statistics for a table: counts, cycle time, capability value and online flag,
 * together with its source, id and creation time. The measured values are nullable, so a row can
 * leave any of them empty.
 */
using System;

namespace DALMELIO.Models.Base.Specific.DBManager
{
    /// <summary>
    /// 统计行数据
    /// </summary>
    public class StatisticRowData
    {
        #region Constructor
        public StatisticRowData(string tableId)
        {
            // TableId is fixed here, since its setter is private.
            TableId = tableId;
        } 
        #endregion

        #region Property

        /// <summary>
        /// 数据源.如果表示Vision产生的数据，则这个值是vs000X。
        /// 如果是来自Tower或者AC1的0数据， 那这个值就是000X,X 表示相机的id
        /// </summary>
        public string SourceId
        {
            get;
            set;
        }
        public string TableId { get; private set; }
        public int Id { get; set; }
        public int? Amount { get; set; }
        public int? Production { get; set; }
        public double? CT { get; set; }
        public int? OK { get; set; }
        public int? NG { get; set; }
        public int? NG1 { get; set; }
        public int? NG2 { get; set; }
        public int? NG3 { get; set; }
        public int? Reject { get; set; }
        public double? CPK { get; set; }
        public bool? Online { get; set; }
        public int? Mismatch { get; set; }
        public DateTime CreateTime { get; set; }
        #endregion
    }
}
