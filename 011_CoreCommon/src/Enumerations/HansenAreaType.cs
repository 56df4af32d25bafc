/*
 * Five area types valued zero to four; InnerLondon is default.
 */
namespace Core.Common.Enumerations
{
    public enum HansenAreaType
    {
        InnerLondon,
        OuterLondon,
        Metropolitan,
        UrbanOver25k,
        UrbanUnder25k
    }
}
