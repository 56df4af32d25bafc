// Replacement for the ThinkGeo GIS library, written for this project from its callers: shapes on NetTopologySuite.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO;
using NetTopologySuite.LinearReferencing;
using NetTopologySuite.Operation.Distance;

namespace ThinkGeo.Core
{
    /// <summary>Kind of geometry a well-known text or binary holds.</summary>
    public enum WellKnownType
    {
        Invalid = 0,
        Point = 1,
        Line = 2,
        Polygon = 3,
        Multipoint = 4,
        Multiline = 5,
        Multipolygon = 6,
        GeometryCollection = 7
    }

    /// <summary>Unit of the map coordinates.</summary>
    public enum GeographyUnit
    {
        Unknown = 0,
        DecimalDegree = 1,
        Feet = 2,
        Meter = 3
    }

    /// <summary>Unit of a distance.</summary>
    public enum DistanceUnit
    {
        Meter = 0,
        Feet = 1,
        Kilometer = 2,
        Mile = 3,
        UsSurveyFeet = 4,
        Yard = 5,
        NauticalMile = 6,
        Inch = 7,
        Link = 8,
        Chain = 9,
        Pole = 10,
        Rod = 11,
        Furlong = 12,
        Vara = 13,
        Arpent = 14,
        Centimeter = 15,
        Millimeter = 16,
        Decimeter = 17
    }

    /// <summary>Unit of an area.</summary>
    public enum AreaUnit
    {
        SquareMeters = 0,
        SquareFeet = 1,
        SquareKilometers = 2,
        SquareMiles = 3,
        Acres = 4,
        Hectares = 5,
        SquareYards = 6,
        SquareUsSurveyFeet = 7
    }

    /// <summary>A coordinate pair.</summary>
    public struct Vertex
    {
        public Vertex(double x, double y)
        {
            X = x;
            Y = y;
        }

        public Vertex(PointShape point)
            : this(point.X, point.Y)
        {
        }

        public double X { get; set; }

        public double Y { get; set; }

        public override string ToString() => $"{X},{Y}";
    }

    /// <summary>Base of every shape: well-known text and binary, bounding box and spatial tests through NetTopologySuite.</summary>
    [Serializable]
    public abstract class BaseShape
    {
        internal static readonly GeometryFactory Factory = new GeometryFactory();

        protected BaseShape()
        {
            Id = Guid.NewGuid().ToString();
        }

        public string Id { get; set; }

        public object Tag { get; set; }

        /// <summary>The shape as a NetTopologySuite geometry.</summary>
        internal abstract Geometry ToGeometry();

        /// <summary>Fills this shape from a geometry of the matching kind.</summary>
        internal abstract void LoadGeometry(Geometry geometry);

        public string GetWellKnownText() => new WKTWriter().Write(ToGeometry());

        public byte[] GetWellKnownBinary() => new WKBWriter().Write(ToGeometry());

        public WellKnownType GetWellKnownType() => GetWellKnownType(ToGeometry());

        public void LoadFromWellKnownData(string wellKnownText) => LoadGeometry(ReadWkt(wellKnownText));

        public void LoadFromWellKnownData(byte[] wellKnownBinary) => LoadGeometry(ReadWkb(wellKnownBinary));

        public virtual RectangleShape GetBoundingBox() => RectangleShape.FromEnvelope(ToGeometry().EnvelopeInternal);

        public virtual PointShape GetCenterPoint()
        {
            var centroid = ToGeometry().Centroid;
            return new PointShape(centroid.X, centroid.Y);
        }

        public Feature GetFeature() => new Feature(this);

        public Feature GetFeature(IDictionary<string, string> columnValues) => new Feature(this, columnValues);

        public BaseShape CloneDeep() => FromGeometry(ToGeometry().Copy(), Id);

        public bool IsValid() => ToGeometry().IsValid;

        public bool Intersects(BaseShape targetShape) => ToGeometry().Intersects(targetShape.ToGeometry());

        public bool Intersects(Feature targetFeature) => Intersects(targetFeature.GetShape());

        public bool Contains(BaseShape targetShape) => ToGeometry().Contains(targetShape.ToGeometry());

        public bool Contains(Feature targetFeature) => Contains(targetFeature.GetShape());

