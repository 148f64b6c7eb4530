namespace DALMELIO.Models.Base.Specific.DBManager
{
    /// <summary>
    /// 数据库操作的命令类
    /// </summary>
    public class DBSql
    {
        #region Public Property
        /// <summary>
        /// 表名称,不带表前缀
        /// </summary>
        public string TableName { get; set; }
        /// <summary>
        /// 执行的Sql语句
        /// </summary>
        public string Sql { get; set; }
        /// <summary>
        /// 产品机种数据库表id.
        /// </summary>
        public string TableId { get; set; }
        /// <summary>
        /// Sql语句的类型
        /// </summary>
        public SqlType SqlType { get; set; }
        #endregion
    }
}
