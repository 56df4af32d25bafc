// Replacement for the ThinkGeo GIS library, written for this project from its callers: projections (EPSG codes, proj4 strings) on ProjNET.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using NetTopologySuite.Geometries;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;

namespace ThinkGeo.Core
{
    /// <summary>A coordinate system given by an EPSG code or a proj4 string.</summary>
    [Serializable]
    public class Projection
    {
        private const string Wgs84 = "+proj=longlat +ellps=WGS84 +datum=WGS84 +no_defs";

        /// <summary>
        /// Only these codes and the WGS84 UTM zones handled in GetProjStringByEpsgSrid resolve, and
        /// any other code throws ArgumentException. ThinkGeo instead looks codes up in a full EPSG
        /// table.
        /// </summary>
        private static readonly Dictionary<int, string> Known = new Dictionary<int, string>
        {
            { 4326, Wgs84 },
            { 4258, "+proj=longlat +ellps=GRS80 +towgs84=0,0,0,0,0,0,0 +no_defs" },
            { 4277, "+proj=longlat +ellps=airy +towgs84=446.448,-125.157,542.06,0.15,0.247,0.842,-20.489 +no_defs" },
            { 27700, "+proj=tmerc +lat_0=49 +lon_0=-2 +k=0.9996012717 +x_0=400000 +y_0=-100000 +ellps=airy +towgs84=446.448,-125.157,542.06,0.15,0.247,0.842,-20.489 +units=m +no_defs" },
            { 29902, "+proj=tmerc +lat_0=53.5 +lon_0=-8 +k=1.000035 +x_0=200000 +y_0=250000 +ellps=mod_airy +towgs84=482.5,-130.6,564.6,-1.042,-0.214,-0.631,8.15 +units=m +no_defs" },
            { 29903, "+proj=tmerc +lat_0=53.5 +lon_0=-8 +k=1.000035 +x_0=200000 +y_0=250000 +ellps=mod_airy +towgs84=482.5,-130.6,564.6,-1.042,-0.214,-0.631,8.15 +units=m +no_defs" },
            { 2157, "+proj=tmerc +lat_0=53.5 +lon_0=-8 +k=0.99982 +x_0=600000 +y_0=750000 +ellps=GRS80 +towgs84=0,0,0,0,0,0,0 +units=m +no_defs" },
            { 3857, "+proj=merc +a=6378137 +b=6378137 +lat_ts=0.0 +lon_0=0.0 +x_0=0.0 +y_0=0 +k=1.0 +units=m +nadgrids=@null +wktext +no_defs" },
            { 900913, "+proj=merc +a=6378137 +b=6378137 +lat_ts=0.0 +lon_0=0.0 +x_0=0.0 +y_0=0 +k=1.0 +units=m +nadgrids=@null +wktext +no_defs" },
            { 3395, "+proj=merc +lon_0=0 +k=1 +x_0=0 +y_0=0 +datum=WGS84 +units=m +no_defs" }
        };

        public Projection()
            : this(Wgs84)
        {
        }

        public Projection(int srid)
            : this(GetProjStringByEpsgSrid(srid))
        {
        }

        public Projection(string projString)
        {
            ProjString = projString;
        }

        public string ProjString { get; set; }

        public static string GetWgs84ProjString() => Wgs84;

        public static string GetSphericalMercatorProjString() => Known[3857];

        public static string GetBritishNationalGridProjString() => Known[27700];

        /// <summary>The proj4 string of an EPSG code (the common ones, WGS84 UTM zones included).</summary>
        public static string GetProjStringByEpsgSrid(int srid)
        {
            if (Known.TryGetValue(srid, out var projString))
            {
                return projString;
            }

            if ((srid > 32600 && srid <= 32660) || (srid > 32700 && srid <= 32760))
            {
                return $"+proj=utm +zone={srid % 100}{(srid > 32700 ? " +south" : string.Empty)} +datum=WGS84 +units=m +no_defs";
            }

            throw new ArgumentException($"EPSG:{srid} is not known.", nameof(srid));
        }

        public override string ToString() => ProjString;
    }

    /// <summary>Converts shapes and features between an internal and an external projection.</summary>
    public class ProjectionConverter
    {
        private Func<double, double, double[]> toExternal;
        private Func<double, double, double[]> toInternal;

