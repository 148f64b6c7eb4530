/*
 * Rolls a batch of acquisition rows into one statistics row, queues its INSERT through the DB
 * manager service, and reads such rows back for a time range. ColumnSettings are read from and
 * written to a ColumnSettings element nested in the base table XML. They decide which statistic
 * types become columns, and which source column and match value each type uses. InsertRowData
 * walks the StatisticType values; SetPropertyValue fills both a StatisticRowData object and a
 * column-name-to-value dictionary; ManagerInsertSql turns that dictionary into SQL text.
 * CreateTime is stored as Unix milliseconds and converted back to local time on Query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.DBManager;

namespace DALMELIO.Services.Zalnovio.DBManager
{
    public class StatisticTable : Table, IStatisticTable
    {
        private int _maxStatisticRowCacheCount;
        private const string SegColumnSettings = "ColumnSettings";
        private IZalnovioService _zalnovioService;

        /// <summary>
        /// A statistic type is written only when GetIsSaveDB is true for it and a setting with that
        /// type exists here; if several settings share a type, only the first one is used.
        /// </summary>
        public List<StatisticColumnSetting> ColumnSettings { get; set; } = new List<StatisticColumnSetting>();

        public StatisticTable(string id) : base(id)
        {
            // Deserialize later overwrites this with the TableType attribute from the XML, which
            // falls back to Acquisition when the attribute is absent.
            TableType = TableType.Statistic;
            // Resolved once at construction, so the service must already be registered with
            // ServiceManager before any table is created.
            _zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            _maxStatisticRowCacheCount = ResourceManager.GetValue<int>("DBManager", "MaxStatisticRowCacheCount", 1000000);
        }

        public override void Deserialize(XElement ele)
        {
            base.Deserialize(ele);

            // The ColumnSettings child element is required, because Element returns null when it
            // is absent. Settings are appended to the existing list, so deserializing twice
            // duplicates them.
            foreach (var item in ele.Element(SegColumnSettings).Elements())
            {
                // The statistic type is read first because the setting's constructor needs it; it
                // falls back to ACQCount when the attribute is missing.
                var setting = new StatisticColumnSetting(XmlHelper.GetAttributeValue(item, "StatisticType", StatisticType.ACQCount));
                setting.Deserialize(item);
                ColumnSettings.Add(setting);
            }
        }

        public override XElement Serialize()
        {
            var xmlEle = base.Serialize();
            // Nested inside the base table element so that Deserialize can find it by name.
            var colSettingsEle = new XElement(SegColumnSettings);
            xmlEle.Add(colSettingsEle);

            foreach (var setting in ColumnSettings)
            {
                colSettingsEle.Add(setting.Serialize());
            }

            return xmlEle;
        }

        /// <summary>
        /// Produces a single statistics row for the whole batch rather than one row per input row;
        /// the SQL is only queued with AddDBSql, not executed here.
        /// </summary>
        public void InsertRowData(List<RowData> rows)
        {
            var row = new StatisticRowData(this.Id);
            row.SourceId = this.SourceId;
            // This single timestamp is used both on the object and as the CreateTime column value.
            row.CreateTime = DateTime.Now;
            var dbRowData = new Dictionary<string, object>();

            // The INSERT column list and the value list are both built by enumerating
            // dbRowData.Keys, so each value lines up with its column.
            foreach (StatisticType item in Enum.GetValues(typeof(StatisticType)))
            {
                if (item == StatisticType.None)
                {
                    continue;
                }
                if (item.GetIsSaveDB() && ColumnSettings.FirstOrDefault(s => s.StatisticType == item) != null)
                {
                    SetPropertyValue(row, item, rows, ref dbRowData);
                }
            }

            // Always added, so the dictionary is never empty and the VALUES list always has at
            // least one entry. ManagerInsertSql converts this value to Unix milliseconds.
            dbRowData.Add("CreateTime", row.CreateTime);
            DBSql dbSql = new DBSql
            {
                Sql = ManagerInsertSql(dbRowData),
                SqlType = SqlType.Insert,
                TableId = this.Id,
                TableName = this.Name
            };
            this.DBManagerService.AddDBSql(dbSql);
        }
        /// <summary>
        /// Renders each value as text: DateTime becomes Unix milliseconds, bool becomes 1 or 0, an
        /// empty string becomes two single quotes, null becomes NULL, and anything else uses its
        /// ToString. For example, ACQCount=3, Online=true, CPK=null gives "VALUES
        /// (3,1,NULL,&lt;ms&gt;);".
        /// </summary>
        private string ManagerInsertSql(Dictionary<string, object> dbRowData)
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("INSERT INTO " + this.Name + " (");
            stringBuilder.Append(string.Join<string>(",", dbRowData.Keys));
            stringBuilder.Append(")");
            stringBuilder.Append(" VALUES (");
            foreach (string item in dbRowData.Keys)
            {
                object value = null;
                if (dbRowData.TryGetValue(item, out value))
                {
                    if (value != null)
                    {
                        if (value.GetType() == typeof(DateTime))
                        {
                            value = DateTimeToTimeStamp((DateTime)value);
                        }
                        else if (value.GetType() == typeof(bool))
                        {
                            value = ((bool)value ? 1 : 0);
                        }
                        else if (value.GetType() == typeof(string))
                        {
                            value = (string.IsNullOrEmpty(value.ToString()) ? "''" : value);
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

            string sql = stringBuilder.ToString();
            // Drops the comma left after the last value before the closing parenthesis is added.
            if (sql.EndsWith(","))
            {
                sql = sql.Substring(0, sql.Length - 1);
            }
            return sql + ");";
        }

        /// <summary>
        /// An unchecked setting or a source column id of 0 or less still adds the column, but with
        /// a null value. The cells of all rows are flattened again on every call, once per
        /// statistic type.
        /// </summary>
        private void SetPropertyValue(StatisticRowData rowData, StatisticType statisticType, List<RowData> rows, ref Dictionary<string, object> dbRowData)
        {
            if (statisticType.GetIsSaveDB())
            {
                var columnSetting = ColumnSettings.FirstOrDefault(s => s.StatisticType == statisticType);
                if (columnSetting != null)
                {
                    List<CellData> aqcCellDatas = new List<CellData>();
                    rows.ForEach(row =>
                    {
                        aqcCellDatas.AddRange(row.Cells);
                    });
                    string name = statisticType.ToString();
                    switch (statisticType)
                    {
                        case StatisticType.None:
                            break;
                        case StatisticType.ACQCount:
                            // The batch size, for example 3 input rows gives 3.
                            rowData.Amount = columnSetting.IsChecked == false ? null : (int?)rows.Count;
                            dbRowData.Add(name, rowData.Amount);
                            break;
                        case StatisticType.ProductionCount:
                            rowData.Production = columnSetting.IsChecked == false || columnSetting.AcquisitionColId <= 0 ? null : SetConditionPropertyValue(columnSetting.AcquisitionColId, columnSetting.Condition, aqcCellDatas);
                            dbRowData.Add(name, rowData.Production);
                            break;
                        case StatisticType.CT:
                            // Sums the non-null values of the source column across all rows; each
                            // value must be a boxed double for the cast to succeed. For example,
                            // 1.5 and 2.0 give 3.5, and no matching cells give 0.
                            rowData.CT = columnSetting.IsChecked == false || columnSetting.AcquisitionColId <= 0 ? null : (double?)aqcCellDatas.Where(d => d.ColumnId == columnSetting.AcquisitionColId && d.Value != null).Sum(d => (double)d.Value);
                            dbRowData.Add(name, rowData.CT);
                            break;
                        case StatisticType.OK:
                            rowData.OK = columnSetting.IsChecked == false || columnSetting.AcquisitionColId <= 0 ? null : SetConditionPropertyValue(columnSetting.AcquisitionColId, columnSetting.Condition, aqcCellDatas);
                            dbRowData.Add(name, rowData.OK);
                            break;
                        case StatisticType.NG:
                            rowData.NG = columnSetting.IsChecked == false || columnSetting.AcquisitionColId <= 0 ? null : SetConditionPropertyValue(columnSetting.AcquisitionColId, columnSetting.Condition, aqcCellDatas);
                            dbRowData.Add(name, rowData.NG);
                            break;
                        case StatisticType.NG1:
                            rowData.NG1 = columnSetting.IsChecked == false || columnSetting.AcquisitionColId <= 0 ? null : SetConditionPropertyValue(columnSetting.AcquisitionColId, columnSetting.Condition, aqcCellDatas);
                            dbRowData.Add(name, rowData.NG1);
                            break;
                        case StatisticType.NG2:
                            rowData.NG2 = columnSetting.IsChecked == false || columnSetting.AcquisitionColId <= 0 ? null : SetConditionPropertyValue(columnSetting.AcquisitionColId, columnSetting.Condition, aqcCellDatas);
                            dbRowData.Add(name, rowData.NG2);
                            break;
                        case StatisticType.NG3:
                            rowData.NG3 = columnSetting.IsChecked == false || columnSetting.AcquisitionColId <= 0 ? null : SetConditionPropertyValue(columnSetting.AcquisitionColId, columnSetting.Condition, aqcCellDatas);
                            dbRowData.Add(name, rowData.NG3);
                            break;
                        case StatisticType.Reject:
                            rowData.Reject = columnSetting.IsChecked == false || columnSetting.AcquisitionColId <= 0 ? null : SetConditionPropertyValue(columnSetting.AcquisitionColId, columnSetting.Condition, aqcCellDatas);
                            dbRowData.Add(name, rowData.Reject);
                            break;
                        case StatisticType.Mismatch:
                            rowData.Mismatch = columnSetting.IsChecked == false || columnSetting.AcquisitionColId <= 0 ? null : SetConditionPropertyValue(columnSetting.AcquisitionColId, columnSetting.Condition, aqcCellDatas);
                            dbRowData.Add(name, rowData.Mismatch);
                            break;
                        case StatisticType.Online:
                            // Records whether the service status is Monitoring at the moment the
                            // statistics row is built.
                            rowData.Online = columnSetting.IsChecked == false ? null : (bool?)(_zalnovioService.Status == RunningStatus.Monitoring);
                            dbRowData.Add(name, rowData.Online);
                            break;
                        case StatisticType.CPK:
                            rowData.CPK = null;
                            dbRowData.Add(name, rowData.CPK);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Counts the cells in the column whose ToString exactly equals the condition, using
        /// case-sensitive ordinal comparison. For example, values OK, NG, OK with condition "OK"
        /// give 2. An empty condition gives null, not 0.
        /// </summary>
        private int? SetConditionPropertyValue(int columId, string condition, List<CellData> cells)
        {
            if (string.IsNullOrEmpty(condition))
            {
                return null;
            }
            return cells.Where(d => d.ColumnId == columId && d.Value != null && d.Value.ToString().Equals(condition)).Count();
        }

        public List<StatisticRowData> Query(DateTime startTime, DateTime endTime)
        {
            var result = new List<StatisticRowData>();
            // The range is half-open, from start inclusive to end exclusive, compared as Unix
            // milliseconds.
            string sql = $"SELECT * FROM {this.Name} WHERE CreateTime >= {DateTimeToTimeStamp(startTime)} AND CreateTime < {DateTimeToTimeStamp(endTime)}";
            var data = this.Query(sql);
            // The base Query returns null when the select produced no table; in that case this
            // method returns an empty list.
            if (data != null)
            {
                foreach (System.Data.DataRow item in data.Rows)
                {
                    var row = new StatisticRowData(this.Id);
                    row.Id = int.Parse(item["Id"].ToString());
                    // Each column is looked up by name, so the table must have every one of these
                    // columns. Non-null values are parsed from their string form.
                    row.Amount = Convert.IsDBNull(item["ACQCount"]) ? default(int?) : int.Parse(item["ACQCount"].ToString());
                    row.Production = Convert.IsDBNull(item["ProductionCount"]) ? default(int?) : int.Parse(item["ProductionCount"].ToString());
                    row.CT = Convert.IsDBNull(item["CT"]) ? default(double?) : double.Parse(item["CT"].ToString());
                    row.OK = Convert.IsDBNull(item["OK"]) ? default(int?) : int.Parse(item["OK"].ToString());
                    row.NG = Convert.IsDBNull(item["NG"]) ? default(int?) : int.Parse(item["NG"].ToString());
                    row.NG1 = Convert.IsDBNull(item["NG1"]) ? default(int?) : int.Parse(item["NG1"].ToString());
                    row.NG2 = Convert.IsDBNull(item["NG2"]) ? default(int?) : int.Parse(item["NG2"].ToString());
                    row.NG3 = Convert.IsDBNull(item["NG3"]) ? default(int?) : int.Parse(item["NG3"].ToString());
                    row.Reject = Convert.IsDBNull(item["Reject"]) ? default(int?) : int.Parse(item["Reject"].ToString());
                    row.CPK = Convert.IsDBNull(item["CPK"]) ? default(double?) : double.Parse(item["CPK"].ToString());
                    row.Online = Convert.IsDBNull(item["Online"]) ? default(bool?) : bool.Parse(item["Online"].ToString());
                    row.Mismatch = Convert.IsDBNull(item["Mismatch"]) ? default(int?) : int.Parse(item["Mismatch"].ToString());

                    // Converts the stored milliseconds back to local time.
                    row.CreateTime = TimeStampToDateTime(long.Parse(item["CreateTime"].ToString()));
                    result.Add(row);
                }
            }
            return result;
        }
    }
}
