/*
 * Snaps a point onto a road link by drawing the shortest connector to it and splitting the road at
 * the snap point. The road keeps its pieces as well-known text in SlicesWKT, so a later snap on
 * the same road splits only the piece that holds the new point. The connector is returned as a
 * virtual path link.
 */
namespace Core.Service.Thinkgeo
{
    using System.Collections.Generic;
    using System.Linq;
    using PointMap;
    using PointMap.Geometry;
    using Basemap.IO.Contract.GMLRoad;
    using Basemap.IO.Contract.ITN;
    using ThinkGeo.Core;

    public class VirtualLinkProvider : IVirtualLinkProvider
    {
        /// <summary>
        /// A line is valid with at least two vertices, and with exactly two only if they differ:
        /// (1,1)-(1,2) passes, (1,1)-(1,1) fails, and three or more vertices always pass.
        /// </summary>
        private bool IsAValindLine(LineShape line)
        {
            if (line == null)
            {
                return false;
            }

            if (line.Vertices.Count < 2)
            {
                return false;
            }

            if (line.Vertices.Count != 2)
            {
                return true;
            }

            if (line.Vertices.First().X.IsApproximatelyEquals(line.Vertices.Last().X))
            {
                return !line.Vertices.First().Y.IsApproximatelyEquals(line.Vertices.Last().Y);
            }

            return true;
        }

        public PathLink AddVirtualLinks(RoadLink road, BasemapPoint pointToSnap, string virtualRoadId)
        {
            if (road.SlicesWKT == null)
            {
                road.SlicesWKT = new List<string>();
            }

            var roadPath = new Feature(BaseShape.CreateShapeFromWellKnownData($"LINESTRING({road.Vertices.ConvertMultipleXY()})"));
            var shortestLine = new PointShape(pointToSnap.XCoord, pointToSnap.YCoord).GetShortestLineTo(roadPath, GeographyUnit.Meter);

            if (shortestLine?.Lines?[0].Vertices == null)
            {
                return null;
            }

            // The connector's second vertex is where it meets the road, and that point is where
            // the road is split.
            var shortestPoint = new PointShape(shortestLine.Lines[0].Vertices[1]);
            var lineToInterrupt = new LineShape();

            // On the first snap no pieces exist yet, so the whole road is split.
            if (!road.SlicesWKT.Any())
            {
                lineToInterrupt = (LineShape)roadPath.GetShape();
            }
            else
            {
                foreach (var polyline in road.SlicesWKT.Select(s => new LineShape(s)))
                {
                    var pointOnLine = polyline.GetLineOnALine(new PointShape(polyline.Vertices[0]), shortestPoint) as LineShape;
                    var pointOnLine2 = polyline.GetLineOnALine(new PointShape(polyline.Vertices[polyline.Vertices.Count - 1]), shortestPoint)
                        as LineShape;
                    // A piece holds the snap point when the sub-lines from each of its ends to
                    // that point are both valid.
                    if (IsAValindLine(pointOnLine2) && IsAValindLine(pointOnLine))
                    {
                        lineToInterrupt = polyline;
                        break;
                    }
                }

                if (lineToInterrupt.Vertices.Any())
                {
                    // Removal matches by text, so it succeeds only when the regenerated text
                    // equals the stored string.
                    road.SlicesWKT.Remove(lineToInterrupt.GetWellKnownText());
                }
            }

            if (lineToInterrupt.Vertices.Any())
            {
                var node1 = new PointShape(lineToInterrupt.Vertices[0]);
                var node2 = new PointShape(lineToInterrupt.Vertices[lineToInterrupt.Vertices.Count - 1]);

                var sliced1 = (LineShape)lineToInterrupt.GetLineOnALine(node1, shortestPoint);
                var slice2 = (LineShape)lineToInterrupt.GetLineOnALine(node2, shortestPoint);

                if (sliced1 != null && sliced1.Vertices.Any())
                {
                    road.SlicesWKT.Add(sliced1.GetWellKnownText());
                    // The second piece is stored only when the first one was.
                    if (slice2 != null && slice2.Vertices.Any())
                    {
                        road.SlicesWKT.Add(slice2.GetWellKnownText());
                    }
                }
            }

            if (road.SlicesWKT.Count == 0)
            {
                // A road left with no pieces gets null rather than an empty list.
                road.SlicesWKT = null;
            }

            // The connector becomes a link of the virtual road type, with the given id and the
            // fixed code 3010.
            var virtualLink = new PathLink()
            {
                VirtualLink = shortestLine.Lines.First().GetWellKnownText(),
                Type = RoadTypes.Virtual,
                Code = 3010,
                RoadLinkId = virtualRoadId
            };

            return virtualLink;
        }
    }
}
