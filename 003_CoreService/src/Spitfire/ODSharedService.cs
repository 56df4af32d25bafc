/*
 * Shifts basemap points so that no two share a location. MakePointUniqueBasedOnLocations visits
 * the points once and records each final location in a set. A point that lands on a taken spot is
 * moved along X in 0.01 steps until it is free. Points are changed in place, and the first point
 * at a location never moves.
 */
using Core.Contract.Spitfire.Args;
using System.Linq;
using Humanizer;
using Serilog;
using System.Threading;
using DotSpatial.Topology;
using Basemap.IO.Contract.CIF.Lite;
using Core.Common.Enumerations;
using PointMap.Geometry;
using System.Collections.Generic;
using Basemap.IO.Core.Extensions;

namespace Core.Service.Spitfire
{
    public class ODSharedService : BaseService
    {
        /// <summary>
        /// Makes the point unique based on locations by moving the X coordinate
        /// </summary>
        /// <param name="points"></param>
        protected void MakePointUniqueBasedOnLocations(IEnumerable<BasemapPoint> points, CancellationToken cancellationToken = default(CancellationToken))
        {
            var pointsLocation = new HashSet<KeyValuePair<double, double>>();

            //Make sure the points are unique
            points.ForeachWithCancellation(point =>
            {
                var location = point.ToKVP();
                if (pointsLocation.Contains(location))
                {
                    // Example: three points at (5, 5) become 5, 5.01 and 5.02, because the third
                    // point tries 5.01 first.
                    while (pointsLocation.Contains(location))
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        point.XCoord += .01;
                        location = point.ToKVP();
                    }
                }

                pointsLocation.Add(location);
            }, cancellationToken);
        }
    }
}
