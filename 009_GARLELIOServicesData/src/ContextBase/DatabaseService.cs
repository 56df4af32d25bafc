/*
 * Schema checks and maintenance on a project database. Catalog lookups and DDL go to SQL Server as
 * T-SQL with every value sent as a parameter (object names are resolved with OBJECT_ID and quoted
 * with QUOTENAME on the server); existence and deletion of the database itself go through the
 * Entity Framework context, and the maintenance steps run the project's stored procedures
 * (usp_DeletePTNetwork, usp_RebuildSpatialIndex, usp_ShrinkDB, usp_ValidateFeatures).
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Core.Contract.Controls.Notification;
using Core.Contract.Data;
using Core.Contract.Interfaces.Mvvm;
using Dapper;
using GARLELIO.Services.Data.Contract;
using GARLELIO.Services.Data.Contract.Metadata;

namespace GARLELIO.Services.Data.ContextBase
{
    /// <summary>
    /// Each helper below opens its own connection and disposes it when done, so no connection or
    /// transaction is shared between calls. Most methods take the connection string they should act
    /// on; a few use DbConnectionService to read the active project's connection string instead.
    /// </summary>
    public class DatabaseService : IDatabaseService
    {
        /// <summary>
        /// All four dependencies come in through the constructor. DbContextFactory does not, so the
        /// context-based methods fail until it has been set.
        /// </summary>
        public DatabaseService(ITRACCDbConnectionFactory dbConnectionFactory, IDbConnectionService dbConnectionService,
            IDbEngineConnectivityService dbEngineConnectivityService, IDisplayMessageService displayMessageService)
        {
            DbConnectionFactory = dbConnectionFactory;
            DbConnectionService = dbConnectionService;
            DbEngineConnectivityService = dbEngineConnectivityService;
            DisplayMessageService = displayMessageService;
        }

        /// <summary>
        /// Set by property injection; IsDbContextFactoryInitialized tells whether it is there yet.
        /// </summary>
        public ITRACCDbContextFactory DbContextFactory { get; set; }

        /// <summary>
        /// Creates the short-lived connections that Query, Execute and CheckDefaultLocation open.
        /// </summary>
        protected ITRACCDbConnectionFactory DbConnectionFactory { get; }
        protected IDbConnectionService DbConnectionService { get; }
        protected IDbEngineConnectivityService DbEngineConnectivityService { get; }
        protected IDisplayMessageService DisplayMessageService { get; }

        /// <summary>
        /// Dapper maps each result column to a property of T with the same name, which is why the
        /// SQL strings below alias their columns, e.g. "name AS Name".
        /// </summary>
        private IList<T> Query<T>(string connectionString, string sql, object param = null)
        {
            using (var connection = DbConnectionFactory.CreateConnection(connectionString))
            {
                connection.Open();
                // The command timeout is set to the connection's ConnectTimeout in seconds, so a
                // catalog read gets the same time limit as the connection attempt. ToList returns
                // the rows as the IList that the public methods expose.
                return connection.Query<T>(sql, param, commandTimeout: connection.ConnectionTimeout).ToList();
            }
        }

        /// <summary>
        /// Returns Dapper's affected-row count.
        /// </summary>
        private int Execute(string connectionString, string sql, object param = null)
        {
            using (var connection = DbConnectionFactory.CreateConnection(connectionString))
            {
                connection.Open();
                // A command timeout of 0 means no time limit in ADO.NET, so long DDL statements
                // and maintenance procedures are never cut off.
                return connection.Execute(sql, param, commandTimeout: 0);
            }
        }

        /// <summary>
        /// Every existence query returns a single COUNT(1). FirstOrDefault turns an empty result
        /// into 0, so any count of 1 or more means the object is there.
        /// </summary>
        private bool Exists(string connectionString, string sql, object param) => Query<int>(connectionString, sql, param).FirstOrDefault() > 0;

        /// <summary>
        /// Server-level catalogs such as sys.databases, sys.syslogins and xp_fileexist are queried
        /// through this master-database connection string. It keeps the Connect Timeout of the
        /// given connection string.
        /// </summary>
        private string OnMaster(string connectionString) =>
            DbConnectionService.GetConnectionStringBuilderOnMaster(connectionString, new SqlConnectionStringBuilder(connectionString).ConnectTimeout).ConnectionString;

        // Quoted schema-qualified name of an existing object, built on the server from @name.
        private const string QuotedObject = "QUOTENAME(OBJECT_SCHEMA_NAME(OBJECT_ID(@name))) + N'.' + QUOTENAME(OBJECT_NAME(OBJECT_ID(@name)))";

        /// <summary>
        /// When the table is unknown, OBJECT_ID returns NULL and no row matches, so the result is
        /// false rather than an error. The table name can be schema-qualified, e.g. "dbo.Stop".
        /// </summary>
        public bool ColumnExists(string connectionString, string columnName, string tableName) =>
            Exists(connectionString, "SELECT COUNT(1) FROM sys.columns WHERE name = @columnName AND object_id = OBJECT_ID(@tableName)", new { columnName, tableName });

        /// <summary>
        /// Type 'U' restricts the match to user tables, so a view with the same name gives false
        /// here. ViewExists checks type 'V', FunctionExists checks the scalar, inline and
        /// table-valued function types, and StoredProcedureExists checks 'P'.
        /// </summary>
        public bool TableExists(string connectionString, string tableName) =>
            Exists(connectionString, "SELECT COUNT(1) FROM sys.objects WHERE object_id = OBJECT_ID(@tableName) AND type = 'U'", new { tableName });

        public bool ViewExists(string connectionString, string viewName) =>
            Exists(connectionString, "SELECT COUNT(1) FROM sys.objects WHERE object_id = OBJECT_ID(@viewName) AND type = 'V'", new { viewName });

        public bool FunctionExists(string connectionString, string functionName) =>
            Exists(connectionString, "SELECT COUNT(1) FROM sys.objects WHERE object_id = OBJECT_ID(@functionName) AND type IN ('FN', 'IF', 'TF')", new { functionName });

        public bool StoredProcedureExists(string connectionString, string spName) =>
            Exists(connectionString, "SELECT COUNT(1) FROM sys.objects WHERE object_id = OBJECT_ID(@spName) AND type = 'P'", new { spName });

        /// <summary>
        /// Matches on the index name only, across every table in the database. An index of that
        /// name on any table gives true.
        /// </summary>
        public bool IndexExists(string connectionString, string indexName) =>
            Exists(connectionString, "SELECT COUNT(1) FROM sys.indexes WHERE name = @indexName", new { indexName });

        /// <summary>
        /// Asks an Entity Framework context for the database named in the connection string.
        /// DbContextFactory must already be injected.
        /// </summary>
        public bool DatabaseExists(string connectionString)
        {
            using (var context = DbContextFactory.CreateContext(connectionString))
            {
                return context.DatabaseExists();
            }
        }

        /// <summary>
        /// Deletion goes through a context in the same way; the returned bool is the context's
        /// result.
        /// </summary>
        public bool DeleteDatabase(string connectionString)
        {
            using (var context = DbContextFactory.CreateContext(connectionString))
            {
                return context.DeleteDatabase();
            }
        }

        /// <summary>
        /// Runs against the active project's database rather than a given connection string.
        /// </summary>
        public void DeletePTNetwork(int? pTNetworkId)
        {
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // A null id is sent as DBNull, so the procedure receives SQL NULL instead of the
                // parameter being left out.
                context.PerformExecuteSqlCommand(TransactionalBehavior.DoNotEnsureTransaction, "EXEC [dbo].[usp_DeletePTNetwork] @PTNetworkId",
                    new SqlParameter("@PTNetworkId", (object)pTNetworkId ?? DBNull.Value));
            }
        }

        /// <summary>
        /// The ALTER statement is assembled on the server from QuotedObject and QUOTENAME, so
        /// neither name is pasted into the SQL text here. If the table does not exist, OBJECT_ID
        /// returns NULL, the whole concatenation becomes NULL and EXEC runs nothing.
        /// </summary>
        public int DropForeignKey(string connectionString, string tableName, string fkName) =>
            Execute(connectionString, $"DECLARE @sql nvarchar(max) = N'ALTER TABLE ' + {QuotedObject} + N' DROP CONSTRAINT ' + QUOTENAME(@fkName); EXEC (@sql)", new { name = tableName, fkName });

        public int DropIndex(string connectionString, string indexName, string tableName) =>
            Execute(connectionString, $"DECLARE @sql nvarchar(max) = N'DROP INDEX ' + QUOTENAME(@indexName) + N' ON ' + {QuotedObject}; EXEC (@sql)", new { name = tableName, indexName });

        public int DropView(string connectionString, string viewName) =>
            Execute(connectionString, $"DECLARE @sql nvarchar(max) = N'DROP VIEW ' + {QuotedObject}; EXEC (@sql)", new { name = viewName });

        public int RenameColumn(string connectionString, string tableName, string previousColumnName, string newColumnName) =>
            Execute(connectionString, "DECLARE @objname nvarchar(1035) = @tableName + N'.' + @previousColumnName; EXEC sp_rename @objname, @newColumnName, N'COLUMN'",
                new { tableName, previousColumnName, newColumnName });

        /// <summary>
        /// Null when the database has no migration history table.
        /// </summary>
        public IList<string> GetAllDatabaseMigrations(string connectionString) =>
            TableExists(connectionString, "dbo.__MigrationHistory")
                ? Query<string>(connectionString, "SELECT MigrationId FROM [dbo].[__MigrationHistory] ORDER BY MigrationId")
                : null;

        /// <summary>
        /// Table is returned schema-qualified, e.g. "dbo.Stop", from the key's parent table.
        /// </summary>
        public IList<ForeignKeyInfo> GetAllForeignKeys(string connectionString) =>
            Query<ForeignKeyInfo>(connectionString, "SELECT name AS Name, OBJECT_SCHEMA_NAME(parent_object_id) + '.' + OBJECT_NAME(parent_object_id) AS [Table] FROM sys.foreign_keys");

        /// <summary>
        /// Covers scalar, inline and multi-statement table-valued functions. is_ms_shipped = 0
        /// leaves out objects that ship with SQL Server.
        /// </summary>
        public IList<string> GetAllFunctions(string connectionString) =>
            Query<string>(connectionString, "SELECT name FROM sys.objects WHERE type IN ('FN', 'IF', 'TF') AND is_ms_shipped = 0");

        /// <summary>
        /// The FOR XML PATH subquery joins the index's column names in key order, each prefixed
        /// with ", ", and STUFF removes the first two characters. For example ", StopId, RouteId"
        /// becomes "StopId, RouteId". i.name IS NOT NULL skips heaps, which have no index name.
        /// </summary>
        public IList<IndexInfo> GetAllIndexes(string connectionString) =>
            Query<IndexInfo>(connectionString, @"SELECT i.name AS Name,
                    STUFF((SELECT ', ' + c.name FROM sys.index_columns ic JOIN sys.columns c ON c.object_id = ic.object_id AND c.column_id = ic.column_id
                           WHERE ic.object_id = i.object_id AND ic.index_id = i.index_id ORDER BY ic.key_ordinal FOR XML PATH('')), 1, 2, '') AS Columns,
                    CASE i.type WHEN 1 THEN 'Clustered index' WHEN 2 THEN 'Nonclustered index' WHEN 3 THEN 'XML index' WHEN 4 THEN 'Spatial index' ELSE i.type_desc END AS Type,
                    CASE i.is_unique WHEN 1 THEN 'Unique' ELSE 'Not unique' END AS [Unique],
                    o.name AS Parent,
                    CASE o.type WHEN 'U' THEN 'Table' WHEN 'V' THEN 'View' ELSE o.type_desc END AS ParentType
                FROM sys.indexes i JOIN sys.objects o ON o.object_id = i.object_id
                WHERE o.is_ms_shipped = 0 AND i.name IS NOT NULL");

        /// <summary>
        /// Returns names as "schema.table" and excludes views.
        /// </summary>
        public IList<string> GetAllTables(string connectionString) =>
            Query<string>(connectionString, "SELECT TABLE_SCHEMA + '.' + TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_TYPE = 'BASE TABLE'");

        public IList<string> GetAllViews(string connectionString) =>
            Query<string>(connectionString, "SELECT TABLE_SCHEMA + '.' + TABLE_NAME FROM INFORMATION_SCHEMA.VIEWS");

        /// <summary>
        /// Row shape for DatabasesSql. Its properties match the SQL column aliases, and
        /// ToDatabaseInfo turns each row into the public DatabaseInfo.
        /// </summary>
        private class DatabaseRow
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public DateTime CreateDate { get; set; }
            public int CompatibilityLevel { get; set; }
            public string State { get; set; }
            public string UserAccess { get; set; }
            public string DataFilePath { get; set; }
            public double? DataFileSizeInMB { get; set; }
            public string LogFilePath { get; set; }
            public double? LogFileSizeInMB { get; set; }
            public int MajorVersion { get; set; }
        }

        /// <summary>
        /// sys.master_files gives size in 8 KB pages, so SUM(size) * 8 / 1024.0 converts to MB;
        /// 1280 pages give 10.0 MB. Type 0 is the data file and type 1 the log. PARSENAME(..., 4)
        /// takes the leftmost part of a version such as "15.0.2000.5", which is 15.
        /// </summary>
        private const string DatabasesSql = @"SELECT d.database_id AS Id, d.name AS Name, d.create_date AS CreateDate, CAST(d.compatibility_level AS int) AS CompatibilityLevel,
                d.state_desc AS State, d.user_access_desc AS UserAccess,
                (SELECT TOP 1 physical_name FROM sys.master_files WHERE database_id = d.database_id AND type = 0) AS DataFilePath,
                (SELECT SUM(size) * 8 / 1024.0 FROM sys.master_files WHERE database_id = d.database_id AND type = 0) AS DataFileSizeInMB,
                (SELECT TOP 1 physical_name FROM sys.master_files WHERE database_id = d.database_id AND type = 1) AS LogFilePath,
                (SELECT SUM(size) * 8 / 1024.0 FROM sys.master_files WHERE database_id = d.database_id AND type = 1) AS LogFileSizeInMB,
                CAST(PARSENAME(CAST(SERVERPROPERTY('ProductVersion') AS nvarchar(128)), 4) AS int) AS MajorVersion
            FROM sys.databases d";

        /// <summary>
        /// A value outside the enum's range maps to NONE rather than producing an undefined enum
        /// value. The same applies to State and UserAccess strings that do not parse.
        /// </summary>
        private static DatabaseInfo ToDatabaseInfo(DatabaseRow row)
        {
            // Compatibility levels 70, 80, 90, 100 ... 150 count from V70 = 0; product versions
            // 11 to 15 are SQL Server 2012 to 2019.
            var level = row.CompatibilityLevel / 10 - 7;
            // Level 150 gives 150 / 10 - 7 = 8, and level 65 gives -1, which becomes NONE. Product
            // version 15 gives 4.
            var version = row.MajorVersion - 11;
            // The size subqueries return NULL when there is no file of that type; the null checks
            // turn that into 0.
            return new DatabaseInfo
            {
                Id = row.Id,
                Name = row.Name,
                CreateDate = row.CreateDate,
                CompatibilityLevel = level >= 0 && level < (int)DatabaseCompatibilityLevel.NONE ? (DatabaseCompatibilityLevel)level : DatabaseCompatibilityLevel.NONE,
                SqlServerVersion = version >= 0 && version < (int)SqlServerVersion.NONE ? (SqlServerVersion)version : SqlServerVersion.NONE,
                State = Enum.TryParse(row.State, out DatabaseState state) ? state : DatabaseState.NONE,
                UserAccess = Enum.TryParse(row.UserAccess, out DatabaseUserAccess access) ? access : DatabaseUserAccess.NONE,
                DataFilePath = row.DataFilePath,
                DataFileSizeInMB = row.DataFileSizeInMB ?? 0,
                LogFilePath = row.LogFilePath,
                LogFileSizeInMB = row.LogFileSizeInMB ?? 0,
            };
        }

        /// <summary>
        /// The database is looked up by the Initial Catalog of the given connection string. The
        /// query runs on master, and the result is null when no database has that name.
        /// </summary>
        public DatabaseInfo GetDatabaseInfo(string connectionString) =>
            Query<DatabaseRow>(OnMaster(connectionString), DatabasesSql + " WHERE d.name = @name",
                new { name = new SqlConnectionStringBuilder(connectionString).InitialCatalog }).Select(ToDatabaseInfo).FirstOrDefault();

        /// <summary>
        /// database_id &gt; 4 leaves out the system databases master, tempdb, model and msdb.
        /// </summary>
        public IList<DatabaseInfo> GetDatabases(string connectionString) =>
            Query<DatabaseRow>(OnMaster(connectionString), DatabasesSql + " WHERE d.database_id > 4").Select(ToDatabaseInfo).ToList();

        /// <summary>
        /// Asks the server for its default data folder; the result is null if the property is not
        /// set.
        /// </summary>
        public string GetDefaultSqlServerDatabaseLocation(string connectionString) =>
            Query<string>(OnMaster(connectionString), "SELECT CAST(SERVERPROPERTY('InstanceDefaultDataPath') AS nvarchar(4000))").FirstOrDefault();

        /// <summary>
        /// LocalDB creates its databases in the user's profile folder.
        /// </summary>
        public string GetDefaultSqlServerLocalDbDatabaseLocation() => Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);

        /// <summary>
        /// LocalDb is recognised from the connection string alone, without contacting the server.
        /// </summary>
        public DbEngineEdition GetEngineEdition(string connectionString)
        {
            if (DbConnectionService.GetConnectionType(connectionString) == DatabaseConnectionType.LocalDb)
                return DbEngineEdition.LocalDb;

            try
            {
                // EngineEdition 4 is Express; the other editions are paid ones.
                var edition = Query<int>(OnMaster(connectionString), "SELECT CAST(SERVERPROPERTY('EngineEdition') AS int)").FirstOrDefault();
                // Any other EngineEdition value, including 0 from an empty result, counts as
                // Commercial.
                return edition == 4 ? DbEngineEdition.Express : DbEngineEdition.Commercial;
            }
            catch (Exception)
            {
                // Any failure, such as an unreachable server, gives None instead of an exception.
                return DbEngineEdition.None;
            }
        }

        /// <summary>
        /// Reads the server login row whose SID matches the current login, with its role flags cast
        /// to bit so they map to bools. The result is null when no row matches.
        /// </summary>
        public SqlServerLoginInfo GetLoginInfo(string connectionString) =>
            Query<SqlServerLoginInfo>(OnMaster(connectionString), @"SELECT name AS Name, loginname AS LoginName, CAST(hasaccess AS bit) AS HasAccess,
                    CAST(denylogin AS bit) AS DenyLogin, CAST(sysadmin AS bit) AS SysAdmin, CAST(securityadmin AS bit) AS SecurityAdmin,
                    CAST(serveradmin AS bit) AS ServerAdmin, CAST(setupadmin AS bit) AS SetupAdmin, CAST(processadmin AS bit) AS ProcessAdmin,
                    CAST(diskadmin AS bit) AS DiskAdmin, CAST(dbcreator AS bit) AS DbCreator, CAST(bulkadmin AS bit) AS BulkAdmin
                FROM sys.syslogins WHERE sid = SUSER_SID()").FirstOrDefault();

        /// <summary>
        /// True when the engine is available and a connection to it opens; with errorPrompt the
        /// failure is shown to the user.
        /// </summary>
        public bool HasConnectionStringConnectivity(string connectionString, bool errorPrompt = true)
        {
            // The engine-availability check runs first, and its own errorPrompt handling applies.
            // A connection is attempted only after it passes.
            if (!DbEngineConnectivityService.IsEngineInstanceAvailable(connectionString, errorPrompt))
                return false;

            try
            {
                // Any exception from the connection attempt is taken to mean there is no
                // connectivity.
                DbEngineConnectivityService.EnsureInstanceConnectivity(connectionString);
                return true;
            }
            catch (Exception ex)
            {
                // The message is shown only when errorPrompt is set; either way the result is
                // false.
                if (errorPrompt)
                    DisplayMessageService.ShowMessage($"Could not connect to the database engine. {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Lets callers wait until property injection has set DbContextFactory before using the
        /// context-based methods.
        /// </summary>
        public bool IsDbContextFactoryInitialized() => DbContextFactory != null;

        /// <summary>
        /// The file check runs on a thread-pool thread. The optional message is shown after the
        /// await, back in the caller's context.
        /// </summary>
        public async Task<bool> CheckDefaultLocation(string connectionString, string defaultLocation, bool promptError = true)
        {
            // xp_fileexist answers from the engine's side: its second column is 1 for a folder
            // the engine can see.
            var exists = await Task.Run(() =>
            {
                // Connection or query failures count as "not reachable" rather than surfacing as
                // exceptions.
                try
                {
                    using (var connection = DbConnectionFactory.CreateConnection(OnMaster(connectionString)))
                    {
                        connection.Open();
                        using (var reader = connection.ExecuteReader("EXEC master.sys.xp_fileexist @defaultLocation", new { defaultLocation }))
                        {
                            // An empty result also gives false.
                            return reader.Read() && Convert.ToInt32(reader.GetValue(1)) == 1;
                        }
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            });

            // The location is reported as unreachable only when promptError is set; the bool is
            // returned in both cases.
            if (!exists && promptError)
                DisplayMessageService.ShowMessage($"The database engine can not reach the default location '{defaultLocation}'.");
            return exists;
        }

        /// <summary>
        /// Acts on the active project's database and reports progress through busyMessage when one
        /// is given.
        /// </summary>
        public void RebuildSpatialIndex(string parentTableName, IBusyMessage busyMessage = null)
        {
            busyMessage?.Notify("Rebuilding spatial index...");
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // The procedure takes the bare table name, e.g. 'OriginHeader'.
                context.PerformExecuteSqlCommand(TransactionalBehavior.DoNotEnsureTransaction, "EXEC [dbo].[usp_RebuildSpatialIndex] @ParentTableName",
                    new SqlParameter("@ParentTableName", Tables.GetPureName(parentTableName)));
            }
        }

        /// <summary>
        /// Entity Framework stores this strategy statically per context type, so it applies to
        /// every later TContext instance in the process.
        /// </summary>
        public void SetInitializer<TContext>(IDatabaseInitializer<TContext> strategy) where TContext : DbContext
        {
            Database.SetInitializer(strategy);
        }

        /// <summary>
        /// Shrinks the database that the active project's connection points to.
        /// </summary>
        public void ShrinkActiveProjectDb()
        {
            ShrinkDb(DbConnectionService.GetActiveProjectConnection().ConnectionString);
        }

        /// <summary>
        /// usp_ShrinkDB takes the database name and the logical name of its data file; the log
        /// file is that name plus '_Log'.
        /// </summary>
        public void ShrinkDb(string connectionString)
        {
            // Type 0 in sys.database_files is the data file, and name is its logical name. If no
            // row comes back, null is passed to the procedure.
            var physicalDatabaseName = Query<string>(connectionString, "SELECT TOP 1 name FROM sys.database_files WHERE type = 0").FirstOrDefault();
            // The database name comes from the Initial Catalog of the connection string.
            Execute(connectionString, "EXEC [dbo].[usp_ShrinkDB] @DatabaseName, @PhysicalDatabaseName",
                new { DatabaseName = new SqlConnectionStringBuilder(connectionString).InitialCatalog, PhysicalDatabaseName = physicalDatabaseName });
        }

        /// <summary>
        /// Makes invalid geometries valid, in id ranges of step rows from 0 up to count.
        /// </summary>
        public void ValidateFeatures(int parentId, string tableName, int count, int step)
        {
            // The active project's connection is used, whatever database tableName belongs to.
            var connectionString = DbConnectionService.GetActiveProjectConnection().ConnectionString;
            var containerTableName = Tables.GetPureName(tableName);
            // A step of zero or less is replaced by count + 1, so the whole range 0..count is
            // covered by a single call.
            step = step > 0 ? step : count + 1;
            // With count 250 and step 100 the procedure runs three times, on ranges 0–99, 100–199
            // and 200–299. The last range may go past count. With a negative count the loop does
            // not run at all.
            for (var startIndex = 0; startIndex <= count; startIndex += step)
            {
                // EndIndex is inclusive, so consecutive ranges meet without overlapping.
                Execute(connectionString, "EXEC [dbo].[usp_ValidateFeatures] @ParentId, @ContainerTableName, @StartIndex, @EndIndex",
                    new { ParentId = parentId, ContainerTableName = containerTableName, StartIndex = startIndex, EndIndex = startIndex + step - 1 });
            }
        }
    }
}
