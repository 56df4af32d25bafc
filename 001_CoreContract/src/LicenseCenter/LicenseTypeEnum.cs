/*
 * Lists license types; Unknown is 0, the default value.
 */
namespace Core.Contract.LicenseCenter
{
    public enum LicenseTypeEnum
    {
        Unknown,
        Debug,
        Individual,
        Concurrent
    }
}
