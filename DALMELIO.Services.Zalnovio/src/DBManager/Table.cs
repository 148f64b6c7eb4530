/*
 * Base table that keeps the table's metadata and column definitions and reads and writes them as a
 * "Table" XML element with a "Columns" child. Row inserts are built as SQL text and queued through
 * the DB manager service. Queries, deletes and row counts run at once through SQLiteDBService
 * against the service's DBPath. Stored times are Unix milliseconds, produced by
 * DateTimeToTimeStamp and read back by TimeStampToDateTime. Derived tables override Serialize and
 * Deserialize and call the base version first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.DBManager;
using DALMELIO.Services.DB;

namespace DALMELIO.Services.Zalnovio.DBManager
{
    public class Table : ITable
    {
        /// <summary>
        /// Taken from ServiceManager in the constructor. Its DBPath names the database for every
        /// direct call, and it receives the queued INSERT statements.
        /// </summary>
        private IDBManagerService _dbService;

        private const string SegTable = "Table";
        private const string SegId = "Id";
        private const string SegVersion = "Version";
        private const string SegName = "Name";
        private const string SegCreateTime = "CreateTime";
        private const string SegDisplayName = "DisplayName";
        private const string SegSourceId = "SourceId";
        private const string SegSequence = "Sequence";
        private const string SegTableType = "TableType";
        private const string SegColumns = "Columns";
        private const string SegIsDisabled = "IsDisabled";

        public Table(string id)
        {
            _dbService = ServiceManager.Instance.GetService<IDBManagerService>();
            this.Id = id;
            this.ColumnInfos = new List<ColumnInfo>();
            // Replaced by the CreateTime attribute when Deserialize runs.
            this.CreatedTime = DateTime.Now;
        }

        protected IDBManagerService DBManagerService => _dbService;

        public string Id { get; private set; }
        public int Version { get; set; }
        public string Name { get; set; }
        public DateTime CreatedTime { get; private set; }
        public string DisplayName { get; set; }
        public string SourceId { get; set; }
        public bool IsDisabled { get; set; }
        public int Sequence { get; set; }
        public TableType TableType { get; protected set; }
        /// <summary>
        /// 存储列信息，不包含主键列、SourceId列和创建时间列
        /// </summary>
        public List<ColumnInfo> ColumnInfos { get; set; }

        public virtual XElement Serialize()
        {
            var xmlEle = new XElement(SegTable);
            xmlEle.SetAttributeValue(SegId, Id);
            xmlEle.SetAttributeValue(SegVersion, Version);
            xmlEle.SetAttributeValue(SegName, Name);
            xmlEle.SetAttributeValue(SegCreateTime, CreatedTime);
            xmlEle.SetAttributeValue(SegDisplayName, DisplayName);
            xmlEle.SetAttributeValue(SegSourceId, SourceId);
            xmlEle.SetAttributeValue(SegSequence, Sequence);
            xmlEle.SetAttributeValue(SegTableType, TableType);
            xmlEle.SetAttributeValue(SegIsDisabled, IsDisabled);

            // Written even when there are no columns, because Deserialize requires this element.
            var colEle = new XElement(SegColumns);
            if (this.ColumnInfos != null)
            {
                foreach (var colInfo in ColumnInfos)
                {
                    colEle.Add(colInfo.Serialize());
                }
            }
            xmlEle.Add(colEle);
            return xmlEle;
        }

        /// <summary>
        /// A missing attribute falls back to its default, so Id and Name can become null. Columns
        /// are appended to the current list, not replacing it.
        /// </summary>
        public virtual void Deserialize(XElement ele)
        {
            this.Id = XmlHelper.GetAttributeValue<string>(ele, SegId, null);
            this.Version = XmlHelper.GetAttributeValue<int>(ele, SegVersion, 0);
            this.Name = XmlHelper.GetAttributeValue(ele, SegName, (string)null);
            this.CreatedTime = XmlHelper.GetAttributeValue(ele, SegCreateTime, default(DateTime));
            this.DisplayName = XmlHelper.GetAttributeValue(ele, SegDisplayName, (string)null);
            this.SourceId = XmlHelper.GetAttributeValue(ele, SegSourceId, (string)null);
            this.Sequence = XmlHelper.GetAttributeValue(ele, SegSequence, 0);
            this.TableType = XmlHelper.GetAttributeValue(ele, SegTableType, TableType.Acquisition);
            this.IsDisabled = XmlHelper.GetAttributeValue(ele, SegIsDisabled, false);
            foreach (var item in ele.Element(SegColumns).Elements())
            {
                var column = new ColumnInfo();
                column.Deserialize(item);
                ColumnInfos.Add(column);
            }
        }

        /// <summary>
        /// Each cell's ColumnId must match a ColumnInfo, and each column may appear only once,
        /// otherwise the name lookup or the dictionary Add fails. The statement is queued, not run,
        /// and the method then returns 0.
        /// </summary>
        public virtual int Insert(RowData row)
        {
            var dataRow = new Dictionary<string, object>();
            foreach (var cell in row.Cells)
            {
                var colName = ColumnInfos.FirstOrDefault(i => i.Id.Equals(cell.ColumnId));
                dataRow.Add(colName.Name, cell.Value);
            }

            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("INSERT INTO " + this.Name + " (");
            stringBuilder.Append(string.Join<string>(",", dataRow.Keys));
            stringBuilder.Append(",CreateTime)");
            stringBuilder.Append(" VALUES (");
            foreach (var key in dataRow.Keys)
            {
                object value = null;
                if (dataRow.TryGetValue(key, out value))
                {
                    if (value != null)
                    {
                        if (value.GetType() == typeof(DateTime))
                        {
                            value = this.DateTimeToTimeStamp((DateTime)value);
                        }
                        else if (value.GetType() == typeof(bool))
                        {
                            value = ((bool)value) ? 1 : 0;
                        }
                        else if (value.GetType() == typeof(string))
                        {
                            // Non-empty strings are quoted with inner quotes doubled, for example
                            // it's becomes 'it''s'.
                            value = string.IsNullOrEmpty(value.ToString()) ? "''" : $"'{value.ToString().Replace("'", "''")}'";
                        }
                    }
                    else
                    {
                        value = "NULL";
                    }

                }
                else
                {
                    value = "NULL";
                }
                stringBuilder.Append(string.Format("{0},", value));
            }
            // CreateTime is the moment of the insert, not a cell value, and it closes the
            // statement.
            stringBuilder.Append($"{DateTimeToTimeStamp(DateTime.Now)});");

            DBSql dbSql = new DBSql
            {
                Sql = stringBuilder.ToString(),
                SqlType = SqlType.Insert,
                TableId = this.Id,
                TableName = this.Name
            };
            _dbService.AddDBSql(dbSql);
            return 0;
            
        }

        public int Insert(string sql)
        {
            // Runs at once, unlike Insert(RowData); returns 0 on success and -1 otherwise.
            var result = SQLiteDBService.Insert(_dbService.DBPath, sql);
            return result ? 0 : -1;
        }

        public DataTable Query(string sql)
        {
            var result = SQLiteDBService.Select(_dbService.DBPath, sql);
            if (result != null && result.Tables.Count > 0)
            {
                return result.Tables[0];
            }
            return null;
        }

        public DataTable Query(int startIndex, int count)
        {
            // Pages in ascending Id order; for example, startIndex 20 and count 10 give the 21st
            // to 30th rows.
            string sql = $"SELECT * FROM {this.Name} ORDER BY Id LIMIT {count} OFFSET {startIndex}";
            var result = SQLiteDBService.Select(_dbService.DBPath, sql);
            if (result != null && result.Tables.Count > 0)
            {
                return result.Tables[0];
            }
            return null;
        }

        public void SetDisabled(bool disabled)
        {
            this.IsDisabled = disabled;
        }

        /// <summary>
        /// Reports a change when the count differs, when any new column has Id 0, or when any new
        /// column's Id is not among the current ones or its DataType differs. Names are not
        /// compared. For example, the same ids with one type changed from int to string gives true.
        /// </summary>
        public bool IsColumnChanged(List<ColumnInfo> newInfos)
        {
            if (newInfos.Count != ColumnInfos.Count)
            {
                return true;
            }
            
            if (newInfos.Any(c=>c.Id == 0))
            {
                return true;
            }

            foreach (var info in newInfos)
            {
                var curInfo = ColumnInfos.FirstOrDefault(c => c.Id == info.Id);
                if (curInfo == null)
                {
                    return true;
                }
                if (curInfo.DataType != info.DataType)
                {
                    return true;
                }
            }
            return false;
        }

        public long DateTimeToTimeStamp(DateTime dateTime)
        {
            // The offset comes from the DateTime's Kind: local time for Local and Unspecified
            // values, zero for Utc values.
            DateTimeOffset dateTimeOffset = new DateTimeOffset(dateTime);
            long timeStamps = dateTimeOffset.ToUnixTimeMilliseconds();
            return timeStamps;
        }

        public DateTime TimeStampToDateTime(long timeStamp)
        {
            var dto = DateTimeOffset.FromUnixTimeMilliseconds(timeStamp);
            // Returns local time; any sub-millisecond part dropped on the way in is not recovered.
            return dto.LocalDateTime;
        }

        public int Delete(string conditionSql)
        {
            string sql = $"DELETE FROM " + this.Name;
            // A null or empty condition deletes every row; otherwise the text is appended as is
            // after WHERE. Returns 0 on success and -1 otherwise.
            if (!string.IsNullOrEmpty(conditionSql))
            {
                sql += " WHERE " + conditionSql;
            }
            var result = SQLiteDBService.Delete(_dbService.DBPath, sql);
            return result ? 0 : -1;
        }

        public int GetRowCount()
        {
            // Counts the rows of the table named by Name in the service's database.
            return SQLiteDBService.GetRowCount(_dbService.DBPath, Name);
        }
    }
}
