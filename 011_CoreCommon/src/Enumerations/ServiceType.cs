/*
 * Three service kinds valued zero to two; ScheduleBus is default.
 */
namespace Core.Common.Enumerations
{
    public enum ServiceType
    {
        ScheduleBus,
        DRT,
        Website
    }
}
