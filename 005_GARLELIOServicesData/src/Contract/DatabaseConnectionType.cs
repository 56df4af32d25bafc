/*
 * Kinds of database connection. The default value 0 is LocalDb, not None. The other names that
 * parts of the code use for the same kinds are aliases of these values.
 */
namespace GARLELIO.Services.Data.Contract
{
    public enum DatabaseConnectionType
    {
        LocalDb,
        NonLocalDb,
        RemoteDb,
        None,
        AzureSql,

        SqlServerLocalDB = LocalDb,
        SqlServerLocalDBEngine = LocalDb,
        SqlServerLocalDbEngineConnection = LocalDb,
        LocalEngine = NonLocalDb,
        SqlServer = NonLocalDb,
        SqlServerEngine = NonLocalDb,
        SqlServerEngineConnection = NonLocalDb,
        RemoteEngine = RemoteDb,
        SqlRemoteEngine = RemoteDb,
        SqlServerRemoteEngineConnection = RemoteDb,
        Undefined = None
    }
}
