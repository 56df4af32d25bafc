/*
 * Declares no members, so its only value is default zero.
 */
namespace Core.Common.Enumerations
{
    public enum BackupRestoreModes
    {
    }
}
