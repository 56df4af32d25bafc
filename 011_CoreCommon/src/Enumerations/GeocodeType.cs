/*
 * Has no named members; its default value zero is unnamed.
 */
namespace Core.Common.Enumerations
{
    public enum GeocodeType
    {
    }
}