        public bool IsWithin(BaseShape targetShape) => ToGeometry().Within(targetShape.ToGeometry());

        public bool IsWithin(Feature targetFeature) => IsWithin(targetFeature.GetShape());

        public bool IsDisjointed(BaseShape targetShape) => ToGeometry().Disjoint(targetShape.ToGeometry());

        public bool Touches(BaseShape targetShape) => ToGeometry().Touches(targetShape.ToGeometry());

        public bool Crosses(BaseShape targetShape) => ToGeometry().Crosses(targetShape.ToGeometry());

        /// <summary>Distance in the given unit; decimal-degree maps use the great-circle distance of the nearest points.</summary>
        public double GetDistanceTo(BaseShape targetShape, GeographyUnit shapeUnit, DistanceUnit distanceUnit)
        {
            var points = DistanceOp.NearestPoints(ToGeometry(), targetShape.ToGeometry());
            return Units.Distance(points[0], points[1], shapeUnit, distanceUnit);
        }

        /// <summary>The line from this shape's nearest point to the target's nearest point.</summary>
        public MultilineShape GetShortestLineTo(BaseShape targetShape, GeographyUnit shapeUnit)
        {
            var points = DistanceOp.NearestPoints(ToGeometry(), targetShape.ToGeometry());
            var line = new LineShape(points.Select(p => new Vertex(p.X, p.Y)));
            var result = new MultilineShape();
            result.Lines.Add(line);
            return result;
        }

        public MultilineShape GetShortestLineTo(Feature targetFeature, GeographyUnit shapeUnit) => GetShortestLineTo(targetFeature.GetShape(), shapeUnit);

        /// <summary>The point of this shape nearest to the target point.</summary>
        public PointShape GetClosestPointTo(BaseShape targetShape, GeographyUnit shapeUnit)
        {
            var points = DistanceOp.NearestPoints(ToGeometry(), targetShape.ToGeometry());
            return new PointShape(points[0].X, points[0].Y);
        }

        public PointShape GetClosestPointTo(Feature targetFeature, GeographyUnit shapeUnit) => GetClosestPointTo(targetFeature.GetShape(), shapeUnit);

        /// <summary>Buffers the shape by a distance given in <paramref name="distanceUnit"/>.</summary>
        public MultipolygonShape Buffer(double distance, GeographyUnit shapeUnit, DistanceUnit distanceUnit)
        {
            var geometry = ToGeometry().Buffer(Units.ToShapeUnits(distance, shapeUnit, distanceUnit));
            return (MultipolygonShape)FromGeometry(geometry is Polygon polygon ? Factory.CreateMultiPolygon(new[] { polygon }) : geometry);
        }

        public static BaseShape CreateShapeFromWellKnownData(string wellKnownText) => FromGeometry(ReadWkt(wellKnownText));

        public static BaseShape CreateShapeFromWellKnownData(byte[] wellKnownBinary) => FromGeometry(ReadWkb(wellKnownBinary));

        public override string ToString() => GetWellKnownText();

        internal static Geometry ReadWkt(string wellKnownText) => new WKTReader().Read(wellKnownText);

        internal static Geometry ReadWkb(byte[] wellKnownBinary) => new WKBReader().Read(wellKnownBinary);

        internal static WellKnownType GetWellKnownType(Geometry geometry)
        {
            switch (geometry)
            {
                case NetTopologySuite.Geometries.Point _: return WellKnownType.Point;
                case LineString _: return WellKnownType.Line;
                case Polygon _: return WellKnownType.Polygon;
                case MultiPoint _: return WellKnownType.Multipoint;
                case MultiLineString _: return WellKnownType.Multiline;
                case MultiPolygon _: return WellKnownType.Multipolygon;
                case GeometryCollection _: return WellKnownType.GeometryCollection;
                default: return WellKnownType.Invalid;
            }
        }

