using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core.Collections;

namespace DALMELIO.Models.Base.Specific.DBManager
{
    /// <summary>
    /// Keeps the database tables of the solution, creates them for their source atoms and writes
    /// the rows and SQL given to it.
    /// </summary>
    public interface IDBManagerService
    {
        /// <summary>The path of the database file.</summary>
        string DBPath { get; }

        IReadOnlyList<ITable> Tables { get; }

        event CollectionChangedEventHandler<ITable> TablesChanged;

        /// <summary>
        /// Marks the tables of the atom to be dropped when the solution is saved.
        /// </summary>
        void AddRemovedTableNames(string atomId);

        void RemoveRemovedTableNames(string atomId);

        ITable CreateDataAcquisitionTable(string sourceId, string displayName, List<ColumnInfo> columns);

        ITable CreateStatisticTable(string sourceId, string displayName, List<ColumnInfo> columns);

        void AddRowData(RowData row);

        bool DropTable(string tableId);

        /// <summary>
        /// The newest table of the type that is not disabled for the source; null when none.
        /// </summary>
        ITable GetLastActiveTable(string sourceId, TableType tableType);

        List<ITable> GetActiveTables(string sourceId, TableType tableType);

        void AddDBSql(DBSql item);

        void Load(string evrinexPath, XElement ele);

        /// <summary>Loads the service without a solution file.</summary>
        void Load();

        XElement SaveDB(string evrinexPath);

        XElement SaveZalnovio(string evrinexPath);

        /// <summary>
        /// Drops what was changed since the last save, for a solution closed without saving.
        /// </summary>
        void NotSaveZalnovio();
    }
}
