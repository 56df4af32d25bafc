/*
 * Gives census areas that have no origins a placeholder origin, then estimates a cost for each
 * placeholder from nearby real origins. AddDummyOriginToEmptyCensus adds one dummy origin per
 * empty area. It places the dummy at the area's centroid, or at the first grid point found inside
 * the area, and sets its TotalCost to ignoreValue. CalculateAccessTimeOfDummyOrigins later
 * replaces that cost with the average of the four nearest real origins, when the dummy lies inside
 * the convex hull of the origins that have data.
 */
using Basemap.IO.Core.Extensions;
using Core.Common;
using Core.Contract.Spitfire.Demographic;
using Core.Service.Extensions;
using PointMap.Geometry;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ThinkGeo.Core;

namespace Core.Service.Spitfire
{
    public class CensusReportDummyOriginsHelper
    {

        /// <summary>
        /// ignoreValue marks a cost with no data. It filters which origins contribute, and it is
        /// the value written to dummies whose cost cannot be estimated.
        /// </summary>
        internal static void CalculateAccessTimeOfDummyOrigins(
            Dictionary<int?, CensusOriginContract> originsWithCensusInfo,
            int ignoreValue,
            int maxDummyDistance,
            CancellationToken cancellationToken = default)
        {
            var nonDummyOrigins = originsWithCensusInfo
                 .Where(o => !o.Value.IsDummy)
                 .Select(o => o.Value)
                 .ToArray();
            var originsWithDataList = nonDummyOrigins.Where(o => o.TotalCost != ignoreValue).ToArray();
            var originsWithDataListMultiPoint = new MultipointShape();
            originsWithDataList.ToList().ForeachWithCancellation(p => originsWithDataListMultiPoint.Points.Add(new PointShape(p.XCoord, p.YCoord)), cancellationToken);

            // With no origin carrying data there is no hull, so dummy costs are left unchanged;
            // for dummies from AddDummyOriginToEmptyCensus that is ignoreValue.
            if(!originsWithDataList.Any())
            {
                return;
            }

            var isConvexHullSucceed = false;
            var originsWithDataListConvexHullCoords = new RingShape();
            // Any exception from building the hull is swallowed and recorded as a failure, which
            // sends every dummy to ignoreValue below.
            try
            {
                originsWithDataListConvexHullCoords = originsWithDataListMultiPoint.ConvexHull();
                isConvexHullSucceed = true;
            }
            catch
            {
                isConvexHullSucceed = false;
            }

            //Find out all DummyOrigins. 
            foreach (var dummyOrigin in originsWithCensusInfo.Where(o => o.Value.IsDummy)
                .WithCancellation(cancellationToken))
            {
                var dummyPoint = new PointShape(dummyOrigin.Value.XCoord, dummyOrigin.Value.YCoord);
                if (isConvexHullSucceed)
                {
                    if (dummyPoint.IsWithin(originsWithDataListConvexHullCoords))
                    {
                        // The four nearest non-dummy origins can include ones without data. If any
                        // of them has ignoreValue, or the nearest is farther than
                        // maxDummyDistance, the dummy gets ignoreValue; otherwise costs 10, 20, 30
                        // and 40 give 25. With fewer than four real origins the available ones are
                        // used, and the list is never empty because at least one origin with data
                        // exists.
                        var closest = nonDummyOrigins.OrderBy(x => x.Distance(dummyOrigin.Value)).Take(4).ToArray();
                        dummyOrigin.Value.TotalCost = closest.Any(x => x.TotalCost == ignoreValue) ||
                            closest.Min(x => x.Distance(dummyOrigin.Value)) > maxDummyDistance
                            ? ignoreValue
                            : closest.Average(x => x.TotalCost);

                    }
                    else
                    {
                        dummyOrigin.Value.TotalCost = ignoreValue;
                    }
                }
                else
                {
                    dummyOrigin.Value.TotalCost = ignoreValue;
                }
            }
        }

        public static void AddDummyOriginToEmptyCensus(
            List<CensusAreaContract> censusAreaContracts, 
            int ignoreValue, 
            CancellationToken cancellationToken)
        {
            // X and Y are reset for each area, so an area with no geometry, or where no grid
            // point is found, gets 0,0.
            var X = (double)0;
            var Y = (double)0;
            // Dummy ids count down from int.MaxValue, one per area, so they stay distinct within a
            // call.
            var newOriginId = int.MaxValue;

            //Add a dummy origin to the census polygon if the census polygon DOESN'T have an origin.
            foreach (var censusArea in censusAreaContracts
                .Where(areaContract => !areaContract.Origins.Any())
                .WithCancellation(cancellationToken))
            {
                var isFind = false;
                X = 0;
                Y = 0;
                var censusGeometry = censusArea.LocationGeometry;

                //Try to geome the centroid of the census polygon, if the centroid is not in the ploygon, 
                //then try to find a suitable point from the bounding box of the polygon.
                //Use this suitable point as the dummy origin coordination.
                if (censusGeometry != null && !censusGeometry.IsNull)
                {
                    var centroid = censusGeometry.STCentroid();
                    if (censusGeometry.STContains(centroid))
                    {
                        X = (double)centroid.STX;
                        Y = (double)centroid.STY;
                    }
                    else
                    {
                        // The scan walks the hull's bounding rectangle in unit steps: x from the
                        // left edge to the right edge inclusive, and y from the bottom up to but
                        // not including the top. It takes the first point that lies inside the
                        // polygon, so with a lower-left corner of 10.5, 20.5 it tries 10.5,20.5,
                        // then 10.5,21.5 and so on. A thin area can fall between grid points and
                        // get no point.
                        var rectangle = new RectangleShape(censusGeometry.STConvexHull().ToString());
                        for (var i = rectangle.LowerLeftPoint.X; i <= rectangle.LowerRightPoint.X && isFind == false; i++)
                        {
                            cancellationToken.ThrowIfCancellationRequested();
                            for (var j = rectangle.LowerLeftPoint.Y; j < rectangle.UpperLeftPoint.Y && isFind == false; j++)
                            {
                                cancellationToken.ThrowIfCancellationRequested();
                                var point = new PointShape(i, j);
                                if (censusGeometry.STContains(point.GetWellKnownText().ToSqlGeometry()))
                                {
                                    isFind = true;
                                    X = i;
                                    Y = j;
                                }
                            }
                        }
                    }
                }

                // Each dummy starts at ignoreValue, so it counts as having no data until
                // CalculateAccessTimeOfDummyOrigins assigns a cost.
                censusArea.Origins.Add(new CensusOriginContract
                {
                    Name = "Dummy Origin",
                    WeightFactor = 1,
                    XCoord = X,
                    YCoord = Y,
                    IsDummy = true,
                    OriginId = newOriginId,
                    TotalCost = ignoreValue
                });

                newOriginId--;
            }
        }
    }
}
