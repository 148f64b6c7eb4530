/*
 * Records the values of configured referenced inputs as one row per run in a data-acquisition
 * table held by the database manager service, and keeps a statistics table for the same atom. Each
 * run checks whether the latest active acquisition table still has the columns the setting
 * describes. If not, it disables older tables, creates a new one and copies the new column ids
 * back into the setting items before writing. The atom also keeps table display names in step with
 * its own, and registers or unregisters its Id with the service's removed-table names on delete
 * and add.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.DBManager;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Setting
{
    public class AtomDataAcquisition : AtomBase
    {
        /// <summary>
        /// Fetched once in the constructor and used for every table lookup and write.
        /// </summary>
        private IDBManagerService _dbService;

        /// <summary>
        /// Removing the handler before adding it keeps at most one subscription; OnAdded repeats
        /// the same pattern.
        /// </summary>
        public AtomDataAcquisition()
        {
            // 重载改动会话名称的方式
            DisplayNameChanged -= AtomDataAcquisition_OnDisplayNameChanged;
            DisplayNameChanged += AtomDataAcquisition_OnDisplayNameChanged;

            _dbService = ServiceManager.Instance.GetService<IDBManagerService>();
        }

        /// <summary>
        /// After base cloning, a clone that has acquisition items gets tables for its own Id at
        /// once, and its items receive the new column ids.
        /// </summary>
        public override IAtom Clone()
        {
            var clone = new AtomDataAcquisition();
            DoClone(clone);

            var setting = clone.Setting as AtomDataAcquisitionSetting;
            if (setting != null && setting.Acquisitions.Any())
            {
                clone.CreateDataAcquisitionTable();
            }

            return clone;
        }

        protected override void CreateSetting()
        {
            Setting = new AtomDataAcquisitionSetting(this);
        }

        /// <summary>
        /// An empty acquisition list and each invalid source reference each add a build message.
        /// All are collected rather than stopping at the first.
        /// </summary>
        public override bool Validate()
        {
            var rvl = base.Validate();

            var setting = Setting as AtomDataAcquisitionSetting;
            if (!setting.Acquisitions.Any())
            {
                AppendBuildMessage("0x00430761", TranslateHelper.Translate("Atom.DataAcquisition.ColumnSetting.IsEmpty"));
                rvl = false;
            }

            foreach (var item in setting.Acquisitions)
            {
                if (!setting.ValidateRefItem(item.Source))
                {
                    AppendBuildMessage("0x00430762", "\"" + item.Name + "\"" + TranslateHelper.GetTranslation("Atom.RefItem.Invalid"));
                    rvl = false;
                }
            }

            return rvl;
        }

        /// <summary>
        /// Gets or creates the table, then writes one row. Any exception returns FATAL_ERROR with
        /// its message; on success the final status comes from base.DoRun.
        /// </summary>
        protected override AtomStatus DoRun()
        {
            ITable table = null;
            try
            {
                // A missing table or a changed column layout forces a new table, so rows always go
                // to a table whose columns match the current setting.
                if (!CheckDataAcquisitionTable())
                {
                    table = CreateDataAcquisitionTable();
                }
                else
                {
                    table = _dbService.GetLastActiveTable(Id, TableType.DataAcquisition);
                }

                // When the service returns no table, no row is written and the run still continues
                // to base.DoRun.
                if (table != null)
                {
                    var rowData = GetRowData(table.Id);
                    _dbService.AddRowData(rowData);
                }
            }
            catch (Exception ex)
            {
                CommonResultItems.SetValueByName(SegErrorMessage, ex.Message);
                return AtomStatus.FATAL_ERROR;
            }

            return base.DoRun();
        }

        /// <summary>
        /// Detaches the name handler and adds this Id to the service's removed-table names. OnAdded
        /// reverses both, so a delete followed by an add leaves the Id unregistered and the handler
        /// attached once.
        /// </summary>
        public override void OnDeleted()
        {
            base.OnDeleted();

            // 工程会话名称同步
            DisplayNameChanged -= AtomDataAcquisition_OnDisplayNameChanged;

            // 工程删除时，删除db中对应数据
            _dbService.AddRemovedTableNames(Id);
        }

        public override void OnAdded()
        {
            base.OnAdded();

            // 工程会话名称同步
            DisplayNameChanged -= AtomDataAcquisition_OnDisplayNameChanged;
            DisplayNameChanged += AtomDataAcquisition_OnDisplayNameChanged;

            _dbService.RemoveRemovedTableNames(Id);
        }

        /// <summary>
        /// True only when a latest active acquisition table exists and IsColumnChanged reports no
        /// difference from the columns built from the current setting.
        /// </summary>
        public bool CheckDataAcquisitionTable()
        {
            var table = _dbService.GetLastActiveTable(Id, TableType.DataAcquisition);
            var columninfos = GetDataAcquisitionTableColumnInfos();

            return table != null && !table.IsColumnChanged(columninfos);
        }

        /// <summary>
        /// Older active tables are disabled before the new one is created, so only the new table is
        /// the latest active one. Each setting item then takes the id of the column whose display
        /// name equals its name, which is how GetRowData matches cells to columns. Items with equal
        /// names get the same column. If no column matches a name, the lookup returns null and the
        /// assignment throws.
        /// </summary>
        public ITable CreateDataAcquisitionTable()
        {
            var tables = _dbService.GetActiveTables(Id, TableType.DataAcquisition);
            var columninfos = GetDataAcquisitionTableColumnInfos();

            // 将原有的设置为非最新
            if (tables != null)
            {
                tables.ForEach(t => t.SetDisabled(true));
            }

            // 重新创建
            var table = _dbService.CreateDataAcquisitionTable(Id, DisplayName, columninfos);

            if (table != null)
            {
                foreach (var item in (Setting as AtomDataAcquisitionSetting).Acquisitions)
                {
                    var name = table.ColumnInfos.FirstOrDefault(c => c.DisplayName.Equals(item.Name));
                    item.Id = name.Id;
                }
            }

            // 创建统计元素表
            if (_dbService.GetLastActiveTable(Id, TableType.Statistic) == null)
            {
                // The statistics table is created once per atom; unlike the acquisition table, it
                // is not recreated when the columns change.
                CreateStatisticTable();
            }

            return table;
        }

        /// <summary>
        /// Returns the latest statistics table, or creates one; it repeats the caller's check, so
        /// it also behaves correctly when called on its own.
        /// </summary>
        private ITable CreateStatisticTable()
        {
            var table = _dbService.GetLastActiveTable(Id, TableType.Statistic);
            if (table == null)
            {
                var columninfos = GetStatisticTableColumnInfos();
                table = _dbService.CreateStatisticTable(Id, DisplayName, columninfos);
            }

            return table;
        }

        private void AtomDataAcquisition_OnDisplayNameChanged(object sender, ValueChangedEventArgs<string> e)
        {
            // Covers every table in the service whose SourceId equals this atom's Id, disabled
            // ones included. The cast requires each such table to be the concrete Table type.
            var tables = _dbService.Tables.Where(t => t.SourceId.Equals(Id));
            if (tables != null)
            {
                foreach (var table in tables)
                {
                    ((DALMELIO.Services.Zalnovio.DBManager.Table)table).DisplayName = this.DisplayName;
                }
            }
        }

        /// <summary>
        /// Builds one column per acquisition item from its current Id, type and name.
        /// CheckDataAcquisitionTable compares against this layout.
        /// </summary>
        private List<ColumnInfo> GetDataAcquisitionTableColumnInfos()
        {
            var setting = Setting as AtomDataAcquisitionSetting;

            var columninfos = new List<ColumnInfo>();
            foreach (var item in setting.Acquisitions)
            {
                columninfos.Add(new ColumnInfo(item.Id)
                {
                    DataType = item.SourceType,
                    DisplayName = item.Name,
                });
            }

            return columninfos;
        }

        //统计
        private List<ColumnInfo> GetStatisticTableColumnInfos()
        {
            var columninfos = new List<ColumnInfo>();

            // Adds one column per StatisticType except INVALID and types whose GetIsSaveDB is
            // false. The count types and Quantity are int, IsOk is bool, Yield is double, and any
            // other type leaves DataType unset.
            foreach (StatisticType type in Enum.GetValues(typeof(StatisticType)))
            {
                if (type == StatisticType.INVALID || !type.GetIsSaveDB())
                    continue;

                var columninfo = new ColumnInfo();
                columninfo.Name = type.ToString();
                columninfo.DisplayName = TranslateHelper.GetTranslation(string.Format("DBManager.StatisticType.{0}", type));
                if (type == StatisticType.OkCount || type == StatisticType.NgCount || type == StatisticType.UncertainCount || type == StatisticType.TotalCount || type == StatisticType.OkCountInOnce || type == StatisticType.NgCountInOnce || type == StatisticType.UncertainCountInOnce || type == StatisticType.TotalCountInOnce || type == StatisticType.Quantity)
                {
                    columninfo.DataType = typeof(int);
                }
                else if (type == StatisticType.IsOk)
                {
                    columninfo.DataType = typeof(bool);
                }
                else if (type == StatisticType.Yield)
                {
                    columninfo.DataType = typeof(double);
                }
                columninfos.Add(columninfo);
            }

            return columninfos;
        }

        /// <summary>
        /// Builds one row: each cell reads the item's referenced value now and uses the column id
        /// the item got from CreateDataAcquisitionTable. The row is stamped with local time.
        /// </summary>
        private RowData GetRowData(string tableId)
        {
            var setting = Setting as AtomDataAcquisitionSetting;

            var cells = new List<CellData>();
            foreach (var item in setting.Acquisitions)
            {
                var cell = new CellData()
                {
                    Value = setting.GetReferencedData(item.Source),
                    ColumnId = item.Id
                };
                cells.Add(cell);
            }

            return new RowData()
            {
                Cells = cells,

                SourceId = Id,
                TableId = tableId,
                CreateTime = DateTime.Now,
            };
        }
    }
}