        public ProjectionConverter()
        {
        }

        public ProjectionConverter(int internalSrid, int externalSrid)
            : this(new Projection(internalSrid), new Projection(externalSrid))
        {
        }

        public ProjectionConverter(string internalProjString, string externalProjString)
            : this(new Projection(internalProjString), new Projection(externalProjString))
        {
        }

        public ProjectionConverter(Projection internalProjection, Projection externalProjection)
        {
            InternalProjection = internalProjection;
            ExternalProjection = externalProjection;
        }

        public Projection InternalProjection { get; set; }

        public Projection ExternalProjection { get; set; }

        public bool IsOpen { get; private set; }

        public void Open()
        {
            toExternal = Proj4.Transform(InternalProjection.ProjString, ExternalProjection.ProjString);
            toInternal = Proj4.Transform(ExternalProjection.ProjString, InternalProjection.ProjString);
            IsOpen = true;
        }

        public void Close()
        {
            IsOpen = false;
        }

        public Vertex ConvertToExternalProjection(double x, double y) => Convert(x, y, Forward);

        public Vertex ConvertToInternalProjection(double x, double y) => Convert(x, y, Inverse);

        public Feature ConvertToExternalProjection(Feature feature) => Convert(feature, Forward);

        public Feature ConvertToInternalProjection(Feature feature) => Convert(feature, Inverse);

        public BaseShape ConvertToExternalProjection(BaseShape shape) => Convert(shape, Forward);

        public BaseShape ConvertToInternalProjection(BaseShape shape) => Convert(shape, Inverse);

        public RectangleShape ConvertToExternalProjection(RectangleShape rectangle) => Convert(rectangle.ToPolygon(), Forward).GetBoundingBox();

        public RectangleShape ConvertToInternalProjection(RectangleShape rectangle) => Convert(rectangle.ToPolygon(), Inverse).GetBoundingBox();

        private Func<double, double, double[]> Forward => toExternal ?? throw new InvalidOperationException("The projection converter is not open.");

        private Func<double, double, double[]> Inverse => toInternal ?? throw new InvalidOperationException("The projection converter is not open.");

        private static Vertex Convert(double x, double y, Func<double, double, double[]> transform)
        {
            var result = transform(x, y);
            return new Vertex(result[0], result[1]);
        }

        private static Feature Convert(Feature feature, Func<double, double, double[]> transform)
        {
            var shape = feature.GetShape();
            var converted = shape == null ? null : Convert(shape, transform).GetWellKnownBinary();
            return new Feature(converted, feature.Id, feature.ColumnValues) { Tag = feature.Tag };
        }

        private static BaseShape Convert(BaseShape shape, Func<double, double, double[]> transform)
        {
            var geometry = shape.ToGeometry().Copy();
            geometry.Apply(new CoordinateFilter(transform));
            geometry.GeometryChanged();
            return BaseShape.FromGeometry(geometry, shape.Id);
        }

        private class CoordinateFilter : IEntireCoordinateSequenceFilter
        {
            private readonly Func<double, double, double[]> transform;

            public CoordinateFilter(Func<double, double, double[]> transform)
            {
                this.transform = transform;
            }

            public bool Done => false;

            public bool GeometryChanged => true;

            public void Filter(CoordinateSequence seq)
            {
                for (var i = 0; i < seq.Count; i++)
                {
                    var result = transform(seq.GetX(i), seq.GetY(i));
                    seq.SetX(i, result[0]);
                    seq.SetY(i, result[1]);
                }
            }
        }
    }

    /// <summary>Turns proj4 strings into ProjNET coordinate systems (spherical web Mercator is done here, on WGS84).</summary>
    internal static class Proj4
    {
        private const double EarthRadius = 6378137;

        private static readonly Dictionary<string, double[]> Ellipsoids = new Dictionary<string, double[]>
        {
            { "WGS84", new[] { 6378137, 298.257223563 } },
            { "GRS80", new[] { 6378137, 298.257222101 } },
            { "airy", new[] { 6377563.396, 299.3249646 } },
            { "mod_airy", new[] { 6377340.189, 299.3249646 } },
            { "intl", new[] { 6378388, 297.0 } },
            { "bessel", new[] { 6377397.155, 299.1528128 } },
            { "clrk66", new[] { 6378206.4, 294.9786982 } },
            { "clrk80", new[] { 6378249.145, 293.465 } }
        };