        /// <summary>Wraps a NetTopologySuite geometry in the matching shape class.</summary>
        internal static BaseShape FromGeometry(Geometry geometry, string id = null)
        {
            BaseShape shape;
            switch (geometry)
            {
                case NetTopologySuite.Geometries.Point _: shape = new PointShape(); break;
                case LineString _: shape = new LineShape(); break;
                case Polygon _: shape = new PolygonShape(); break;
                case MultiPoint _: shape = new MultipointShape(); break;
                case MultiLineString _: shape = new MultilineShape(); break;
                case MultiPolygon _: shape = new MultipolygonShape(); break;
                case GeometryCollection _: shape = new GeometryCollectionShape(); break;
                default: throw new ArgumentException("Unsupported geometry.", nameof(geometry));
            }

            shape.LoadGeometry(geometry);
            if (id != null)
            {
                shape.Id = id;
            }

            return shape;
        }

        internal static Coordinate[] ToCoordinates(IEnumerable<Vertex> vertices) => vertices.Select(v => new Coordinate(v.X, v.Y)).ToArray();

        internal static IEnumerable<Vertex> ToVertices(IEnumerable<Coordinate> coordinates) => coordinates.Select(c => new Vertex(c.X, c.Y));
    }

    /// <summary>Base of point shapes.</summary>
    [Serializable]
    public abstract class PointBaseShape : BaseShape
    {
    }

    /// <summary>Base of line shapes.</summary>
    [Serializable]
    public abstract class LineBaseShape : BaseShape
    {
        /// <summary>Length in the given unit (geodesic on decimal-degree maps).</summary>
        public double GetLength(GeographyUnit shapeUnit, DistanceUnit returningUnit)
        {
            var geometry = ToGeometry();
            double length = 0;
            for (var i = 0; i < geometry.NumGeometries; i++)
            {
                var coordinates = geometry.GetGeometryN(i).Coordinates;
                for (var j = 1; j < coordinates.Length; j++)
                {
                    length += Units.Distance(coordinates[j - 1], coordinates[j], shapeUnit, returningUnit);
                }
            }

            return length;
        }

        /// <summary>The part of the line between the points on it nearest to <paramref name="startPoint"/> and <paramref name="endPoint"/>.</summary>
        public LineBaseShape GetLineOnALine(PointShape startPoint, PointShape endPoint)
        {
            var geometry = ToGeometry();
            var indexed = new LengthIndexedLine(geometry);
            var start = indexed.Project(new Coordinate(startPoint.X, startPoint.Y));
            var end = indexed.Project(new Coordinate(endPoint.X, endPoint.Y));
            var part = indexed.ExtractLine(start, end);
            if (this is MultilineShape)
            {
                var result = new MultilineShape();
                for (var i = 0; i < part.NumGeometries; i++)
                {
                    result.Lines.Add(new LineShape(ToVertices(part.GetGeometryN(i).Coordinates)));
                }

                return result;
            }

            return new LineShape(ToVertices(part.Coordinates));
        }
    }

    /// <summary>Base of area shapes.</summary>
    [Serializable]
    public abstract class AreaBaseShape : BaseShape
    {
        /// <summary>Area in the given unit (approximate on decimal-degree maps).</summary>
        public double GetArea(GeographyUnit shapeUnit, AreaUnit returningUnit) => Units.Area(ToGeometry(), shapeUnit, returningUnit);

        public double GetPerimeter(GeographyUnit shapeUnit, DistanceUnit returningUnit)
        {
            var boundary = ToGeometry().Boundary;
            return boundary is MultiLineString || boundary is LineString
                ? ((LineBaseShape)FromGeometry(boundary)).GetLength(shapeUnit, returningUnit)
                : 0;
        }

        public MultipolygonShape GetConvexHull() => ToMultipolygon(ToGeometry().ConvexHull());

        public MultipolygonShape Union(AreaBaseShape targetShape) => ToMultipolygon(ToGeometry().Union(targetShape.ToGeometry()));

        public MultipolygonShape GetIntersection(AreaBaseShape targetShape) => ToMultipolygon(ToGeometry().Intersection(targetShape.ToGeometry()));

        /// <summary>Grows (or shrinks) the shape about its centre by a percentage of its size.</summary>
        public virtual void ScaleUp(double percentage)
        {
            var geometry = ToGeometry();
            var centre = geometry.Centroid.Coordinate;
            var factor = 1 + percentage / 100d;
            var scaled = NetTopologySuite.Geometries.Utilities.AffineTransformation.ScaleInstance(factor, factor, centre.X, centre.Y).Transform(geometry);
            LoadGeometry(scaled);
        }

