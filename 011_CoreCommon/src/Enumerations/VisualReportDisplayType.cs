/*
 * Two display kinds: Contours zero and default, Thematic one.
 */
namespace Core.Common.Enumerations
{
    public enum VisualReportDisplayType
    {
        Contours,
        Thematic
    }
}