        /// <summary>A function from source to target coordinates.</summary>
        internal static Func<double, double, double[]> Transform(string source, string target)
        {
            var from = Parse(source);
            var to = Parse(target);
            var fromWebMercator = IsWebMercator(from);
            var toWebMercator = IsWebMercator(to);
            var fromSystem = fromWebMercator ? GeographicCoordinateSystem.WGS84 : Create(from);
            var toSystem = toWebMercator ? GeographicCoordinateSystem.WGS84 : Create(to);
            var math = new CoordinateTransformationFactory().CreateFromCoordinateSystems(fromSystem, toSystem).MathTransform;
            return (x, y) =>
            {
                if (fromWebMercator)
                {
                    var lon = x / EarthRadius * 180 / Math.PI;
                    var lat = (2 * Math.Atan(Math.Exp(y / EarthRadius)) - Math.PI / 2) * 180 / Math.PI;
                    x = lon;
                    y = lat;
                }

                var point = math.Transform(new[] { x, y });
                if (toWebMercator)
                {
                    // Latitudes are clamped to plus or minus 85.0511287798 degrees, so y never
                    // passes about 20037508.34 (6378137 times pi). In proj4, y grows without bound
                    // toward the pole instead.
                    var lat = Math.Max(-85.0511287798, Math.Min(85.0511287798, point[1])) * Math.PI / 180;
                    point = new[] { point[0] * Math.PI / 180 * EarthRadius, EarthRadius * Math.Log(Math.Tan(Math.PI / 4 + lat / 2)) };
                }

                return point;
            };
        }

        private static Dictionary<string, string> Parse(string projString)
        {
            var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var part in (projString ?? string.Empty).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var text = part.TrimStart('+');
                var equals = text.IndexOf('=');
                values[equals < 0 ? text : text.Substring(0, equals)] = equals < 0 ? string.Empty : text.Substring(equals + 1);
            }

            if (!values.ContainsKey("proj"))
            {
                throw new ArgumentException($"Not a proj4 string: {projString}");
            }

            return values;
        }

        /// <summary>
        /// Any merc string with equal a and b counts as web Mercator. Transform then replaces it
        /// with geographic WGS84 plus fixed sphere formulas of radius 6378137, so its a, lon_0,
        /// x_0, y_0 and k are never read, whereas proj4 would apply them.
        /// </summary>
        private static bool IsWebMercator(Dictionary<string, string> p)
            => p["proj"] == "merc" && p.TryGetValue("a", out var a) && p.TryGetValue("b", out var b) && Number(a) == Number(b);

        private static double Number(string text) => double.Parse(text, CultureInfo.InvariantCulture);

        private static double Get(Dictionary<string, string> p, string key, double fallback) => p.TryGetValue(key, out var value) ? Number(value) : fallback;

        private static string N(double value) => value.ToString("R", CultureInfo.InvariantCulture);

        private static CoordinateSystem Create(Dictionary<string, string> p)
        {
            var system = new CoordinateSystemFactory().CreateFromWkt(ToWkt(p));
            return system;
        }

