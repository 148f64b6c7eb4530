/*
 * Works as a DataAcquisition table that turns a batch of rows into one multi-row INSERT and queues
 * it through DBManagerService.AddDBSql instead of running it here. Column names come from
 * ColumnInfos by matching each cell's ColumnId. Each tuple ends with the row's CreateTime,
 * converted by DateTimeToTimeStamp. Values are rendered by type: strings quoted, bools as 1 or 0,
 * DateTimes as timestamps, nulls as NULL, anything else as its ToString text.
 */
namespace DALMELIO.Services.Zalnovio.DBManager
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using DALMELIO.Models.Base.Specific.DBManager;

    public class DataAcquisitionTable : Table, IDataAcquisitionTable
    {

        public DataAcquisitionTable(string id) : base(id)
        {
            // Runs after base(id), so it overrides any type the base constructor set.
            TableType = TableType.DataAcquisition;
        }


        public override int Insert(RowData row)
        {
            return base.Insert(row);
        }

        /// <summary>
        /// The column list comes from the first row only, so every row must have cells for the same
        /// columns in the same order, or values land under the wrong names. A null or empty list
        /// returns without queuing anything.
        /// </summary>
        public void InsertRowDatas(List<RowData> rows)
        {
            if (rows == null || rows.Count == 0) return;
            List<string> columnNames = new List<string>();
            foreach (CellData cell in rows.First().Cells)
            {
                // FirstOrDefault returns null when no ColumnInfo has this id, and reading Name
                // then throws.
                ColumnInfo i = ColumnInfos.FirstOrDefault((ColumnInfo c) => c.Id.Equals(cell.ColumnId));
                columnNames.Add(i.Name);
            }
            StringBuilder mStringBuilder = new StringBuilder();
            mStringBuilder.Append("INSERT INTO " + Name + " (");
            mStringBuilder.Append(string.Join(",", columnNames));
            mStringBuilder.Append(",CreateTime)");
            mStringBuilder.Append(" VALUES ");
            for (int i = 0; i < rows.Count; i++)
            {
                mStringBuilder.Append("(");
                RowData row = rows[i];
                // Built fresh for each row. Two cells mapping to the same column make Add throw.
                Dictionary<string, object> cells = new Dictionary<string, object>();
                foreach (CellData cell in row.Cells)
                {
                    ColumnInfo hd = ColumnInfos.FirstOrDefault((ColumnInfo c) => c.Id.Equals(cell.ColumnId));
                    cells.Add(hd.Name, cell.Value);
                }
                foreach (var name in cells.Keys)
                {
                    object value = null;
                    bool containsValue = cells.TryGetValue(name, out value);
                    if (containsValue)
                    {
                        if (value != null)
                        {
                            if (value.GetType() == typeof(DateTime))
                            {
                                value = DateTimeToTimeStamp((DateTime)value);
                            }
                            else if (value.GetType() == typeof(bool))
                            {
                                value = ((bool)value == true) ? 1 : 0;
                            }
                            else if (value.GetType() == typeof(string))
                            {
                                // An empty string becomes ''. Otherwise quotes are doubled, so
                                // it's becomes 'it''s'.
                                value = string.IsNullOrEmpty(value.ToString()) ? "''" : string.Format("'{0}'", value.ToString().Replace("'", "''"));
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
                    // Each value is followed by a comma so that CreateTime closes the tuple. For
                    // example, cells "a", true and 2.5 give ('a',1,2.5,<timestamp>).
                    mStringBuilder.Append(string.Format("{0},", value));
                }
                mStringBuilder.Append(string.Format("{0})", DateTimeToTimeStamp(row.CreateTime)));
                // Puts commas between tuples only, not after the last one.
                if (i < rows.Count - 1) mStringBuilder.Append(",");

            }
            // Carries the table Id and Name with the text; execution is left to DBManagerService.
            DBSql dBSql = new DBSql()
            {
                Sql = mStringBuilder.ToString(),
                SqlType = SqlType.Insert,
                TableId = Id,
                TableName = Name
            };
            DBManagerService.AddDBSql(dBSql);
        }
    }
}
