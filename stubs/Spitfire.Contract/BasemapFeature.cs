// Replacement for the Spitfire engine's contract, written for this project from its callers.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Basemap.IO.Contract.GMLRoad;
using PointMap.Geometry;

namespace Spitfire.Contract
{
    /// <summary>A road link as the engine routes over it: geometry as WKT, length in metres, speeds per mode and direction.</summary>
    public class BasemapFeature
    {
        private static readonly Regex NumberPattern = new Regex(@"-?\d+(\.\d+)?([eE][-+]?\d+)?", RegexOptions.Compiled);
        private string _location;
        private List<BasemapPoint> _vertices;

        public string RoadLinkId { get; set; }
        public string Name { get; set; }
        public string Number { get; set; }
        public int Code { get; set; }
        public RoadTypes Type { get; set; }
        public RoadDirection Direction { get; set; }
        public List<LinkRestriction> Restrictions { get; set; }
        public double Length { get; set; }
        public double CarSpeed { get; set; }
        public double ReverseCarSpeed { get; set; }
        public double CycleSpeed { get; set; }
        public double ReverseCycleSpeed { get; set; }
        public double WalkSpeed { get; set; }
        public double ReverseWalkSpeed { get; set; }
        public double Car2 { get; set; }
        public double RevCar2 { get; set; }
        public double Car3 { get; set; }
        public double RevCar3 { get; set; }
        public double Car4 { get; set; }
        public double RevCar4 { get; set; }
        public double Car5 { get; set; }
        public double RevCar5 { get; set; }
        public double Car6 { get; set; }
        public double RevCar6 { get; set; }

        /// <summary>The line as WKT, e.g. LINESTRING (0 0, 10 0).</summary>
        public string Location
        {
            get => _location;
            set
            {
                _location = value;
                _vertices = null;
            }
        }

        /// <summary>The points of <see cref="Location"/> in order (all parts of a multi-line joined).</summary>
        public List<BasemapPoint> Vertices => _vertices ??= ParseVertices(_location);

        /// <summary>A copy with every speed turned from km/h into m/s (36 km/h gives 10 m/s).</summary>
        public BasemapFeature ConvertSpeedsFromKmHtoMs()
        {
            const double f = 1 / 3.6;
            var copy = (BasemapFeature)MemberwiseClone();
            copy.CarSpeed *= f; copy.ReverseCarSpeed *= f;
            copy.CycleSpeed *= f; copy.ReverseCycleSpeed *= f;
            copy.WalkSpeed *= f; copy.ReverseWalkSpeed *= f;
            copy.Car2 *= f; copy.RevCar2 *= f;
            copy.Car3 *= f; copy.RevCar3 *= f;
            copy.Car4 *= f; copy.RevCar4 *= f;
            copy.Car5 *= f; copy.RevCar5 *= f;
            copy.Car6 *= f; copy.RevCar6 *= f;
            return copy;
        }

        private static List<BasemapPoint> ParseVertices(string wkt)
        {
            var points = new List<BasemapPoint>();
            if (string.IsNullOrEmpty(wkt))
            {
                return points;
            }
            // Each vertex is "x y" (a Z or M value, when present, follows and is skipped).
            foreach (var vertex in wkt.Split(',', '(', ')'))
            {
                var numbers = NumberPattern.Matches(vertex).Cast<Match>().Select(m => double.Parse(m.Value, CultureInfo.InvariantCulture)).ToList();
                if (numbers.Count >= 2)
                {
                    points.Add(new BasemapPoint(numbers[0], numbers[1]));
                }
            }
            return points;
        }
    }
}
