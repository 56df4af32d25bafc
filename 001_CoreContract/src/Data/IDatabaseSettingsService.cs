/*
 * Four checks that a SQL engine is available: over the active connection, or for a remote, SQL
 * Server or LocalDB engine.
 */
namespace Core.Contract.Data
{
    public interface IDatabaseSettingsService
    {
        bool CheckConnectionOverActiveConnection();

        void EnsureSqlRemoteEngineIsAvailable();

        void EnsureSqlServerEngineIsAvailable();

        void EnsureSqlLocalDbEngineIsAvailable();
    }
}