        internal static MultipolygonShape ToMultipolygon(Geometry geometry)
        {
            var result = new MultipolygonShape();
            for (var i = 0; i < geometry.NumGeometries; i++)
            {
                if (geometry.GetGeometryN(i) is Polygon polygon)
                {
                    result.Polygons.Add((PolygonShape)FromGeometry(polygon));
                }
            }

            return result;
        }
    }

    /// <summary>A point.</summary>
    [Serializable]
    public class PointShape : PointBaseShape
    {
        public PointShape()
        {
        }

        public PointShape(double x, double y)
        {
            X = x;
            Y = y;
        }

        public PointShape(Vertex vertex)
            : this(vertex.X, vertex.Y)
        {
        }

        public PointShape(string wellKnownText) => LoadFromWellKnownData(wellKnownText);

        public PointShape(byte[] wellKnownBinary) => LoadFromWellKnownData(wellKnownBinary);

        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }

        /// <summary>
        /// The Z value is not put into the geometry, so a point's well-known text and binary leave
        /// it out, and CloneDeep, which rebuilds the copy from this geometry, returns a point whose
        /// Z is 0; ThinkGeo's own CloneDeep copies the point with its Z.
        /// </summary>
        internal override Geometry ToGeometry() => Factory.CreatePoint(new Coordinate(X, Y));

