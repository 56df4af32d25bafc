/*
 * Applies every pending code migration to the database and then runs Configuration.Seed.
 */
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Migrations;
using Core.Contract.Data;
using GARLELIO.Services.Data.ContextBase;

namespace GARLELIO.Services.Data.Migrations.Initializers
{
    /// <summary>
    /// Initializer whose only addition to the base steps is the migration run below.
    /// </summary>
    internal class MigrateDatabaseToLatestVersion : DatabaseInitializerBase
    {
        public MigrateDatabaseToLatestVersion(IDbQueryExecutorService dbQueryExecutorService, IDatabaseService databaseService,
            ITRACCDbContextFactory dbContextFactory) : base(dbQueryExecutorService, databaseService, dbContextFactory)
        {
        }

        public override void InitializeDatabase(TRACCDbContext context)
        {
            // Runs the base initializer's steps first, so the migrator starts from the state they
            // leave.
            base.InitializeDatabase(context);
            // Update with no target applies every pending migration up to the latest, against the
            // database named by ConnectionString with the SqlClient provider.
            new DbMigrator(new Configuration { TargetDatabase = new DbConnectionInfo(ConnectionString, "System.Data.SqlClient") }).Update();
        }
    }
}
