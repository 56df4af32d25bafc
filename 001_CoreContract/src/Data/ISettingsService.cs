/*
 * Loads, holds and saves DefaultSettings. It derives the active SQL connections, the default
 * database locations and the bulk copy chunk size.
 */
using System.Data.SqlClient;

namespace Core.Contract.Data
{
    public interface ISettingsService
    {
        DefaultSettings CurrentSettings { get; }

        /// <summary>
        /// FilePath is writable, unlike the other properties.
        /// </summary>
        string FilePath { get; set; }

        string LoadedVersion { get; }

        SqlConnectionStringBuilder GetActiveConnection();

        string GetActiveDefaultDbLocation();

        SqlConnectionStringBuilder GetActiveSqlServerConnection();

        SqlConnectionStringBuilder GetActiveSqlServerLocalDbConnection();

        int GetBulkCopyChunkSize();

        string GetSqlServerDefaultDbLocation();

        string GetSqlServerLocalDbDefaultDbLocation();

        void InitializeSettings();

        DefaultSettings Load();

        void Save(DefaultSettings settings);
    }
}
