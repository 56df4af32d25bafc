/*
 * One member, All, valued zero and hence the default.
 */
namespace Core.Common.Enumerations
{
    public enum ReportCalculationOptions
    {
        All
    }
}
