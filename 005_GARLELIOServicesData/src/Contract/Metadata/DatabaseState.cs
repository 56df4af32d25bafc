/*
 * Database states. ONLINE is 0, so it is the default, and NONE equals 6.
 */
namespace GARLELIO.Services.Data.Contract.Metadata
{
    public enum DatabaseState
    {
        ONLINE = 0,
        OFFLINE,
        RESTORING,
        RECOVERING,
        SUSPECT,
        EMERGENCY,
        NONE,
    }
}
