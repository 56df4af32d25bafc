/*
 * Two output forms: Report is zero and default, ContourMap one.
 */
namespace Core.Common.Enumerations
{
    public enum DemographicReportOutputType
    {
        Report,
        ContourMap
    }
}
