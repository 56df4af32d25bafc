/*
 * Registers Entity Framework's SQL Azure execution strategy for the SqlClient provider, so
 * transient database failures are retried.
 */
using System.Data.Entity;
using System.Data.Entity.SqlServer;

namespace GARLELIO.Services.Data.ContextBase
{
    public class TRACCDbConfiguration : DbConfiguration
    {
        public TRACCDbConfiguration()
        {
            SetExecutionStrategy("System.Data.SqlClient", () => new SqlAzureExecutionStrategy());
        }
    }
}
