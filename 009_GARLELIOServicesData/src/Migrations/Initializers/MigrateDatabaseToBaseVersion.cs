/*
 * Brings an existing database back to the base version: the hand-written schema steps of
 * DatabaseInitializerBase run over it again, and its migration history is reset to the baseline
 * migration, so MigrateDatabaseToLatestVersion applies every later migration.
 */
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Migrations;
using Core.Contract.Data;
using GARLELIO.Services.Data.ContextBase;

namespace GARLELIO.Services.Data.Migrations.Initializers
{
    internal class MigrateDatabaseToBaseVersion : DatabaseInitializerBase
    {
        /// <summary>
        /// The baseline migration; its Up and Down are empty.
        /// </summary>
        public const string BaseMigration = "InitialModel";

        public MigrateDatabaseToBaseVersion(IDbQueryExecutorService dbQueryExecutorService, IDatabaseService databaseService,
            ITRACCDbContextFactory dbContextFactory) : base(dbQueryExecutorService, databaseService, dbContextFactory)
        {
            DbQueryExecutorService = dbQueryExecutorService;
        }

        protected IDbQueryExecutorService DbQueryExecutorService { get; }

        public override void InitializeDatabase(TRACCDbContext context)
        {
            base.InitializeDatabase(context);
            MigrateToBaseVersion();
        }

        /// <summary>
        /// Keys, indexes and views are dropped first, because the table steps create their
        /// indexes unconditionally. Functions come before the tables, as RoadNetworkFeature
        /// computes a column through fnHasTurnRestrictions, and views come last, after their tables.
        /// </summary>
        protected void MigrateToBaseVersion()
        {
            RemoveAllFKs();
            RemoveAllIndexes();
            RemoveAllViews();
            MigrateFunctions();
            MigrateTables();
            MigrateTablesFKs();
            MigrateStoredProcedures();
            MigrateViews();

            // History rows of automatic migrations go, and the baseline is written in their place.
            if (DatabaseService.TableExists(ConnectionString, "dbo.__MigrationHistory"))
                DbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, "DELETE FROM [dbo].[__MigrationHistory]");
            new DbMigrator(new Configuration { TargetDatabase = new DbConnectionInfo(ConnectionString, "System.Data.SqlClient") }).Update(BaseMigration);
        }
    }
}
