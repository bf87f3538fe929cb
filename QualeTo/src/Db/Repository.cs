/*
 * Generic SqlSugar repository for entity type T. When no client is passed in, it builds its own
 * SqlSugarClient on the shared SQLite connection string. That client reads keys from entity
 * attributes and closes its connection after each operation.
 */
using SqlSugar;
using System;
using System.Linq.Expressions;

namespace QualeTo.Db
{
    /// <summary>
    /// 持久层泛型仓储
    /// </summary>
    /// <typeparam name="T">对应实体类</typeparam>
    public class Repository<T> : SimpleClient<T> where T : class, new()
    {
        public Repository(ISqlSugarClient context = null) : base(context)
        {
            if (context == null)
            {
                Context = new SqlSugarClient(new ConnectionConfig()
                {
                    DbType = DbType.Sqlite,
                    InitKeyType = InitKeyType.Attribute,
                    IsAutoCloseConnection = true,
                    ConnectionString = Config.ConnectionString
                });
            }
        }
    }
}
