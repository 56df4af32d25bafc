/*
 * Declares no members; only its unnamed zero default exists.
 */
namespace Core.Common.Enumerations
{
    public enum PTNetworkImportActionType
    {
    }
}
