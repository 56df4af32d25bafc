/*
 * None is zero and default; BasemapHeader, one, is the other.
 */
namespace Core.Common.Enumerations
{
    public enum Geocoder
    {
        None,
        BasemapHeader
    }
}
