/*
 * Two speed units: Kph is zero and default, Mph one.
 */
namespace Core.Common.Enumerations
{
    public enum SpeedUnit
    {
        Kph,
        Mph
    }
}
