/*
 * Kinds of database connection. The default value 0 is LocalDb, not None.
 */
namespace GARLELIO.Services.Data.Contract
{
    public enum DatabaseConnectionType
    {
        LocalDb,
        NonLocalDb,
        RemoteDb,
        None
    }
}
