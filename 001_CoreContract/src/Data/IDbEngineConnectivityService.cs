/*
 * Checks that a SQL engine instance or database can be reached, checks LocalDB instances by name,
 * and reads the engine version.
 */
using System.Data.SqlClient;
using System.Runtime.CompilerServices;

namespace Core.Contract.Data
{
    public interface IDbEngineConnectivityService
    {
        void EnsureInstanceConnectivity(string connectionString);

        void EnsureDatabaseConnectivity(string connectionString);

        bool IsLocalDbInstanceAvailable(string instanceName);

        /// <summary>
        /// When callers omit the last three arguments, the compiler fills in the calling member's
        /// name, source file path and line number through the Caller attributes.
        /// </summary>
        bool IsEngineInstanceAvailable(string connectionString, bool errorPrompt = true,
            [CallerMemberName] string callerName = "",
            [CallerFilePath] string callerFilePath = "",
            [CallerLineNumber] int callerLine = 0);

        int GetEngineVersion(SqlConnectionStringBuilder connectionString);
    }
}