        internal override void LoadGeometry(Geometry geometry)
        {
            var point = (NetTopologySuite.Geometries.Point)geometry;
            X = point.X;
            Y = point.Y;
        }
    }

    /// <summary>Several points.</summary>
    [Serializable]
    public class MultipointShape : PointBaseShape
    {
        public MultipointShape()
        {
        }

        public MultipointShape(IEnumerable<PointShape> points)
        {
            foreach (var point in points)
            {
                Points.Add(point);
            }
        }

        public MultipointShape(string wellKnownText) => LoadFromWellKnownData(wellKnownText);

        public Collection<PointShape> Points { get; } = new Collection<PointShape>();

        /// <summary>The convex hull of the points; throws when they don't enclose an area (too few or in a line).</summary>
        public RingShape ConvexHull()
        {
            var hull = ToGeometry().ConvexHull() as Polygon ?? throw new InvalidOperationException("The points have no area to enclose.");
            return new RingShape(ToVertices(hull.ExteriorRing.Coordinates));
        }

        internal override Geometry ToGeometry() => Factory.CreateMultiPoint(Points.Select(p => Factory.CreatePoint(new Coordinate(p.X, p.Y))).ToArray());

        internal override void LoadGeometry(Geometry geometry)
        {
            Points.Clear();
            foreach (var c in geometry.Coordinates)
            {
                Points.Add(new PointShape(c.X, c.Y));
            }
        }
    }

    /// <summary>A line through vertices.</summary>
    [Serializable]
    public class LineShape : LineBaseShape
    {
        public LineShape()
        {
        }

        public LineShape(IEnumerable<Vertex> points)
        {
            foreach (var vertex in points)
            {
                Vertices.Add(vertex);
            }
        }

        public LineShape(string wellKnownText) => LoadFromWellKnownData(wellKnownText);

        public LineShape(byte[] wellKnownBinary) => LoadFromWellKnownData(wellKnownBinary);

        public Collection<Vertex> Vertices { get; } = new Collection<Vertex>();

        internal override Geometry ToGeometry() => Factory.CreateLineString(ToCoordinates(Vertices));

        internal override void LoadGeometry(Geometry geometry)
        {
            Vertices.Clear();
            foreach (var v in ToVertices(geometry.Coordinates))
            {
                Vertices.Add(v);
            }
        }
    }

    /// <summary>Several lines.</summary>
    [Serializable]
    public class MultilineShape : LineBaseShape
    {
        public MultilineShape()
        {
        }

        public MultilineShape(IEnumerable<LineShape> lines)
        {
            foreach (var line in lines)
            {
                Lines.Add(line);
            }
        }

        public MultilineShape(string wellKnownText) => LoadFromWellKnownData(wellKnownText);

        public MultilineShape(byte[] wellKnownBinary) => LoadFromWellKnownData(wellKnownBinary);

        public Collection<LineShape> Lines { get; } = new Collection<LineShape>();

        internal override Geometry ToGeometry() => Factory.CreateMultiLineString(Lines.Select(l => (LineString)l.ToGeometry()).ToArray());

        internal override void LoadGeometry(Geometry geometry)
        {
            Lines.Clear();
            for (var i = 0; i < geometry.NumGeometries; i++)
            {
                Lines.Add(new LineShape(ToVertices(geometry.GetGeometryN(i).Coordinates)));
            }
        }
    }

    /// <summary>A closed ring of vertices.</summary>
    [Serializable]
    public class RingShape : AreaBaseShape
    {
        public RingShape()
        {
        }

        public RingShape(IEnumerable<Vertex> points)
        {
            foreach (var vertex in points)
            {
                Vertices.Add(vertex);
            }
        }

        public Collection<Vertex> Vertices { get; } = new Collection<Vertex>();

        internal LinearRing ToRing()
        {
            var coordinates = ToCoordinates(Vertices).ToList();
            if (coordinates.Count > 0 && !coordinates[0].Equals2D(coordinates[coordinates.Count - 1]))
            {
                coordinates.Add(coordinates[0].Copy());
            }

            return Factory.CreateLinearRing(coordinates.ToArray());
        }

        internal override Geometry ToGeometry() => Factory.CreatePolygon(ToRing());

        internal override void LoadGeometry(Geometry geometry)
        {
            Vertices.Clear();
            var ring = geometry is Polygon polygon ? polygon.ExteriorRing : geometry;
            foreach (var v in ToVertices(ring.Coordinates))
            {
                Vertices.Add(v);
            }
        }
    }

    /// <summary>A polygon with an outer ring and inner rings.</summary>
    [Serializable]
    public class PolygonShape : AreaBaseShape
    {
        public PolygonShape()
        {
        }

        public PolygonShape(RingShape outerRing)
        {
            OuterRing = outerRing;
        }

        public PolygonShape(string wellKnownText) => LoadFromWellKnownData(wellKnownText);

        public PolygonShape(byte[] wellKnownBinary) => LoadFromWellKnownData(wellKnownBinary);

        public RingShape OuterRing { get; set; } = new RingShape();

        public Collection<RingShape> InnerRings { get; } = new Collection<RingShape>();

        internal override Geometry ToGeometry() => Factory.CreatePolygon(OuterRing.ToRing(), InnerRings.Select(r => r.ToRing()).ToArray());

        internal override void LoadGeometry(Geometry geometry)
        {
            var polygon = (Polygon)geometry;
            OuterRing = new RingShape(ToVertices(polygon.ExteriorRing.Coordinates));
            InnerRings.Clear();
            foreach (var hole in polygon.InteriorRings)
            {
                InnerRings.Add(new RingShape(ToVertices(hole.Coordinates)));
            }
        }
    }

    /// <summary>Several polygons.</summary>
    [Serializable]
    public class MultipolygonShape : AreaBaseShape
    {
        public MultipolygonShape()
        {
        }

        public MultipolygonShape(IEnumerable<PolygonShape> polygons)
        {
            foreach (var polygon in polygons)
            {
                Polygons.Add(polygon);
            }
        }

        public MultipolygonShape(string wellKnownText) => LoadFromWellKnownData(wellKnownText);

        public MultipolygonShape(byte[] wellKnownBinary) => LoadFromWellKnownData(wellKnownBinary);

        public Collection<PolygonShape> Polygons { get; } = new Collection<PolygonShape>();

        internal override Geometry ToGeometry() => Factory.CreateMultiPolygon(Polygons.Select(p => (Polygon)p.ToGeometry()).ToArray());

        internal override void LoadGeometry(Geometry geometry)
        {
            Polygons.Clear();
            for (var i = 0; i < geometry.NumGeometries; i++)
            {
                var polygon = new PolygonShape();
                polygon.LoadGeometry(geometry.GetGeometryN(i));
                Polygons.Add(polygon);
            }
        }
    }

    /// <summary>An axis-aligned rectangle given by its upper-left and lower-right corners.</summary>
    [Serializable]
    public class RectangleShape : AreaBaseShape
    {
        public RectangleShape()
        {
        }

        public RectangleShape(double minX, double maxY, double maxX, double minY)
        {
            UpperLeftPoint = new PointShape(minX, maxY);
            LowerRightPoint = new PointShape(maxX, minY);
        }

        public RectangleShape(PointShape upperLeftPoint, PointShape lowerRightPoint)
            : this(upperLeftPoint.X, upperLeftPoint.Y, lowerRightPoint.X, lowerRightPoint.Y)
        {
        }

        public RectangleShape(string wellKnownText) => LoadFromWellKnownData(wellKnownText);

        public RectangleShape(byte[] wellKnownBinary) => LoadFromWellKnownData(wellKnownBinary);

        public PointShape UpperLeftPoint { get; set; } = new PointShape();

        public PointShape LowerRightPoint { get; set; } = new PointShape();

        public PointShape UpperRightPoint => new PointShape(LowerRightPoint.X, UpperLeftPoint.Y);

        public PointShape LowerLeftPoint => new PointShape(UpperLeftPoint.X, LowerRightPoint.Y);

        public double Width => LowerRightPoint.X - UpperLeftPoint.X;

        public double Height => UpperLeftPoint.Y - LowerRightPoint.Y;

        public override RectangleShape GetBoundingBox() => new RectangleShape(UpperLeftPoint.X, UpperLeftPoint.Y, LowerRightPoint.X, LowerRightPoint.Y);

        public override PointShape GetCenterPoint() => new PointShape((UpperLeftPoint.X + LowerRightPoint.X) / 2, (UpperLeftPoint.Y + LowerRightPoint.Y) / 2);

        /// <summary>Grows the rectangle to include another one.</summary>
        public void ExpandToInclude(RectangleShape targetShape)
        {
            var envelope = ToEnvelope();
            envelope.ExpandToInclude(targetShape.ToEnvelope());
            LoadEnvelope(envelope);
        }

        public void ExpandToInclude(BaseShape targetShape) => ExpandToInclude(targetShape.GetBoundingBox());

        /// <summary>Grows the rectangle about its centre by a percentage of its width and height.</summary>
        public override void ScaleUp(double percentage)
        {
            var dx = Width * percentage / 200d;
            var dy = Height * percentage / 200d;
            UpperLeftPoint = new PointShape(UpperLeftPoint.X - dx, UpperLeftPoint.Y + dy);
            LowerRightPoint = new PointShape(LowerRightPoint.X + dx, LowerRightPoint.Y - dy);
        }

        public PolygonShape ToPolygon() => (PolygonShape)FromGeometry(ToGeometry());

        internal Envelope ToEnvelope() => new Envelope(UpperLeftPoint.X, LowerRightPoint.X, LowerRightPoint.Y, UpperLeftPoint.Y);

        internal static RectangleShape FromEnvelope(Envelope envelope)
        {
            var rectangle = new RectangleShape();
            rectangle.LoadEnvelope(envelope);
            return rectangle;
        }

        private void LoadEnvelope(Envelope envelope)
        {
            UpperLeftPoint = new PointShape(envelope.MinX, envelope.MaxY);
            LowerRightPoint = new PointShape(envelope.MaxX, envelope.MinY);
        }

        internal override Geometry ToGeometry() => Factory.ToGeometry(ToEnvelope()) is Polygon polygon ? polygon : Factory.CreatePolygon(ToCoordinates(new[]
        {
            new Vertex(UpperLeftPoint.X, UpperLeftPoint.Y), new Vertex(LowerRightPoint.X, UpperLeftPoint.Y),
            new Vertex(LowerRightPoint.X, LowerRightPoint.Y), new Vertex(UpperLeftPoint.X, LowerRightPoint.Y),
            new Vertex(UpperLeftPoint.X, UpperLeftPoint.Y)
        }));

        internal override void LoadGeometry(Geometry geometry) => LoadEnvelope(geometry.EnvelopeInternal);
    }

    /// <summary>A collection of shapes of any kind.</summary>
    [Serializable]
    public class GeometryCollectionShape : BaseShape
    {
        public GeometryCollectionShape()
        {
        }

        public GeometryCollectionShape(IEnumerable<BaseShape> shapes)
        {
            foreach (var shape in shapes)
            {
                Shapes.Add(shape);
            }
        }

        public GeometryCollectionShape(string wellKnownText) => LoadFromWellKnownData(wellKnownText);

        public Collection<BaseShape> Shapes { get; } = new Collection<BaseShape>();

        internal override Geometry ToGeometry() => Factory.CreateGeometryCollection(Shapes.Select(s => s.ToGeometry()).ToArray());

        internal override void LoadGeometry(Geometry geometry)
        {
            Shapes.Clear();
            for (var i = 0; i < geometry.NumGeometries; i++)
            {
                Shapes.Add(FromGeometry(geometry.GetGeometryN(i)));
            }
        }
    }

    /// <summary>Unit conversions for distances and areas.</summary>
    internal static class Units
    {
        private const double EarthRadius = 6371008.8;

        /// <summary>Metres in one unit.</summary>
        internal static double Metres(DistanceUnit unit)
        {
            switch (unit)
            {
                case DistanceUnit.Feet: return 0.3048;
                case DistanceUnit.Kilometer: return 1000;
                case DistanceUnit.Mile: return 1609.344;
                case DistanceUnit.UsSurveyFeet: return 1200d / 3937d;
                case DistanceUnit.Yard: return 0.9144;
                case DistanceUnit.NauticalMile: return 1852;
                case DistanceUnit.Inch: return 0.0254;
                case DistanceUnit.Link: return 0.201168;
                case DistanceUnit.Chain: return 20.1168;
                case DistanceUnit.Pole:
                case DistanceUnit.Rod: return 5.0292;
                case DistanceUnit.Furlong: return 201.168;
                case DistanceUnit.Vara: return 0.835905;
                case DistanceUnit.Arpent: return 58.47;
                case DistanceUnit.Centimeter: return 0.01;
                case DistanceUnit.Millimeter: return 0.001;
                case DistanceUnit.Decimeter: return 0.1;
                default: return 1;
            }
        }

        internal static double Distance(Coordinate a, Coordinate b, GeographyUnit shapeUnit, DistanceUnit unit)
        {
            double metres;
            if (shapeUnit == GeographyUnit.DecimalDegree)
            {
                var lat1 = a.Y * Math.PI / 180;
                var lat2 = b.Y * Math.PI / 180;
                var dLat = lat2 - lat1;
                var dLon = (b.X - a.X) * Math.PI / 180;
                var h = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
                metres = 2 * EarthRadius * Math.Asin(Math.Min(1, Math.Sqrt(h)));
            }
            else
            {
                metres = a.Distance(b) * (shapeUnit == GeographyUnit.Feet ? 0.3048 : 1);
            }

            return metres / Metres(unit);
        }

        /// <summary>A distance in map units (decimal degrees are taken at about 111 km each).</summary>
        internal static double ToShapeUnits(double distance, GeographyUnit shapeUnit, DistanceUnit unit)
        {
            var metres = distance * Metres(unit);
            switch (shapeUnit)
            {
                case GeographyUnit.DecimalDegree: return metres / (EarthRadius * Math.PI / 180);
                case GeographyUnit.Feet: return metres / 0.3048;
                default: return metres;
            }
        }

        internal static double Area(Geometry geometry, GeographyUnit shapeUnit, AreaUnit unit)
        {
            var area = geometry.Area;
            if (shapeUnit == GeographyUnit.DecimalDegree)
            {
                var metresPerDegree = EarthRadius * Math.PI / 180;
                area *= metresPerDegree * metresPerDegree * Math.Cos(geometry.Centroid.Y * Math.PI / 180);
            }
            else if (shapeUnit == GeographyUnit.Feet)
            {
                area *= 0.3048 * 0.3048;
            }

            switch (unit)
            {
                case AreaUnit.SquareFeet: return area / (0.3048 * 0.3048);
                case AreaUnit.SquareKilometers: return area / 1e6;
                case AreaUnit.SquareMiles: return area / (1609.344 * 1609.344);
                case AreaUnit.Acres: return area / 4046.8564224;
                case AreaUnit.Hectares: return area / 1e4;
                case AreaUnit.SquareYards: return area / (0.9144 * 0.9144);
                case AreaUnit.SquareUsSurveyFeet: return area / Math.Pow(1200d / 3937d, 2);
                default: return area;
            }
        }
    }
}
