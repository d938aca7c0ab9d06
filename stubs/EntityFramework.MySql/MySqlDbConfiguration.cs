// 替代品：MySQL/MariaDB 的 EF6 提供程序配置（代替 MySql.Data.EntityFramework 的 DbConfiguration）。
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Infrastructure;
using MySqlConnector;

namespace EntityFramework.MySql
{
    /// <summary>
    /// 以 MySqlConnector 为连接、MySqlProviderServices 为服务的 EF 配置
    /// </summary>
    public class MySqlDbConfiguration : DbConfiguration
    {
        /// <summary>
        /// 提供程序名称
        /// </summary>
        public const string ProviderName = "MySqlConnector";

        public MySqlDbConfiguration()
        {
            SetProviderFactory(ProviderName, MySqlConnectorFactory.Instance);
            SetProviderServices(ProviderName, MySqlProviderServices.Instance);
            SetProviderFactoryResolver(new MySqlProviderFactoryResolver());
        }
    }

    /// <summary>
    /// 由连接找提供程序工厂：MySqlConnection 用 MySqlConnectorFactory，其余（EntityConnection）用 EntityProviderFactory
    /// </summary>
    public class MySqlProviderFactoryResolver : IDbProviderFactoryResolver
    {
        public DbProviderFactory ResolveProviderFactory(DbConnection connection)
        {
            return connection is MySqlConnection ? (DbProviderFactory)MySqlConnectorFactory.Instance : EntityProviderFactory.Instance;
        }
    }
}
