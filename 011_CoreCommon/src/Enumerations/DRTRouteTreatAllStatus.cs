/*
 * One member, Skip, with value zero, the enum's default value.
 */
namespace Core.Common.Enumerations
{
    public enum DRTRouteTreatAllStatus
    {
        Skip
    }
}
