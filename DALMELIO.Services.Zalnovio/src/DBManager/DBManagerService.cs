/*
 * Keeps a registry of SQLite tables created per data source, in two kinds (acquisition and
 * statistic), and writes rows into them in batches. The create and upgrade methods build or copy
 * table structure, register the new table in _tables and raise TablesChanged. Rows come in through
 * AddRowData into two queues that timers drain. SQL items come in through AddDBSql into a blocking
 * queue read by a background thread, which moves inserts to a fresh table once an acquisition
 * table reaches the configured row limit. Load or Init must run before the queues, thread and
 * timers exist, and Dispose cancels the reader, empties the queues and stops the timers. Table
 * metadata is written to an XML file, and new and removed table names are held until the project
 * is saved or discarded.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Timers;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Interfaces;
using DALMELIO.Core.Serialization;
using DALMELIO.Core.Threads;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.DBManager;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.DB;

namespace DALMELIO.Services.Zalnovio.DBManager
{
    /// <summary>
    /// 说明：DB = Database 数据库
    /// </summary>
    public class DBManagerService:IDBManagerService, IResetService
    {
        #region Keys
        /// <summary>
        /// Guards the lazy fill of _dbPath in the DBPath getter and its replacement in the
        /// folder-change handler, so a reader sees either the old path or the new one.
        /// </summary>
        private object _dbPathLocker = new object();
        /// <summary>
        /// Each queue lock is held while AddRowData enqueues and while its timer drains, so a drain
        /// takes a batch without rows arriving midway.
        /// </summary>
        private object _statisticRowsQueueLocker = new object();
        private object _acquisitionRowsQueueLocker = new object();
        #endregion
        #region Constants
        /// <summary>
        /// File name of the database, placed by GetDBPath in the Config\DBManager subfolder of the
        /// project folder.
        /// </summary>
        private const string DBName = "DBManager.db";
        private const string SegDBManagerService = "DBManagerService";
        private const string SegSubFolder = "SubFolder";
        /// <summary>
        /// Relative folder used for both the database file and the .dbmgr metadata file; SaveDB
        /// also writes it into the SubFolder attribute that Load reads back.
        /// </summary>
        private const string SegFolderName = "Config\\DBManager";
        private const string SegTables = "Tables";
        private const string SaveFileName = "DBManager.dbmgr";
        #endregion
        #region Fields
        private IZalnovioService _zalnovioService;
        private string _dbPath;
        /// <summary>
        /// Both row queues stay null until Init, and AddRowData drops rows while they are null.
        /// </summary>
        private ConcurrentQueue<RowData> _statisticRowsQueue;
        private ConcurrentQueue<RowData> _acquisitionRowsQueue;
        private System.Threading.CancellationTokenSource _queueCancellationToken;
        private Timer _statisticTimer;
        private Timer _acquisitionTimer;
        /// <summary>
        /// Read by the InsertDB thread; Dispose completes it, after which AddDBSql ignores new
        /// items.
        /// </summary>
        private BlockingCollection<DBSql> _sqlQueue;
        /// <summary>
        /// Set by Dispose and cleared by Init; producers, timers and the InsertDB loop all check
        /// it.
        /// </summary>
        private bool _isDisposed;
        private int _maxStatisticHistoryLoadDays;
        /// <summary>
        /// Timer periods in milliseconds: 60000 for statistic rows and 500 for acquisition rows
        /// unless configuration overrides them.
        /// </summary>
        private int _saveStatisticInterval;
        private int _saveAcquisitionInterval;
        /// <summary>
        /// Row count at which InsertDB redirects acquisition inserts to another table; the default
        /// is 10,000,000.
        /// </summary>
        private int _tableSize;
        /// <summary>
        /// Table names are built as prefix + sourceId + "_" + sequence, while ids are built as
        /// prefix + "_" + counter.
        /// </summary>
        private string _acquisitionTableNamePrefix = "Acquisition";
        private string _acquisitionTableColumnPrefix = "Col";
        private string _acquisitionTableIdPrefix = "Acquisition";
        private string _statisticTableNamePrefix = "Statistic";
        private string _statisticTableIdPrefix = "Statistic";
        /// <summary>
        /// Master list of registered tables; Tables is a read-only view over this same list.
        /// </summary>
        private List<ITable> _tables = new List<ITable>();
        /// <summary>
        /// Names of physical tables created since the last save; NotSaveZalnovio drops them and
        /// SaveZalnovio forgets them.
        /// </summary>
        private List<string> _newTableNames = new List<string>();
        /// <summary>
        /// Keyed by source id; holds the names of that source's tables that are dropped on the next
        /// SaveZalnovio.
        /// </summary>
        private Dictionary<string, List<string>> _removedTableNames = new Dictionary<string, List<string>>();
        #endregion

        #region 属性
        /// <summary>
        /// Returns an empty string while no project folder is set, and since empty counts as unset,
        /// each read retries until a folder exists.
        /// </summary>
        public string DBPath
        {
            get
            {
                lock (_dbPathLocker)
                {
                    if (string.IsNullOrEmpty(_dbPath))
                        _dbPath = GetDBPath();
                    return _dbPath;
                }
            }
        }
        public IReadOnlyList<ITable> Tables { get; private set; }
        public IReadOnlyList<string> NewTableNames { get; private set; }
        public IReadOnlyDictionary<string, List<string>> RemovedTableNames { get; private set; }
        #endregion

        #region Events
        public event CollectionChangedEventHandler<ITable> TablesChanged;
        public event ValueChangedEventHandler<ITable> TableUpgraded;
        #endregion
        #region Constructors
        /// <summary>
        /// Reads configuration and subscribes to folder changes, but creates no queues, thread or
        /// timers; those come from Load, so rows and SQL passed in before then are ignored.
        /// </summary>
        public DBManagerService()
		{
            _zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            _zalnovioService.ZalnovioFolderChanged += ZalnovioService_OnZalnovioFolderChanged;
            // The read-only wrappers view the live lists, so later adds and removes show through
            // without reassigning the properties.
            Tables = _tables.AsReadOnly();
            NewTableNames = _newTableNames.AsReadOnly();
            RemovedTableNames = Utility2.AsReadOnly<string, List<string>>(_removedTableNames);
            _queueCancellationToken = new System.Threading.CancellationTokenSource();
            _maxStatisticHistoryLoadDays = ResourceManager.GetValue<int>("DBManager", "MaxStatisticHistoryLoadDays", 30);
            _saveStatisticInterval = ResourceManager.GetValue<int>("DBManager", "SaveStatisticInterval", 60 * 1000);
            _saveAcquisitionInterval = ResourceManager.GetValue<int>("DBManager", "SaveAcquisitionInterval", 500);
            _tableSize = ResourceManager.GetValue<int>("DBManager", "TableSize", 10000000);
        }
        #endregion

        #region 公共方法

        #region Table
        /// <summary>
        /// Ignores null, empty and duplicate names.
        /// </summary>
        public void AddNewTableName(string tableName)
        {
            if (!string.IsNullOrEmpty(tableName))
            {
                if (!_newTableNames.Contains(tableName))
                    _newTableNames.Add(tableName);
            }
        }

        /// <summary>
        /// The table names are captured once, when the source is first marked for removal. Tables
        /// created for that source afterwards are not added to the list, but SaveZalnovio still removes
        /// them from _tables by SourceId.
        /// </summary>
        public void AddRemovedTableNames(string atomId)
        {
            if(!string.IsNullOrEmpty(atomId))
            {
                if(!_removedTableNames.ContainsKey(atomId))
                {
                    List<string> tableNames = _tables.Where(t => t.SourceId.Equals(atomId)).Select(t => t.Name).ToList();
                    _removedTableNames.Add(atomId, tableNames);
                }
            }
        }

        /// <summary>
        /// Cancels a pending removal so the next save keeps that source's tables; nothing happens
        /// when the id is not recorded.
        /// </summary>
        public void RemoveRemovedTableNames(string atomId)
        {
            if (_removedTableNames.ContainsKey(atomId))
                _removedTableNames.Remove(atomId);
        }

        /// <summary>
        /// Columns are renamed by position. With sourceId "S1", a first table and columns (double,
        /// string), the SQL is CREATE TABLE AcquisitionS1_1(Id INTEGER PRIMARY KEY NOT NULL,Col1
        /// DOUBLE,Col2 NVARCHAR,CreateTime INTEGER  NOT NULL);. The caller's display names and
        /// types are kept in ColumnInfo entries numbered from 1. Returns null and logs when
        /// creation fails.
        /// </summary>
        public ITable CreateDataAcquisitionTable(string sourceId, string displayName, List<ColumnInfo> columns)
        {
            var tableColumns = new List<ColumnInfo>();
            var cmdText = new StringBuilder();
            // Computed before the table is registered, so it is one past the highest sequence
            // already held for this source and type.
            var sequence = GenerateTableSequence(sourceId, TableType.DataAcquisition);
            var tableName = GenerateTableName(_acquisitionTableNamePrefix, sourceId, sequence);
            cmdText.Append("CREATE TABLE " + tableName);
            cmdText.Append("(");
            cmdText.Append("Id INTEGER PRIMARY KEY NOT NULL,");
            for (var i = 0; i < columns.Count; i++)
            {
                var nc = new ColumnInfo (i + 1)
                {
                    Name = string.Format("{0}{1}", _acquisitionTableColumnPrefix, i + 1),
                    DisplayName = columns[i].DisplayName,
                    DataType = columns[i].DataType
                };
                tableColumns.Add(nc);
                var column = columns[i];
                cmdText.Append(string.Format("{0}{1} {2},", _acquisitionTableColumnPrefix, i + 1, GetTableColumnType(column.DataType)));
            }
            cmdText.Append("CreateTime INTEGER  NOT NULL");
            cmdText.Append(");");
            // A physical table that already has this name is dropped together with its rows before
            // the new one is created.
            if(SQLiteDBService.CheckTableExists(DBPath, tableName))
            {
                SQLiteDBService.DropTable(DBPath, tableName);
                RunningLog.WriteWarning(VPModule.DB_MANAGER, LogKeyWords.DropTable, "Drop existed table \"" + tableName + "\" in database \"" + DBPath + "\"");
            }
            if(SQLiteDBService.CreateTable(DBPath, cmdText.ToString()))
            {
                // Recording the name lets NotSaveZalnovio drop the table again if the project is
                // not saved.
                AddNewTableName(tableName);
                var newTbl = new DataAcquisitionTable(GenerateTableId(TableType.DataAcquisition))
                {
                    SourceId = sourceId,
                    Name = tableName,
                    DisplayName = displayName,
                    Sequence = sequence,
                    Version = GenerateTableVersion(sourceId, TableType.DataAcquisition),
                    ColumnInfos = tableColumns
                };
                _tables.Add(newTbl);
                TablesChanged?.Invoke(this, new CollectionChangedArgs<ITable>(null, new List<ITable> { newTbl }));
                return newTbl;
            }
            else
            {
                RunningLog.WriteError(VPModule.DB_MANAGER, LogKeyWords.CreateTable, "0x00900001"
                    , string.Format("Create table \"{0}\" by \"{1}\" failed in database \"{2}\"", tableName, cmdText, DBPath));
            }

            return null;
        }

        /// <summary>
        /// Unlike acquisition tables, statistic tables use the caller's column names verbatim in
        /// the SQL, so they must be valid SQLite identifiers. They also get a CreateTime index and
        /// one column setting per statistic type.
        /// </summary>
        public ITable CreateStatisticTable(string sourceId, string displayName, List<ColumnInfo> columns)
        {
            var tableColumns = new List<ColumnInfo>();
            var cmdText = new StringBuilder();
            var sequence = GenerateTableSequence(sourceId, TableType.Statistic);
            var tableName = GenerateTableName(_statisticTableNamePrefix, sourceId, sequence);
            cmdText.Append("CREATE TABLE " + tableName);
            cmdText.Append("(");
            cmdText.Append("Id INTEGER PRIMARY KEY NOT NULL,");
            for(var i=0;i<columns.Count;i++)
            {
                var column = columns[i];
                var nc = new ColumnInfo(i + 1)
                {
                    Name = column.Name,
                    DisplayName = column.DisplayName,
                    DataType = column.DataType
                };
                tableColumns.Add(nc);
                cmdText.Append(column.Name + " " + GetTableColumnType(column.DataType) + ",");
            }
            cmdText.Append("CreateTime INTEGER  NOT NULL");
            cmdText.Append(");");
            if (SQLiteDBService.CheckTableExists(DBPath, tableName))
            {
                SQLiteDBService.DropTable(DBPath, tableName);
                RunningLog.WriteWarning(VPModule.DB_MANAGER, LogKeyWords.DropTable, "Drop existed table \"" + tableName + "\" in database \"" + DBPath + "\"");
            }
            if (SQLiteDBService.CreateTable(DBPath, cmdText.ToString()))
            {
                // The result of CreateTableIndex is not checked, so the table is registered even
                // when creating the index fails.
                var indexCmd = "CREATE INDEX idx_" + tableName + "_CreateTime ON " + tableName + "(CreateTime)";
                SQLiteDBService.CreateTableIndex(DBPath, indexCmd);
                AddNewTableName(tableName);
                var newTbl = new StatisticTable(GenerateTableId(TableType.Statistic))
                {
                    SourceId = sourceId,
                    Name = tableName,
                    DisplayName = displayName,
                    Sequence = sequence,
                    Version = GenerateTableVersion(sourceId, TableType.Statistic),
                    ColumnInfos = tableColumns,
                    ColumnSettings = InitStatisticColumnSettings()
                };
                _tables.Add(newTbl);
                TablesChanged?.Invoke(this, new CollectionChangedArgs<ITable>(null, new List<ITable> { newTbl }));
                return newTbl;
            }
            else
            {
                RunningLog.WriteError(VPModule.DB_MANAGER, LogKeyWords.CreateTable, "0x00900001"
                    , string.Format("Create table \"{0}\" by \"{1}\" failed in database \"{2}\"", tableName, cmdText, DBPath));
            }
            return null;
        }



        /// <summary>
        /// The same row object goes into both queues. The statistic timer later groups it by
        /// SourceId and the acquisition timer by TableId.
        /// </summary>
        public void AddRowData(RowData row)
        {
            if(!_isDisposed && _statisticRowsQueue != null)
                lock(_statisticRowsQueueLocker)
                _statisticRowsQueue.Enqueue(row);
            if(!_isDisposed && _acquisitionRowsQueue != null)
                lock(_acquisitionRowsQueueLocker)
                _acquisitionRowsQueue.Enqueue(row);
        }

        /// <summary>
        /// Creates the next-sequence table for the same source by copying the old table's structure
        /// without its rows. The old table stays registered, and the new one gets a higher version,
        /// so GetLastActiveTable returns it from now on. Raises TablesChanged and then
        /// TableUpgraded with the old and new tables. Returns null for an unknown id or a failed
        /// copy.
        /// </summary>
        public ITable UpgradeTable(string sourceTableId)
        {
            var tbl = _tables.FirstOrDefault(t => t.Id.Equals(sourceTableId));
            if(tbl != null)
            {
                // Only the acquisition and statistic types get a name prefix.
                var tableNamePrefix = string.Empty;
                if (tbl.TableType == TableType.DataAcquisition)
                    tableNamePrefix = _acquisitionTableNamePrefix;
                else if (tbl.TableType == TableType.Statistic)
                    tableNamePrefix = _statisticTableNamePrefix;
                var sequence = GenerateTableSequence(tbl.SourceId, tbl.TableType);
                var tableName = GenerateTableName(tableNamePrefix, tbl.SourceId, sequence);
                if(SQLiteDBService.CopyTableWithoutDatas(DBPath, tableName, tbl.Name))
                {
                    ITable newTbl;
                    if (tbl.TableType == TableType.Statistic)
                        newTbl = new StatisticTable(GenerateTableId(TableType.Statistic))
                        {
                            SourceId = tbl.SourceId,
                            Name = tableName,
                            DisplayName = tbl.DisplayName,
                            Sequence = sequence,
                            Version = GenerateTableVersion(tbl.SourceId, TableType.Statistic),
                            ColumnInfos = tbl.ColumnInfos,
                            ColumnSettings = InitStatisticColumnSettings()
                        };
                    else
                        newTbl = new DataAcquisitionTable(GenerateTableId(TableType.DataAcquisition))
                        {
                            SourceId = tbl.SourceId,
                            Name = tableName,
                            DisplayName = tbl.DisplayName,
                            Sequence = sequence,
                            Version = GenerateTableVersion(tbl.SourceId, TableType.DataAcquisition),
                            ColumnInfos = tbl.ColumnInfos
                        };
                    _tables.Add(newTbl);
                    TablesChanged?.Invoke(this, new CollectionChangedArgs<ITable>(null, new List<ITable> { newTbl }));
                    TableUpgraded?.Invoke(this, new ValueChangedEventArgs<ITable>(tbl, newTbl));
                    return newTbl;
                }
                else
                {
                    RunningLog.WriteError(VPModule.DB_MANAGER, LogKeyWords.CreateTable, "0x00900001"
                        , "Copy table \"" + tableName + "\" from \"" + tbl.Name + "\" failed in database \"" + DBPath + "\"");
                }
            }
            return null;
        }

        /// <summary>
        /// Drops the physical table at once rather than on save; on failure it logs and keeps the
        /// table registered.
        /// </summary>
        public bool DropTable(string tableId)
        {
            var tbl = GetTable(tableId);
            if(tbl != null)
            {
                if(SQLiteDBService.DropTable(DBPath, tbl.Name))
                {
                    _tables.Remove(tbl);
                    TablesChanged?.Invoke(this, new CollectionChangedArgs<ITable>(new List<ITable> { tbl }, null));
                    return true;
                }
                else
                {
                    RunningLog.WriteError(VPModule.DB_MANAGER, LogKeyWords.DropTable, "0x00900003"
                        , "Drop table \"" + tbl.Name + "\" failed in database \"" + DBPath + "\"");
                }
            }
            return false;
        }

        /// <summary>
        /// Picks the enabled table of this source and type with the highest version, or null when
        /// there is none; the statistic timer and InsertDB use it to choose where to write.
        /// </summary>
        public ITable GetLastActiveTable(string sourceId, TableType tableType)
        {
            return _tables.Where(t => !t.IsDisabled && t.TableType == tableType && t.SourceId.Equals(sourceId))
                .OrderByDescending(a => a.Version).FirstOrDefault();
        }

        /// <summary>
        /// Same filter as GetLastActiveTable, returned newest version first.
        /// </summary>
        public List<ITable> GetActiveTables(string sourceId, TableType tableType)
        {
            return _tables.Where(t => !t.IsDisabled && t.TableType == tableType && t.SourceId.Equals(sourceId))
                .OrderByDescending(a => a.Version).ToList();
        }
        #endregion

        /// <summary>
        /// Ignored before Init, after Dispose, or once adding has been completed.
        /// </summary>
        public void AddDBSql(DBSql item)
        {
            if (!_isDisposed && _sqlQueue != null && !_sqlQueue.IsCompleted)
                _sqlQueue.Add(item);
        }

        #region IPersist Members
        /// <summary>
        /// Init runs first and recreates the queues, connection, reader thread and timers. The
        /// method then rebuilds _tables from the .dbmgr file in the folder named by the SubFolder
        /// attribute. Entries whose physical table is missing from the database, or whose type is
        /// neither kind, are skipped.
        /// </summary>
        public void Load(string evrinexPath, XElement ele)
		{
            Init();
            
            _tables.Clear();
            var dbFilePath = Path.Combine(evrinexPath, ele.Attribute(SegSubFolder).Value, SaveFileName);
            if(File.Exists(dbFilePath))
            {
                var xele = XElement.Load(dbFilePath);
                if(xele != null)
                {
                    foreach(var tele in xele.Element(SegTables).Elements())
                    {
                        var name = XmlHelper.GetAttributeValue(tele, "Name", default(string));
                        if (SQLiteDBService.CheckTableExists(DBPath, name))
                        {
                            var id = XmlHelper.GetAttributeValue(tele, "Id", default(string));
                            // An entry without a TableType attribute is read as an acquisition
                            // table.
                            var tableType = XmlHelper.GetAttributeValue(tele, "TableType", TableType.DataAcquisition);
                            ITable tbl = null;
                            if (tableType == TableType.DataAcquisition)
                                tbl = new DataAcquisitionTable(id);
                            else if (tableType == TableType.Statistic)
                                tbl = new StatisticTable(id);
                            if (tbl != null)
                            {
                                tbl.Deserialize(tele);
                                _tables.Add(tbl);
                            }
                        }
                    }
                }
            }

            // Raises a single event that carries every loaded table as added.
            if (_tables.Count > 0)
	            TablesChanged?.Invoke(this, new CollectionChangedArgs<ITable>(null, _tables));
        }

        /// <summary>
        /// Starts the queues, thread and timers without reading any metadata.
        /// </summary>
        public void Load()
		{
            Init();
        }
        /// <summary>
        /// Writes metadata for the tables that still exist in the database to
        /// Config\DBManager\DBManager.dbmgr under the given path. Returns a small element that
        /// points to that subfolder, which Load later follows.
        /// </summary>
        public XElement SaveDB(string evrinexPath)
		{
			var ele = new XElement(SegDBManagerService);
            ele.SetAttributeValue(SegSubFolder, SegFolderName);

            var folder = Path.Combine(evrinexPath, SegFolderName);
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);
            var savePath = Path.Combine(folder, SaveFileName);
            var sxele = new XElement(SegDBManagerService);
            var xtables = new XElement(SegTables);
            sxele.Add(xtables);
            foreach (var tbl in _tables)
            {
                if(SQLiteDBService.CheckTableExists(DBPath, tbl.Name))
                    xtables.Add((tbl as ISerialize)?.Serialize());
            }
            XmlHelper.SaveToDiskDirectly(sxele, savePath);
            return ele;
        }

        public XElement SaveZalnovio(string evrinexPath)
        {
            // Tables recorded for removal are dropped from the database only when the project is
            // saved. Until then, NotSaveZalnovio can discard the removal and keep the tables.
            if(_removedTableNames.Any())
            {
                // For each source, the captured names are dropped and then every table of that
                // source is removed from _tables by SourceId; TablesChanged is not raised for
                // them.
                foreach(var dic in _removedTableNames)
                {
                    foreach (var tblName in dic.Value)
                        SQLiteDBService.DropTable(DBPath, tblName);
                    var removeTables = _tables.Where(t => t.SourceId == dic.Key).ToList();
                    foreach (var tbl in removeTables)
                        _tables.Remove(tbl);
                }
            }
            // Clearing the list commits the tables created since the last save, so a later
            // NotSaveZalnovio no longer drops them.
            _newTableNames.Clear();
            _removedTableNames.Clear();
            return SaveDB(evrinexPath);
        }

        /// <summary>
        /// Drops every table created since the last save, then forgets the pending removals so
        /// those tables are kept.
        /// </summary>
        public void NotSaveZalnovio()
        {
            foreach (var tblName in _newTableNames)
                SQLiteDBService.DropTable(DBPath, tblName);
            _newTableNames.Clear();
            _removedTableNames.Clear();
        }

        /// <summary>
        /// Raises TablesChanged with all tables as removed before clearing the list, then disposes
        /// with force.
        /// </summary>
        public void Reset()
        {
            TablesChanged?.Invoke(this, new CollectionChangedArgs<ITable>(_tables, null));
            _tables.Clear();
            Dispose(true);
        }
        #endregion

        #endregion

        #region Implementation of IDisposableService
        /// <summary>
        /// A non-forced call proceeds only when CanDispose finds all three queues empty. The flag
        /// is set first so producers, timers and the reader loop stop. Cancelling wakes the reader
        /// blocked in Take, and the queued items are then discarded, not written. The pending name
        /// lists are also cleared, so a later NotSaveZalnovio drops nothing.
        /// </summary>
        public void Dispose(bool isForced)
        {
            var dispose = isForced;
            if (!dispose)
                dispose = CanDispose();
            if (dispose)
            {
                _isDisposed = true;
                // Take throws OperationCanceledException, which InsertDB catches; because
                // _isDisposed is already true, its loop then ends.
                _queueCancellationToken.Cancel();
                if(_sqlQueue != null)
                {
                    _sqlQueue.CompleteAdding();
                    while (_sqlQueue.TryTake(out _)) { }
                }
                if(_statisticRowsQueue != null)
                {
                    while (_statisticRowsQueue.TryDequeue(out _)) { }
                }
                if(_acquisitionRowsQueue != null)
                {
                    while (_acquisitionRowsQueue.TryDequeue(out _)) { }
                }
                CloseDB();
                StopTimers();
                _removedTableNames.Clear();
                _newTableNames.Clear();
            }
        }

        /// <summary>
        /// True only when each of the three queues is null or empty.
        /// </summary>
        public bool CanDispose()
        {
            var result = _sqlQueue == null || _sqlQueue.Count == 0;
            if (result)
                result = _statisticRowsQueue == null || _statisticRowsQueue.IsEmpty;
            if (result)
                result = _acquisitionRowsQueue == null || _acquisitionRowsQueue.IsEmpty;
            return result;
        }
        #endregion

        #region 私有方法

        #region Database
        /// <summary>
        /// Opens a connection only when the path is non-empty; reading DBPath may create the
        /// folder.
        /// </summary>
        private bool ConnectDB()
        {
            return !string.IsNullOrEmpty(DBPath) && SQLiteDBService.OpenConnection(DBPath);
        }

        private bool CloseDB()
        {
			return !string.IsNullOrEmpty(DBPath) && SQLiteDBService.CloseConnection(DBPath);
        }
        #endregion

        private ITable GetTable(string tableId) => _tables.FirstOrDefault(t => t.Id.Equals(tableId));

        /// <summary>
        /// Both Load overloads call this. Each call makes new queues and a new token and starts
        /// another "DBManagerAsyncInsert" thread.
        /// </summary>
        private void Init()
        {
            _isDisposed = false;
            Tables = _tables.AsReadOnly();
            ConnectDB();
            // A fresh source is needed because a token cancelled by an earlier Dispose would make
            // Take fail at once.
            _queueCancellationToken = new System.Threading.CancellationTokenSource();
            _sqlQueue = new BlockingCollection<DBSql>();
            _statisticRowsQueue = new ConcurrentQueue<RowData>();
            _acquisitionRowsQueue = new ConcurrentQueue<RowData>();
            ThreadManager.Create("DBManagerAsyncInsert", InsertDB, null);
            StartTimers();
        }

        #region 界面事件处理程序
        /// <summary>
        /// When the project folder changes, closes the old database only if the path really
        /// differs, then opens the new one. This happens under the lock, so DBPath readers never
        /// see a half-switched path.
        /// </summary>
        private void ZalnovioService_OnZalnovioFolderChanged(object sender, EventArgs e)
        {
            lock(_dbPathLocker)
            {
                var oldPath = _dbPath;
                var path = GetDBPath();
                if (!string.IsNullOrEmpty(oldPath) && !oldPath.Equals(path))
                    CloseDB();
                _dbPath = path;
                ConnectDB();
            }
        }
        #endregion

        /// <summary>
        /// Returns empty when no project folder is set, and creates the Config\DBManager subfolder
        /// as a side effect.
        /// </summary>
        private string GetDBPath()
        {
            if (string.IsNullOrEmpty(_zalnovioService.ZalnovioFolder))
                return string.Empty;
            var folder = Path.Combine(_zalnovioService.ZalnovioFolder, SegFolderName);
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);
            return Path.Combine(folder, DBName);
        }

        /// <summary>
        /// Reader loop: blocks in Take until an item arrives or the token is cancelled, and
        /// discards items whose table id is unknown. Only Insert items are executed; others are
        /// taken and dropped. Exceptions are caught so the loop keeps running.
        /// </summary>
        private uint InsertDB(object arg)
        {
            while (!_isDisposed)
            {
                if (_sqlQueue != null)
                {
                    try
                    {
                        var item = _sqlQueue.Take(_queueCancellationToken.Token);
                        var tbl = GetTable(item.TableId);
                        if (tbl != null)
                        {
                            var tableName = tbl.Name;
                            ConnectDB();
                            var needChangeTable = false;
                            // Counts rows for each item. With the default limit, an acquisition
                            // table holding 10,000,000 rows triggers a switch.
                            if (tbl.TableType == TableType.DataAcquisition && SQLiteDBService.GetRowCount(DBPath, tbl.Name) >= _tableSize)
                            {
                                needChangeTable = true;
                                var lastTbl = GetLastActiveTable(tbl.SourceId, TableType.DataAcquisition);
                                // If the full table is still the newest version, a next-sequence
                                // table is created; otherwise an already newer table takes the
                                // insert.
                                if (lastTbl.Id == tbl.Id || lastTbl.Version <= tbl.Version)
                                    tbl = CreateDataAcquisitionTable(tbl.SourceId, tbl.DisplayName, tbl.ColumnInfos);
                                else
                                    tbl = lastTbl;
                            }
                            if (item.SqlType == SqlType.Insert)
                            {
                                if (needChangeTable)
                                {
                                    // Replaces the first match of the old name in the SQL text,
                                    // e.g. "INSERT INTO AcquisitionS1_1 ..." becomes "INSERT INTO
                                    // AcquisitionS1_2 ...".
                                    var reg = new Regex(tableName);
                                    item.Sql = reg.Replace(item.Sql, tbl.Name, 1);
                                }
                                tbl.Insert(item.Sql);
                            }
                        }
                    }catch { }
                }
            }

            return 0;
        }

        /// <summary>
        /// Maps .NET types to SQLite declared types. DateTime is stored as INTEGER, like
        /// CreateTime, and any other type falls back to NVARCHAR.
        /// </summary>
        private string GetTableColumnType(Type type)
        {
            if (type == typeof(String))
                return "NVARCHAR";
            if (type == typeof(Int32) || type == typeof(DateTime))
                return "INTEGER";
            if (type == typeof(Boolean))
                return "BOOLEAN";
            if (type == typeof(Double))
                return "DOUBLE";
            return "NVARCHAR";
        }

        /// <summary>
        /// Ids count per type across all sources: with Acquisition_1 and Acquisition_4 registered,
        /// the next id is Acquisition_5. The number is parsed from the text after "prefix_".
        /// </summary>
        private string GenerateTableId(TableType tableType)
        {
            var seq = 1;
            IEnumerable<ITable> tables = null;
            var prefix = string.Empty;
            if (tableType == TableType.DataAcquisition)
            {
                prefix = _acquisitionTableIdPrefix;
                tables = _tables.Where(t => t is IDataAcquisitionTable);
            }
            if (tableType == TableType.Statistic)
            {
                prefix = _statisticTableIdPrefix;
                tables = _tables.Where(t => t is IStatisticTable);
            }
            if (tables != null && tables.Any())
                seq = tables.Max(t => int.Parse(t.Id.Replace(prefix + "_", ""))) + 1;
            return string.Format("{0}_{1}", prefix, seq);
        }

        /// <summary>
        /// Per source and type, the result is the highest Sequence plus 1, or 1 when there is none.
        /// Dropped tables leave _tables, so dropping the highest one lets its sequence, and so its
        /// name, be reused.
        /// </summary>
        private int GenerateTableSequence(string sourceId, TableType tableType)
        {
            var seq = 1;
            var tables = _tables.Where(t => t.SourceId.Equals(sourceId) && t.TableType == tableType);
            if (tables != null && tables.Count() > 0)
                seq = tables.Max(t => t.Sequence) + 1;
            return seq;
        }

        /// <summary>
        /// For example, prefix "Statistic", source "a-b" and sequence 2 give "Statistica_b_2";
        /// hyphens are replaced because they are not allowed in an unquoted SQL identifier.
        /// </summary>
        private string GenerateTableName(string tableNamePrefix, string sourceId, int sequence)
        {
            var tableName = string.Format("{0}{1}_{2}", tableNamePrefix, sourceId, sequence);
            if (tableName.Contains("-"))
                tableName = tableName.Replace("-", "_");
            return tableName;
        }

        /// <summary>
        /// Computed like the sequence but from Version; GetLastActiveTable and InsertDB compare
        /// tables by this value.
        /// </summary>
        private int GenerateTableVersion(string sourceId, TableType tableType)
        {
            var ver = 1;
            var tables = _tables.Where(t => t.SourceId.Equals(sourceId) && t.TableType == tableType);
            if (tables != null && tables.Count() > 0)
                ver = tables.Max(t => t.Version) + 1;
            return ver;
        }

        /// <summary>
        /// Builds one default setting for each StatisticType value except Unknown, in the order
        /// Enum.GetValues returns them.
        /// </summary>
        private List<StatisticColumnSetting> InitStatisticColumnSettings()
        {
            var lst = new List<StatisticColumnSetting>();
            foreach(StatisticType v in Enum.GetValues(typeof(StatisticType)))
            {
                if(v != StatisticType.Unknown)
                {
                    var setting = new StatisticColumnSetting(v);
                    lst.Add(setting);
                }
            }
            return lst;
        }

        #region Timers
        /// <summary>
        /// Timers are created once and reused. System.Timers.Timer raises Elapsed on pool threads
        /// and repeats by default, so two runs of a handler can overlap if a batch takes longer
        /// than the period.
        /// </summary>
        private void StartTimers()
        {
            if (_statisticTimer == null)
            {
                _statisticTimer = new Timer(_saveStatisticInterval);
                _statisticTimer.Elapsed += StatisticTimer_OnElapsed;
            }
            _statisticTimer?.Start();
            if (_acquisitionTimer == null)
            {
                _acquisitionTimer = new Timer(_saveAcquisitionInterval);
                _acquisitionTimer.Elapsed += AcquisitionTimer_OnElapsed;
            }
            _acquisitionTimer?.Start();
        }

        /// <summary>
        /// Unsubscribing and setting the fields to null makes the next StartTimers build new timers
        /// with the current periods.
        /// </summary>
        private void StopTimers()
        {
            if (_statisticTimer != null)
            {
                _statisticTimer.Stop();
                _statisticTimer.Elapsed -= StatisticTimer_OnElapsed;
                _statisticTimer = null;
            }
            if (_acquisitionTimer != null)
            {
                _acquisitionTimer.Stop();
                _acquisitionTimer.Elapsed -= AcquisitionTimer_OnElapsed;
                _acquisitionTimer = null;
            }
        }

        /// <summary>
        /// Takes everything queued under the lock, then writes outside it, grouped by TableId. Rows
        /// whose id matches no registered acquisition table are discarded.
        /// </summary>
        private void AcquisitionTimer_OnElapsed(object sender, ElapsedEventArgs e)
        {
            if (!_isDisposed && _acquisitionRowsQueue != null)
            {
                var rows = new List<RowData>();
                lock (_acquisitionRowsQueueLocker)
                {
                    while (_acquisitionRowsQueue.TryDequeue(out var row))
                        rows.Add(row);
                }
                foreach (var group in rows.GroupBy(r => r.TableId))
                {
                    if (GetTable(group.Key) is IDataAcquisitionTable tbl)
                        tbl.InsertRowDatas(group.ToList());
                }
            }
        }

        /// <summary>
        /// Groups by SourceId rather than TableId, so all of a source's rows go to its newest
        /// enabled statistic table, including a table just made by UpgradeTable. Rows of sources
        /// without such a table are discarded.
        /// </summary>
        private void StatisticTimer_OnElapsed(object sender, ElapsedEventArgs e)
        {
            if (!_isDisposed && _statisticRowsQueue != null)
            {
                var rows = new List<RowData>();
                lock (_statisticRowsQueueLocker)
                {
                    while (_statisticRowsQueue.TryDequeue(out var row))
                        rows.Add(row);
                }
                foreach (var group in rows.GroupBy(r => r.SourceId))
                {
                    if (GetLastActiveTable(group.Key, TableType.Statistic) is IStatisticTable tbl)
                        tbl.InsertRowData(group.ToList());
                }
            }
        }
        #endregion
        #endregion
    }
}
