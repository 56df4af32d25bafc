// Stand-in for DotSpatial.Topology: the geometry types Extensions.ProjectUsingDotSpatial builds.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace DotSpatial.Topology
{
    public enum FeatureType
    {
        Unspecified,
        Point,
        Line,
        Polygon
    }

    /// <summary>
    /// Only X and Y here; DotSpatial's Coordinate also carries Z, which this stub drops.
    /// </summary>
    public class Coordinate
    {
        public Coordinate(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }
    }

    /// <summary>
    /// A geometry as its kind and its list of coordinates.
    /// </summary>
    public interface IBasicGeometry
    {
        FeatureType FeatureType { get; }

        IList<Coordinate> Coordinates { get; }
    }

    public class LineString : IBasicGeometry
    {
        public LineString(IEnumerable<Coordinate> coordinates)
        {
            Coordinates = coordinates.ToList();
        }

        public FeatureType FeatureType => FeatureType.Line;

        public IList<Coordinate> Coordinates { get; }

        public Coordinate this[int index] => Coordinates[index];
    }

    /// <summary>
    /// A polygon with its shell only; the ring is closed on construction.
    /// </summary>
    public class Polygon : IBasicGeometry
    {
        public Polygon(IEnumerable<Coordinate> shell)
        {
            Coordinates = shell.ToList();
            if (Coordinates.Count > 0 && (Coordinates[0].X != Coordinates[Coordinates.Count - 1].X || Coordinates[0].Y != Coordinates[Coordinates.Count - 1].Y))
            {
                Coordinates.Add(new Coordinate(Coordinates[0].X, Coordinates[0].Y));
            }
        }

        public FeatureType FeatureType => FeatureType.Polygon;

        public IList<Coordinate> Coordinates { get; }
    }
}

namespace DotSpatial.Topology.Utilities
{
    /// <summary>
    /// Writes LINESTRING and POLYGON (shell) as WKT.
    /// </summary>
    public class WktWriter
    {
        public string Write(IBasicGeometry geometry)
        {
            var points = string.Join(", ", geometry.Coordinates.Select(c =>
                c.X.ToString("R", CultureInfo.InvariantCulture) + " " + c.Y.ToString("R", CultureInfo.InvariantCulture)));
            // Any non-polygon is written as LINESTRING here; DotSpatial's writer gives each
            // geometry type its own tag, such as POINT.
            return geometry.FeatureType == FeatureType.Polygon ? $"POLYGON (({points}))" : $"LINESTRING ({points})";
        }
    }
}
