/*
 * Declares no members; a variable of it defaults to zero.
 */
namespace Core.Common.Enumerations
{
    public enum DRTVehicleType
    {
    }
}
