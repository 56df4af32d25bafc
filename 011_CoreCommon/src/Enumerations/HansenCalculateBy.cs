/*
 * Three choices valued zero to two; AreaType is the default.
 */
namespace Core.Common.Enumerations
{
    public enum HansenCalculateBy
    {
        AreaType,
        Gender,
        TravelMode
    }
}
