/*
 * Single member None, zero, which is also the default value.
 */
namespace Core.Common.Enumerations
{
    public enum FilterType
    {
        None
    }
}