        /// <summary>Writes the proj4 parameters as OGC WKT for ProjNET.</summary>
        private static string ToWkt(Dictionary<string, string> p)
        {
            double[] ellipsoid;
            string towgs84 = null;
            p.TryGetValue("datum", out var datum);
            if (datum == "WGS84" || datum == "NAD83")
            {
                ellipsoid = Ellipsoids[datum == "WGS84" ? "WGS84" : "GRS80"];
                towgs84 = "0,0,0,0,0,0,0";
            }
            else if (datum == "OSGB36")
            {
                ellipsoid = Ellipsoids["airy"];
                towgs84 = "446.448,-125.157,542.06,0.15,0.247,0.842,-20.489";
            }
            else if (p.TryGetValue("ellps", out var name) && Ellipsoids.TryGetValue(name, out var known))
            {
                ellipsoid = known;
            }
            else if (p.ContainsKey("a"))
            {
                var a = Get(p, "a", 6378137);
                var b = Get(p, "b", a);
                ellipsoid = new[] { a, p.ContainsKey("rf") ? Get(p, "rf", 0) : a == b ? 0 : a / (a - b) };
            }
            else
            {
                // A datum other than WGS84, NAD83 or OSGB36 is not read here. An ellps name
                // missing from Ellipsoids, with no a given, falls back to WGS84, whereas proj4
                // would use its own datum list or reject the unknown name.
                ellipsoid = Ellipsoids["WGS84"];
            }

            if (p.TryGetValue("towgs84", out var shift))
            {
                towgs84 = shift;
            }

            towgs84 = towgs84 ?? "0,0,0,0,0,0,0";
            var shiftParts = towgs84.Split(',').Concat(Enumerable.Repeat("0", 7)).Take(7);
            var geogcs = $"GEOGCS[\"geographic\",DATUM[\"datum\",SPHEROID[\"ellipsoid\",{N(ellipsoid[0])},{N(ellipsoid[1])}],TOWGS84[{string.Join(",", shiftParts)}]]," +
                         "PRIMEM[\"Greenwich\",0],UNIT[\"degree\",0.0174532925199433]]";
            var proj = p["proj"];
            if (proj == "longlat" || proj == "latlong" || proj == "lonlat" || proj == "latlon")
            {
                return geogcs;
            }

            // Only ft, us-ft and km are recognised as units. Any other units value, such as mi or
            // yd, is taken as metres, though proj4 knows those names.
            var unit = p.TryGetValue("to_meter", out var toMeter) ? Number(toMeter) : p.TryGetValue("units", out var units) ? (units == "ft" ? 0.3048 : units == "us-ft" ? 1200d / 3937d : units == "km" ? 1000 : 1) : 1;
            var x0 = Get(p, "x_0", 0) / unit;
            var y0 = Get(p, "y_0", 0) / unit;
            string projection;
            var parameters = new List<string>();
            switch (proj)
            {
                case "tmerc":
                case "utm":
                    projection = "Transverse_Mercator";
                    if (proj == "utm")
                    {
                        var zone = Get(p, "zone", 30);
                        parameters.Add($"PARAMETER[\"latitude_of_origin\",0],PARAMETER[\"central_meridian\",{N(zone * 6 - 183)}],PARAMETER[\"scale_factor\",0.9996]");
                        x0 = 500000 / unit;
                        y0 = (p.ContainsKey("south") ? 10000000 : 0) / unit;
                    }
                    else
                    {
                        parameters.Add($"PARAMETER[\"latitude_of_origin\",{N(Get(p, "lat_0", 0))}],PARAMETER[\"central_meridian\",{N(Get(p, "lon_0", 0))}],PARAMETER[\"scale_factor\",{N(Get(p, "k", Get(p, "k_0", 1)))}]");
                    }

                    break;
                case "merc":
                    projection = "Mercator_1SP";
                    parameters.Add($"PARAMETER[\"latitude_of_origin\",{N(Get(p, "lat_ts", 0))}],PARAMETER[\"central_meridian\",{N(Get(p, "lon_0", 0))}],PARAMETER[\"scale_factor\",{N(Get(p, "k", 1))}]");
                    break;
                case "lcc":
                    projection = "Lambert_Conformal_Conic_2SP";
                    parameters.Add($"PARAMETER[\"standard_parallel_1\",{N(Get(p, "lat_1", 0))}],PARAMETER[\"standard_parallel_2\",{N(Get(p, "lat_2", Get(p, "lat_1", 0)))}]," +
                                   $"PARAMETER[\"latitude_of_origin\",{N(Get(p, "lat_0", 0))}],PARAMETER[\"central_meridian\",{N(Get(p, "lon_0", 0))}]");
                    break;
                default:
                    // Only longlat (and its three other spellings), tmerc, utm, merc and lcc are
                    // written as WKT. Any other proj name, such as aea or stere, throws here,
                    // though proj4 supports it.
                    throw new NotSupportedException($"The proj4 projection '{proj}' is not supported.");
            }

            return $"PROJCS[\"projected\",{geogcs},PROJECTION[\"{projection}\"],{string.Join(",", parameters)}," +
                   $"PARAMETER[\"false_easting\",{N(x0)}],PARAMETER[\"false_northing\",{N(y0)}],UNIT[\"unit\",{N(unit)}]]";
        }
    }
}
