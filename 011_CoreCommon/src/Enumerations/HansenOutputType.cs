/*
 * Declares no members, so only the unnamed zero value exists.
 */
namespace Core.Common.Enumerations
{
    public enum HansenOutputType
    {
    }
}
