using System;
using PointMap.Geometry;

namespace Core.Service.Extensions
{
    public static class PointExtensions
    {
        /// <summary>
        /// Straight-line distance in the points' own (projected) units.
        /// </summary>
        public static double Distance(this BasemapPoint point, BasemapPoint other)
        {
            return Math.Sqrt(Math.Pow(point.XCoord - other.XCoord, 2) + Math.Pow(point.YCoord - other.YCoord, 2));
        }
    }
}
