/*
 * Builds a SQLite connection string that points at a database file in the application's base
 * directory. It also exposes one static SqlSugarScope that uses that string and closes its
 * connection after each operation.
 */
using SqlSugar;
using System;

namespace QualeTo.Db
{
    public class Config
    {
        /// <summary>
        /// 程序运行目录，数据库文件位于此目录下
        /// </summary>
        public static string CurrentProjectPath
        {
            get
            {
                return AppDomain.CurrentDomain.BaseDirectory;
            }
        }

        /// <summary>
        /// The static field is computed once, when Config is first used.
        /// </summary>
        public static string ConnectionString = "DataSource=" + CurrentProjectPath + "\\jalrinia.db";
    }

    /// <summary>
    /// SqlSugar数据库连接对象
    /// </summary>
    public class DatabaseHelper
    {
        public static SqlSugarScope Db = new SqlSugarScope(new ConnectionConfig()
        {
            ConnectionString = Config.ConnectionString,
            DbType = DbType.Sqlite,
            IsAutoCloseConnection = true,
        },
             db =>
             {
                 // The SQL logging hook is given an empty handler, so executed statements are not
                 // logged.
                 db.Aop.OnLogExecuting = (sql, pars) =>
                 {
                 };
             });
    }
}
