/*
 * Catalogue and maintenance operations on SQL Server databases. These include existence checks for
 * tables, columns, views, functions, indexes and stored procedures, listings of schema objects,
 * and drop and rename helpers. It also covers shrinking, spatial index rebuilds and engine or
 * login details. Most members take the connection string of the database they act on.
 * DeletePTNetwork, RebuildSpatialIndex, ShrinkActiveProjectDb and ValidateFeatures take none, so
 * the implementation chooses their target.
 */
using Core.Contract.Controls.Notification;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Threading.Tasks;
using GARLELIO.Services.Data.Contract;
using GARLELIO.Services.Data.Contract.Metadata;

namespace Core.Contract.Data
{
    public interface IDatabaseService
    {
        bool ColumnExists(string connectionString, string columnName, string tableName);

        /// <summary>
        /// This check is asynchronous, unlike the others here; promptError defaults to true.
        /// </summary>
        Task<bool> CheckDefaultLocation(string connectionString, string defaultLocation, bool promptError = true);

        bool DatabaseExists(string connectionString);

        bool DeleteDatabase(string connectionString);

        /// <summary>
        /// The id is nullable, so callers may pass null.
        /// </summary>
        void DeletePTNetwork(int? pTNetworkId);

        /// <summary>
        /// The Drop and Rename methods return an int rather than a bool.
        /// </summary>
        int DropForeignKey(string connectionString, string tableName, string fkName);

        int DropIndex(string connectionString, string indexName, string tableName);

        int DropView(string connectionString, string viewName);

        bool FunctionExists(string connectionString, string functionName);

        IList<string> GetAllDatabaseMigrations(string connectionString);

        IList<ForeignKeyInfo> GetAllForeignKeys(string connectionString);

        IList<string> GetAllFunctions(string connectionString);

        IList<IndexInfo> GetAllIndexes(string connectionString);

        IList<string> GetAllTables(string connectionString);

        IList<string> GetAllViews(string connectionString);

        DatabaseInfo GetDatabaseInfo(string connectionString);

        IList<DatabaseInfo> GetDatabases(string connectionString);

        string GetDefaultSqlServerDatabaseLocation(string connectionString);

        string GetDefaultSqlServerLocalDbDatabaseLocation();

        DbEngineEdition GetEngineEdition(string connectionString);

        SqlServerLoginInfo GetLoginInfo(string connectionString);

        /// <summary>
        /// errorPrompt defaults to true; pass false to turn that option off.
        /// </summary>
        bool HasConnectionStringConnectivity(string connectionString, bool errorPrompt = true);

        bool IndexExists(string connectionString, string indexName);

        bool IsDbContextFactoryInitialized();

        void RebuildSpatialIndex(string parentTableName, IBusyMessage busyMessage = null);

        int RenameColumn(string connectionString, string tableName, string previousColumnName, string newColumnName);

        /// <summary>
        /// Generic over an EF6 DbContext type and takes the matching IDatabaseInitializer strategy.
        /// </summary>
        void SetInitializer<TContext>(IDatabaseInitializer<TContext> strategy) where TContext : System.Data.Entity.DbContext;

        void ShrinkActiveProjectDb();

        void ShrinkDb(string connectionString);

        bool StoredProcedureExists(string connectionString, string spName);

        bool TableExists(string connectionString, string tableName);

        /// <summary>
        /// Takes a count and a step alongside the parent id and table name.
        /// </summary>
        void ValidateFeatures(int parentId, string tableName, int count, int step);

        bool ViewExists(string connectionString, string viewName);
    }
}
