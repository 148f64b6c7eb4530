using System;
using System.Collections.Generic;
using System.Data;

namespace DALMELIO.Models.Base.Specific.DBManager
{
    /// <summary>
    /// One database table that an atom fills: its identity, its columns and the rows in it.
    /// </summary>
    public interface ITable : ISerialize
    {
        string Id { get; }

        int Version { get; set; }

        /// <summary>The name of the table in the database.</summary>
        string Name { get; set; }

        DateTime CreatedTime { get; }

        string DisplayName { get; set; }

        /// <summary>The id of the atom that fills the table.</summary>
        string SourceId { get; set; }

        bool IsDisabled { get; set; }

        int Sequence { get; set; }

        TableType TableType { get; }

        List<ColumnInfo> ColumnInfos { get; set; }

        int Insert(RowData row);

        /// <summary>Runs one insert statement on the table.</summary>
        int Insert(string sql);

        DataTable Query(string sql);

        DataTable Query(int startIndex, int count);

        void SetDisabled(bool disabled);

        /// <summary>
        /// Whether the given columns differ from the columns of the table.
        /// </summary>
        bool IsColumnChanged(List<ColumnInfo> newInfos);

        DateTime TimeStampToDateTime(long timeStamp);

        int Delete(string conditionSql);

        int GetRowCount();
    }

    /// <summary>
    /// A table of the values an atom collects, row by row.
    /// </summary>
    public interface IDataAcquisitionTable : ITable
    {
        /// <summary>Inserts the rows in one statement.</summary>
        void InsertRowDatas(List<RowData> rows);
    }

    /// <summary>
    /// A table of statistics over the values of a source.
    /// </summary>
    public interface IStatisticTable : ITable
    {
        List<StatisticColumnSetting> ColumnSettings { get; set; }

        /// <summary>Adds the rows to the statistics of their columns.</summary>
        void InsertRowData(List<RowData> rows);

        /// <summary>The rows written from startTime up to, not including, endTime.</summary>
        List<StatisticRowData> Query(DateTime startTime, DateTime endTime);
    }
}
