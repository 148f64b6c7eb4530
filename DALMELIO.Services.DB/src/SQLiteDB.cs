/*
 * Runs SQLite statements against database files by file name, through a static registry that maps
 * each file name to one open helper. OpenConnection must come first, because every other service
 * method looks the name up and returns false, 0, null or an empty list when no helper is
 * registered. Each service method hands its work to SQLiteHelper, which logs most errors and
 * signals them with -1 or null instead of throwing. Callers bind values with
 * SQLiteParameterWrapper objects, and the service methods unwrap these to the underlying
 * SQLiteParameter before running the statement. CloseConnection disposes the helper and removes
 * its name, so a later OpenConnection builds a new one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Services.DB
{

    /// <summary>
    /// 数据库操作服务
    /// </summary>
    public static class SQLiteDBService
    {
        /// <summary>
        /// 存储在字典中代表数据库连接的对象
        /// </summary>
        internal static Dictionary<string, SQLiteHelper> SqlLiteHelpers = new Dictionary<string, SQLiteHelper>();

        /// <summary>
        /// 需要打开数据库连接的方法
        /// </summary>
        public static bool OpenConnection(string dbFileName)
        {
            // 如果连接存在则直接返回
            if (SqlLiteHelpers.TryGetValue(dbFileName, out SQLiteHelper helper))
            {
                // Only helpers whose connection opened are cached, so a cached helper is returned
                // as is.
                return true;
            }
            // 创建连接字符串
            string connectionString = $"Data Source={dbFileName};Version=3;Pooling=False;";
            // 连接SQLite数据库
            SQLiteHelper sqllite = new SQLiteHelper(dbFileName, connectionString);
            // The helper constructor only logs open errors, so probe the connection before caching it
            if (sqllite.ExecuteScalar("SELECT 1") == null)
            {
                // ExecuteScalar returns null only when it catches an exception, because "SELECT 1"
                // always yields 1 on a working connection; the helper is closed here and never
                // stored, so a later call tries the open again.
                sqllite.Dispose();
                return false;
            }
            // 将对象存储在字典中
            SqlLiteHelpers.Add(dbFileName, sqllite);
            // From here on every service call with this exact dbFileName string reuses this
            // helper; a different spelling of the same path gets its own entry and connection.
            return true;
        }

        /// <summary>
        /// 检查表是否存在
        /// </summary>
        public static bool CheckTableExists(string dbFileName, string tableName)
        {
            // 如果连接不存在则直接返回
            if (SqlLiteHelpers.TryGetValue(dbFileName, out SQLiteHelper helper))
            {
                // IsTableExists turns a failed lookup into false, so this cannot tell a missing
                // table from a query error.
                if (helper.IsTableExists(tableName))
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// 创建表如果存在则不创建
        /// </summary>
        public static bool CreateTable(string dbFileName, string createTableQuery)
        {
            // 如果连接不存在则直接返回
            if (SqlLiteHelpers.TryGetValue(dbFileName, out SQLiteHelper helper))
            {
                // 执行创建表的语法
                if (helper.CreateTable(createTableQuery) == -1)
                {
                    // -1 is the helper's value for a caught exception; the error has already been
                    // logged there.
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 创建表索引如果存在则不创建
        /// </summary>
        public static bool CreateTableIndex(string dbFileName, string indexSql)
        {
            // 如果连接不存在则直接返回
            if (SqlLiteHelpers.TryGetValue(dbFileName, out SQLiteHelper helper))
            {
                // 执行创建索引的语法
                if (helper.CreateTableIndex(indexSql) == -1)
                {
                    // As with CreateTable, -1 means the statement threw and was logged by the
                    // helper.
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 创建一个结构完全相同，但是内容为空的表
        /// </summary>
        public static bool CopyTableWithoutDatas(string dbFileName, string newTableName, string oldTableName)
        {
            // 如果连接不存在则直接返回
            if (SqlLiteHelpers.TryGetValue(dbFileName, out SQLiteHelper helper))
            {
                // The helper returns -1 both when the source table is missing and when the CREATE
                // statement fails, so false covers either case.
                if (helper.CopyTableWithoutDatas(newTableName, oldTableName) == -1)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns 0 when no connection is registered; a query error from the helper (for example a
        /// missing table) is not caught and reaches the caller as an exception.
        /// </summary>
        public static int GetRowCount(string dbFileName, string tableName)
        {
            // 如果连接不存在则直接返回
            if (SqlLiteHelpers.TryGetValue(dbFileName, out SQLiteHelper helper))
            {
                return helper.GetRowCount(tableName);
            }
            return 0;
        }

        /// <summary>
        /// 删除表
        /// </summary>
        public static bool DropTable(string dbFileName, string tableName)
        {
            // 如果连接不存在则直接返回
            if (SqlLiteHelpers.TryGetValue(dbFileName, out SQLiteHelper helper) && CheckTableExists(dbFileName, tableName))
            {
                // 执行删除表的语法
                if (helper.DropTable(tableName) == -1)
                {
                    // This is reached only when the table was found first; for a missing table the
                    // method returns false below, even though the DROP IF EXISTS statement would
                    // have succeeded.
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取数据库中所有表名
        /// </summary>
        public static List<string> GetDatabaseTableNames(string dbFileName)
        {
            // 如果连接不存在则直接返回
            if (SqlLiteHelpers.TryGetValue(dbFileName, out SQLiteHelper helper))
            {
                // Table names come back sorted by name and include SQLite's own tables such as
                // sqlite_sequence when they exist.
                return helper.GetAllTableNames();
            }
            return new List<string>();
        }

        /// <summary>
        /// 插入
        /// </summary>
        public static bool Insert(string dbFileName, string insertQuery, params SQLiteParameterWrapper[] parameters)
        {
            // 转为SQLiteHelper工具类能够使用的格式
            SQLiteParameter[] sqliteParams = parameters.Select(x => x._sqliteParameter).ToArray();
            // 如果连接不存在则直接返回
            if (SqlLiteHelpers.TryGetValue(dbFileName, out SQLiteHelper helper))
            {
                // 执行插入的语法
                if (helper.ExecuteNonQuery(insertQuery, sqliteParams) == -1)
                {
                    // The caller gets no row count; any non-negative result, including 0 rows
                    // affected, counts as success.
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 删除
        /// </summary>
        public static bool Delete(string dbFileName, string deleteQuery, params SQLiteParameterWrapper[] parameters)
        {
            // 转为SQLiteHelper工具类能够使用的格式
            SQLiteParameter[] sqliteParams = parameters.Select(x => x._sqliteParameter).ToArray();
            // 如果连接不存在则直接返回
            if (SqlLiteHelpers.TryGetValue(dbFileName, out SQLiteHelper helper))
            {
                // 执行删除的语法
                if (helper.ExecuteNonQuery(deleteQuery, sqliteParams) == -1)
                {
                    // A DELETE that matches no rows returns 0 and is still reported as true.
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 更新
        /// </summary>
        public static bool Update(string dbFileName, string updateQuery, params SQLiteParameterWrapper[] parameters)
        {
            // 转为SQLiteHelper工具类能够使用的格式
            SQLiteParameter[] sqliteParams = parameters.Select(x => x._sqliteParameter).ToArray();
            // 如果连接不存在则直接返回
            if (SqlLiteHelpers.TryGetValue(dbFileName, out SQLiteHelper helper))
            {
                // 执行更新的语法
                if (helper.ExecuteNonQuery(updateQuery, sqliteParams) == -1)
                {
                    // As with Delete, an UPDATE that changes nothing is still true.
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 查询
        /// </summary>
        public static DataSet Select(string dbFileName, string selectQuery, params SQLiteParameterWrapper[] parameters)
        {
            // 转为SQLiteHelper工具类能够使用的格式
            SQLiteParameter[] sqliteParams = parameters.Select(x => x._sqliteParameter).ToArray();
            // 如果连接不存在则直接返回
            if (SqlLiteHelpers.TryGetValue(dbFileName, out SQLiteHelper helper))
            {
                // 执行查询的语法
                return helper.ExecuteQuery(selectQuery, sqliteParams);
            }
            // null here means no registered connection, but the helper also returns null when the
            // query throws, so callers cannot tell the two apart.
            return null;
        }

        /// <summary>
        /// 查询单条结果，如count(*)
        /// </summary>
        public static object SelectScalar(string dbFileName, string selectScalarQuery, params SQLiteParameterWrapper[] parameters)
        {
            // 转为SQLiteHelper工具类能够使用的格式
            SQLiteParameter[] sqliteParams = parameters.Select(x => x._sqliteParameter).ToArray();
            // 如果连接不存在则直接返回
            if (SqlLiteHelpers.TryGetValue(dbFileName, out SQLiteHelper helper))
            {
                // 执行查询的语法
                return helper.ExecuteScalar(selectScalarQuery, sqliteParams);
            }
            // null is returned for no connection, for a failed query, and by the provider when the
            // query yields no rows.
            return null;
        }

        /// <summary>
        /// 查询分页统一方法
        /// </summary>
        public static DataSet SelectPaged(string dbFileName, int pageSize, int currentPage, string selectPagedSql, params SQLiteParameterWrapper[] parameters)
        {
            // 转为SQLiteHelper工具类能够使用的格式
            SQLiteParameter[] sqliteParams = parameters.Select(x => x._sqliteParameter).ToArray();
            // 如果连接不存在则直接返回
            if (SqlLiteHelpers.TryGetValue(dbFileName, out SQLiteHelper helper))
            {
                // 执行分页查询的语法
                return helper.ExecutePagedQuery(selectPagedSql, pageSize, currentPage, sqliteParams);
            }
            // With pageSize 20 and currentPage 3 the helper appends "LIMIT 20 OFFSET 40", so pages
            // are counted from 1.
            return null;
        }

        /// <summary>
        /// 裁切表
        /// </summary>
        public static bool TrimTableIfOverLimit(string dbFileName, string tableName, int limit, int deleteRows)
        {
            // 如果连接不存在则直接返回
            if (SqlLiteHelpers.TryGetValue(dbFileName, out SQLiteHelper helper))
            {
                // Row counting is not wrapped in a try block, so a missing table throws here
                // instead of returning false.
                int rows = helper.GetRowCount(tableName);
                // Trimming happens only above the limit: with limit 1000 and deleteRows 200, a
                // table of 1050 rows loses its 200 lowest-ROWID rows and keeps 850, while a table
                // of 1000 rows is left alone.
                if (rows > limit)
                {
                    // When the table holds no more rows than deleteRows, nothing is deleted, so
                    // the method never empties the table through this path.
                    if (rows > deleteRows)
                    {
                        if (helper.DeleteFirstNRows(tableName, deleteRows) < 0)
                        {
                            return false;
                        }
                        return true;
                    }
                    // false here and below means no trim was done, which the caller sees the same
                    // way as a failed delete.
                    return false;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// 需要关闭数据库连接的方法
        /// </summary>
        public static bool CloseConnection(string dbFileName)
        {
            // 如果字典中存在连接则将其销毁
            if (!string.IsNullOrEmpty(dbFileName) &&
                SqlLiteHelpers.TryGetValue(dbFileName, out SQLiteHelper helper))
            {
                // The helper is disposed before its entry is removed, so no closed helper stays
                // reachable through the dictionary.
                helper.Dispose();
                SqlLiteHelpers.Remove(dbFileName);
                return true;
            }
            // A null or empty name is rejected by the first test, because Dictionary.TryGetValue
            // would throw on a null key.
            return false;
        }

    }

    /// <summary>
    /// 数据库助手
    /// </summary>
    public class SQLiteHelper : IDisposable
    {

        /// <summary>
        /// This field stays non-null but unopened when Open threw, and every later command on it
        /// then fails inside the helpers' own try blocks.
        /// </summary>
        private SQLiteConnection _connection;
        private string _databasePath;

        /// <summary>
        /// The connection string is used as given; databasePath is used only to create a missing
        /// file and for log messages.
        /// </summary>
        public SQLiteHelper(string databasePath, string connectionString)
        {
            _databasePath = databasePath;
            if (!File.Exists(_databasePath))
            {
                // CreateFile writes an empty database file, so opening a name that does not exist
                // yet creates the database instead of failing.
                SQLiteConnection.CreateFile(_databasePath);
            }
            OpenConnection(connectionString);
        }

        /// <summary>
        /// Errors are only logged: the constructor completes either way, which is why the service
        /// checks the connection with a query afterwards.
        /// </summary>
        public void OpenConnection(string connectionString)
        {
            try
            {
                _connection = new SQLiteConnection(connectionString);
                _connection.Open();
            }
            catch (Exception e)
            {
                // 记录日志
                Logger.WriteLineError(string.Format(TranslateHelper.Translate("SQLiteHelper.Errors.OpenConnection", true, false), _databasePath,
                connectionString, e.ToString()));
            }
        }

        /// <summary>
        /// The whole statement text is run as given, so "IF NOT EXISTS" must be part of
        /// createTableSql if an existing table should not cause -1.
        /// </summary>
        public int CreateTable(string createTableSql)
        {
            return ExecuteNonQuery(createTableSql);
        }

        public int CreateTableIndex(string indexSql)
        {
            return ExecuteNonQuery(indexSql);
        }

        /// <summary>
        /// Both names are placed into the SQL text as they are, so they must be plain identifiers
        /// that SQLite can read without quoting.
        /// </summary>
        public int CopyTableWithoutDatas(string newTableName, string oldTableName)
        {
            if (IsTableExists(oldTableName))
            {
                // WHERE 1=0 matches no rows, so only the columns are copied; SQLite's CREATE TABLE
                // AS does not carry over primary keys, constraints or indexes.
                return ExecuteNonQuery($"CREATE TABLE {newTableName} AS SELECT * FROM {oldTableName} WHERE 1=0;");
            }
            return -1;
        }

        public int DropTable(string tableName)
        {
            var dropTableSql = $"DROP TABLE IF EXISTS {tableName}";
            return ExecuteNonQuery(dropTableSql);
        }

        /// <summary>
        /// Unlike most members here this method has no try block, so a failed query throws to the
        /// caller.
        /// </summary>
        public List<string> GetAllTableNames()
        {
            var tableNames = new List<string>();
            using (var command = new SQLiteCommand("SELECT name FROM sqlite_master WHERE type='table' ORDER BY name;", _connection))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    tableNames.Add(reader.GetString(0));
                }
            }
            return tableNames;
        }

        public bool IsTableExists(string tableName)
        {
            // The name is bound as a parameter here, unlike the other methods that put table names
            // into the SQL text.
            var sql = "SELECT COUNT(*) FROM sqlite_master WHERE type='table' AND name=@tableName";
            try
            {
                // ExecuteScalar returns null on failure and Convert.ToInt32(null) is 0, so a
                // failed lookup yields false rather than throwing.
                return Convert.ToInt32(ExecuteScalar(sql, new SQLiteParameter("@tableName", tableName))) > 0;
            }
            catch (Exception e)
            {
                //记录日志
                Logger.WriteLineError(string.Format(TranslateHelper.Translate("SQLiteHelper.Errors.ExecuteQuery", true, false), _databasePath,
                    sql, e.ToString()));
                return false;
            }
        }

        public DataSet ExecuteQuery(string sql, params SQLiteParameter[] parameters)
        {
            try
            {
                using (var command = new SQLiteCommand(sql, _connection))
                {
                    if (parameters != null && parameters.Length > 0)
                    {
                        command.Parameters.AddRange(parameters);
                    }
                    // Fill opens the connection itself only if it is closed; each result set of
                    // the statement becomes one DataTable in the DataSet.
                    var adapter = new SQLiteDataAdapter(command);
                    var dataSet = new DataSet();
                    adapter.Fill(dataSet);
                    return dataSet;
                }
            }
            catch (Exception e)
            {
                //记录日志
                Logger.WriteLineError(string.Format(TranslateHelper.Translate("SQLiteHelper.Errors.ExecuteQuery", true, false), _databasePath,
                    sql, e.ToString()));
                // Any exception from building or running the command gives null, after logging the
                // path, the SQL and the exception text.
                return null;
            }
        }

        public int ExecuteNonQuery(string sql, params SQLiteParameter[] parameters)
        {
            try
            {
                using (var command = new SQLiteCommand(sql, _connection))
                {
                    if (parameters != null && parameters.Length > 0)
                    {
                        command.Parameters.AddRange(parameters);
                    }
                    // The provider's affected-row count is returned, so 0 is a normal result and
                    // only the catch below yields -1.
                    return command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                //记录日志
                Logger.WriteLineError(string.Format(TranslateHelper.Translate("SQLiteHelper.Errors.ExecuteQuery", true, false), _databasePath,
                    sql, e.ToString()));
                return -1;
            }
        }

        public object ExecuteScalar(string sql, params SQLiteParameter[] parameters)
        {
            try
            {
                using (var command = new SQLiteCommand(sql, _connection))
                {
                    if (parameters != null && parameters.Length > 0)
                    {
                        command.Parameters.AddRange(parameters);
                    }
                    // The result is the first column of the first row, null when there are no
                    // rows, and DBNull.Value when that cell is NULL.
                    return command.ExecuteScalar();
                }
            }
            catch (Exception e)
            {
                //记录日志
                Logger.WriteLineError(string.Format(TranslateHelper.Translate("SQLiteHelper.Errors.ExecuteQuery", true, false), _databasePath,
                    sql, e.ToString()));
                return null;
            }
        }

        public DataSet ExecutePagedQuery(string sql, int pageSize, int page, params SQLiteParameter[] parameters)
        {
            try
            {
                // A page of 1 gives offset 0; for example pageSize 10 and page 4 gives offset 30,
                // the 31st row onward.
                int offset = (page - 1) * pageSize;
                // The clause is appended directly to sql, so sql must be a single SELECT with no
                // trailing semicolon and no LIMIT of its own.
                var pagedSql = $"{sql} LIMIT {pageSize} OFFSET {offset}";
                return ExecuteQuery(pagedSql, parameters);
            }
            catch (Exception e)
            {
                //记录日志
                Logger.WriteLineError(string.Format(TranslateHelper.Translate("SQLiteHelper.Errors.ExecuteQuery", true, false), _databasePath,
                    sql, e.ToString()));
                return null;
            }
        }

        public int GetRowCount(string tableName)
        {
            // COUNT(0) counts every row because the constant 0 is never NULL, giving the same
            // result as COUNT(*).
            var sql = "SELECT COUNT(0) FROM " + tableName;
            using (var cmd = new SQLiteCommand(sql, _connection))
            {
                return Convert.ToInt32(cmd.ExecuteScalar());
            }
        }

        public int GetLastRowId(string tableName)
        {
            // last_insert_rowid() is the newest rowid inserted on this connection into any table;
            // the FROM clause repeats that value once per row of tableName, so an empty table
            // gives no row and the result converts to 0.
            var sql = "SELECT last_insert_rowid() FROM " + tableName;
            using (var cmd = new SQLiteCommand(sql, _connection))
            {
                return Convert.ToInt32(cmd.ExecuteScalar());
            }
        }

        public int DeleteFirstNRows(string tableName, int n)
        {
            // Rows are removed in ascending ROWID order, so the smallest rowids go first; n of 0
            // deletes nothing, and a negative n makes SQLite apply no limit, which removes every
            // row.
            var sql = string.Format("DELETE FROM {0} WHERE ROWID IN (SELECT ROWID FROM {1} ORDER BY ROWID ASC LIMIT {2})", tableName, tableName, n);
            using (var cmd = new SQLiteCommand(sql, _connection))
            {
                return cmd.ExecuteNonQuery();
            }
        }

        public void Dispose()
        {
            // Only an open connection is closed; a connection that failed to open is left
            // untouched.
            if (_connection != null && _connection.State == ConnectionState.Open)
            {
                _connection.Close();
                // ClearAllPools is static and clears the pools of all SQLite connections in the
                // process, not just this one.
                SQLiteConnection.ClearAllPools();
            }
        }

    }

    /// <summary>
    /// SQLite变量封装器，简化SQL参数管理
    /// </summary>
    public class SQLiteParameterWrapper
    {

        /// <summary>
        /// The service methods read this field to unwrap each wrapper before handing the parameters
        /// to SQLiteHelper.
        /// </summary>
        public SQLiteParameter _sqliteParameter;

        #region 构造函数
        /// <summary>
        /// 创建参数化查询变量
        /// parameterName: SQL中的参数名称
        /// value: 变量值
        /// </summary>
        public SQLiteParameterWrapper(string parameterName, object value)
        {
            // A null value becomes DBNull.Value so that the statement binds SQL NULL.
            this._sqliteParameter = new SQLiteParameter(parameterName, ConvertParameterValue(value));
        }

        /// <summary>
        /// 创建参数化查询变量
        /// parameterName: SQL中的参数名称
        /// type: 数据类型
        /// </summary>
        public SQLiteParameterWrapper(string parameterName, DbType type)
        {
            // No value is set here; assign one through the Value property before the command runs.
            this._sqliteParameter = new SQLiteParameter(parameterName, type);
        }

        /// <summary>
        /// 创建参数化查询变量
        /// parameterName: SQL中的参数名称
        /// type: 数据类型
        /// sourceColumn: 源列
        /// </summary>
        public SQLiteParameterWrapper(string parameterName, DbType type, string sourceColumn)
        {
            // The source column names the DataTable column this parameter maps to when it is used
            // with a data adapter.
            this._sqliteParameter = new SQLiteParameter(parameterName, type, sourceColumn);
        }
        #endregion

        /// <summary> 
        /// 转换参数值
        /// 如果值为null，返回DBNull.Value
        /// 否则返回原值
        /// </summary>
        /// <param name="value">原始值</param>
        /// <returns>转换后的值</returns>
        private object ConvertParameterValue(object value)
        {
            if (value == null)
            {
                return DBNull.Value;
            }

            return value;
        }

        /// <summary>
        /// SQL参数名称（如"@id"、"@name"）
        /// 对应SQL语句中的占位符
        /// </summary>
        public string ParameterName
        {
            get { return _sqliteParameter.ParameterName; }
        }

        /// <summary>
        /// 参数的数据库类型
        /// 如：Int32、String、DateTime等
        /// </summary>
        public DbType DbType
        {
            get { return _sqliteParameter.DbType; }
        }

        /// <summary>
        /// 参数方向
        /// 如：Input（输入）、Output（输出）等
        /// </summary>
        public ParameterDirection Direction
        {
            get { return _sqliteParameter.Direction; }
        }

        /// <summary>
        /// 是否允许null值
        /// </summary>
        public bool IsNullable
        {
            get { return _sqliteParameter.IsNullable; }
        }

        /// <summary>
        /// 数值精度
        /// </summary>
        public byte Precision
        {
            get { return _sqliteParameter.Precision; }
        }

        /// <summary>
        /// 数值小数点后位数
        /// </summary>
        public byte Scale
        {
            get { return _sqliteParameter.Scale; }
        }

        /// <summary>
        /// 参数大小限制
        /// </summary>
        public int Size
        {
            get { return _sqliteParameter.Size; }
        }

        /// <summary>
        /// 参数实际值
        /// </summary>
        public object Value
        {
            get
            {
                return _sqliteParameter.Value;
            }
            set
            {
                // The same null-to-DBNull conversion as the constructor, so assigning null binds
                // SQL NULL.
                _sqliteParameter.Value = ConvertParameterValue(value);
            }
        }

        #region
        /// <summary>
        /// 将此参数添加到指定的SQLite命令中
        /// </summary>
        /// <param name="command">要添加参数的SQLite命令对象</param>
        /// <remarks>
        /// 使用示例：
        /// var param = new SQLiteParameterWrapper("@id", 123);
        /// param.AddToCommand(myCommand);
        /// </remarks>
        public void AddToCommand(SQLiteCommand command)
        {
            // The wrapped parameter object itself is added, so later changes through Value show up
            // in this command.
            command.Parameters.Add(_sqliteParameter);
        }
        #endregion

    }

}
