/*
 * Builds a new database at the base version: the empty database is created on the engine (in the
 * file named by AttachDBFilename when the connection string has one), and then the base version
 * steps of MigrateDatabaseToBaseVersion run over it.
 */
using System.Data.Entity.Infrastructure;
using System.Data.SqlClient;
using Core.Contract.Data;
using Core.Contract.Data.Engines;
using Dapper;
using GARLELIO.Services.Data.ContextBase;

namespace GARLELIO.Services.Data.Migrations.Initializers
{
    internal class InitDatabaseToBaseVersion : MigrateDatabaseToBaseVersion
    {
        public InitDatabaseToBaseVersion(IDbQueryExecutorService dbQueryExecutorService, IDatabaseService databaseService,
            ITRACCDbContextFactory dbContextFactory, ISqlServerService sqlServerService, ISqlServerLocalDbService sqlServerLocalDbService,
            IDbConnectionService dbConnectionService, IDbEngineConnectivityService dbEngineConnectivityService,
            ITRACCDbConnectionFactory dbConnectionFactory) : base(dbQueryExecutorService, databaseService, dbContextFactory)
        {
            SqlServerService = sqlServerService;
            SqlServerLocalDbService = sqlServerLocalDbService;
            DbConnectionService = dbConnectionService;
            DbEngineConnectivityService = dbEngineConnectivityService;
            DbConnectionFactory = dbConnectionFactory;
        }

        protected ISqlServerService SqlServerService { get; }
        protected ISqlServerLocalDbService SqlServerLocalDbService { get; }
        protected IDbConnectionService DbConnectionService { get; }
        protected IDbEngineConnectivityService DbEngineConnectivityService { get; }
        protected IDbConnectionFactory DbConnectionFactory { get; }

        public override void InitializeDatabase(TRACCDbContext context)
        {
            // The context's own string still holds AttachDBFilename, which names the new file.
            var builder = new SqlConnectionStringBuilder(context.Database.Connection.ConnectionString);
            if (!DatabaseService.DatabaseExists(builder.ConnectionString))
                CreateDatabase(builder);
            base.InitializeDatabase(context);
        }

        /// <summary>
        /// Creates the empty database through master; names travel as parameters and are quoted
        /// on the server.
        /// </summary>
        protected void CreateDatabase(SqlConnectionStringBuilder builder)
        {
            DbEngineConnectivityService.EnsureInstanceConnectivity(builder.ConnectionString);
            var master = DbConnectionService.GetConnectionStringBuilderOnMaster(builder.ConnectionString, builder.ConnectTimeout);
            using (var connection = DbConnectionFactory.CreateConnection(master.ConnectionString))
            {
                connection.Open();
                connection.Execute(@"DECLARE @sql nvarchar(max) = N'CREATE DATABASE ' + QUOTENAME(@name)
                        + CASE WHEN @file IS NULL OR @file = N'' THEN N''
                          ELSE N' ON (NAME = ' + QUOTENAME(@name) + N', FILENAME = N''' + REPLACE(@file, N'''', N'''''') + N''')' END;
                    EXEC (@sql)", new { name = builder.InitialCatalog, file = builder.AttachDBFilename });
            }
        }
    }
}
