/*
 * One member, HTML, valued zero and hence the default.
 */
namespace Core.Common.Enumerations
{
    public enum OutputReportOptions
    {
        HTML
    }
}
