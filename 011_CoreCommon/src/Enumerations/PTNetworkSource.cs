/*
 * Declares no members; a field of it holds zero by default.
 */
namespace Core.Common.Enumerations
{
    public enum PTNetworkSource
    {
    }
}
