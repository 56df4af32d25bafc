// Replacement for the PointMap map library's geometry extensions, written for this project from its callers.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PointMap.Geometry
{
    /// <summary>Helpers turning points into well-known text.</summary>
    public static class GeometryExtensions
    {
        /// <summary>The points as a WKT coordinate list, "x1 y1, x2 y2, ...", e.g. for LINESTRING(...).</summary>
        public static string ConvertMultipleXY(this IEnumerable<BasemapPoint> points)
        {
            return string.Join(", ", points.Select(p =>
                p.XCoord.ToString("R", CultureInfo.InvariantCulture) + " " + p.YCoord.ToString("R", CultureInfo.InvariantCulture)));
        }
    }
}
