/*
 * Four travel modes valued zero to three; Bus is default.
 */
namespace Core.Common.Enumerations
{
    public enum HansenTravelMode
    {
        Bus,
        Rail,
        LightRail,
        Taxi
    }
}
