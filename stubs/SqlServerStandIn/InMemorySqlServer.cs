// Stand-in for the SQL Server host, written for this project: EF6 contexts created from a connection
// string open a persistent in-memory Effort database, one per connection string. Raw T-SQL, stored
// procedures, bulk copy and spatial types are not served by it.
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using Effort.Provider;

namespace SqlServerStandIn
{
    public static class InMemorySqlServer
    {
        private static bool _registered;

        /// <summary>
        /// Registers the Effort provider and replaces EF's connection factory. Call once at start,
        /// before Entity Framework is first used; later calls do nothing.
        /// </summary>
        public static void Register()
        {
            if (_registered)
                return;

            _registered = true;
            EffortProviderConfiguration.RegisterProvider();
            DbConfiguration.Loaded += (_, e) =>
                e.ReplaceService<IDbConnectionFactory>((inner, key) => new EffortConnectionFactory());
        }

        private sealed class EffortConnectionFactory : IDbConnectionFactory
        {
            public DbConnection CreateConnection(string nameOrConnectionString)
            {
                return Effort.DbConnectionFactory.CreatePersistent(nameOrConnectionString);
            }
        }
    }
}
