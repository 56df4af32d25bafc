// Replacement for the ThinkGeo GIS library, written for this project from its callers: grid interpolation (inverse distance weighting) and isolines/bands on NetTopologySuite.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Linemerge;
using NetTopologySuite.Operation.Union;

namespace ThinkGeo.Core
{
    /// <summary>A grid over an extent with square cells, and the known values it is interpolated from.</summary>
    public class GridDefinition
    {
        public GridDefinition(RectangleShape gridExtent, double cellSize, double noDataValue, Dictionary<PointShape, double> dataPoints)
        {
            GridExtent = gridExtent;
            CellSize = cellSize;
            NoDataValue = noDataValue;
            DataPoints = dataPoints ?? new Dictionary<PointShape, double>();
        }

        public RectangleShape GridExtent { get; set; }

        public double CellSize { get; set; }

        public double NoDataValue { get; set; }

        public Dictionary<PointShape, double> DataPoints { get; }
    }

    /// <summary>One grid cell: its centre and value.</summary>
    public struct GridCell
    {
        public GridCell(double centerX, double centerY, double value)
        {
            CenterX = centerX;
            CenterY = centerY;
            Value = value;
        }

        public double CenterX { get; }

        public double CenterY { get; }

        public double Value { get; }
    }

    /// <summary>Works out a cell's value from the known points (NaN when none is in reach).</summary>
    public abstract class GridInterpolationModel
    {
        public abstract double Interpolate(double x, double y, IList<KeyValuePair<PointShape, double>> nearbyPoints);

        /// <summary>How far from a cell known points count; infinite when any distance does.</summary>
        public virtual double SearchRadius { get; set; } = double.PositiveInfinity;
    }

    /// <summary>Inverse distance weighting: the mean of the known values within the search radius, weighted by 1/d^power.</summary>
    public class InverseDistanceWeightedGridInterpolationModel : GridInterpolationModel
    {
        public InverseDistanceWeightedGridInterpolationModel()
            : this(2, double.PositiveInfinity)
        {
        }

        public InverseDistanceWeightedGridInterpolationModel(double power, double searchRadius)
        {
            Power = power;
            SearchRadius = searchRadius;
        }

        public double Power { get; set; }

        public override double Interpolate(double x, double y, IList<KeyValuePair<PointShape, double>> nearbyPoints)
        {
            double weights = 0;
            double sum = 0;
            foreach (var point in nearbyPoints)
            {
                var dx = point.Key.X - x;
                var dy = point.Key.Y - y;
                var distance = Math.Sqrt(dx * dx + dy * dy);
                if (distance > SearchRadius)
                {
                    continue;
                }

                if (distance == 0)
                {
                    return point.Value;
                }

                var weight = 1 / Math.Pow(distance, Power);
                weights += weight;
                sum += weight * point.Value;
            }

            return weights == 0 ? double.NaN : sum / weights;
        }
    }

    /// <summary>Builds grids.</summary>
    public static class GridFeatureSource
    {
        /// <summary>
        /// The grid of cells (rows from the top) with interpolated values; cells with no known point in reach get NaN.
        /// A cell size that is not positive gives a grid of no cells, which the isoline step refuses.
        /// </summary>
        public static GridCell[,] GenerateGridMatrix(GridDefinition gridDefinition, GridInterpolationModel gridInterpolationModel)
        {
            var extent = gridDefinition.GridExtent;
            var cellSize = gridDefinition.CellSize;
            if (cellSize <= 0)
            {
                return new GridCell[0, 0];
            }

            var columns = Math.Max(1, (int)Math.Ceiling(extent.Width / cellSize));
            var rows = Math.Max(1, (int)Math.Ceiling(extent.Height / cellSize));
            var points = gridDefinition.DataPoints.Where(p => p.Value != gridDefinition.NoDataValue).ToList();
            var radius = gridInterpolationModel.SearchRadius;
            var bucketSize = double.IsInfinity(radius) || radius <= 0 ? 0 : radius;
            var buckets = new Dictionary<(long, long), List<KeyValuePair<PointShape, double>>>();
            if (bucketSize > 0)
            {
                foreach (var point in points)
                {
                    var key = ((long)Math.Floor(point.Key.X / bucketSize), (long)Math.Floor(point.Key.Y / bucketSize));
                    if (!buckets.TryGetValue(key, out var list))
                    {
                        buckets[key] = list = new List<KeyValuePair<PointShape, double>>();
                    }

                    list.Add(point);
                }
            }

            var grid = new GridCell[rows, columns];
            var nearby = new List<KeyValuePair<PointShape, double>>();
            for (var row = 0; row < rows; row++)
            {
                for (var column = 0; column < columns; column++)
                {
                    var x = extent.UpperLeftPoint.X + (column + 0.5) * cellSize;
                    var y = extent.UpperLeftPoint.Y - (row + 0.5) * cellSize;
                    IList<KeyValuePair<PointShape, double>> candidates = points;
                    if (bucketSize > 0)
                    {
                        nearby.Clear();
                        var bx = (long)Math.Floor(x / bucketSize);
                        var by = (long)Math.Floor(y / bucketSize);
                        for (var i = bx - 1; i <= bx + 1; i++)
                        {
                            for (var j = by - 1; j <= by + 1; j++)
                            {
                                if (buckets.TryGetValue((i, j), out var list))
                                {
                                    nearby.AddRange(list);
                                }
                            }
                        }

                        candidates = nearby;
                    }

                    grid[row, column] = new GridCell(x, y, gridInterpolationModel.Interpolate(x, y, candidates));
                }
            }

            return grid;
        }
    }

    public enum IsoLineType
    {
        LinesOnly = 0,
        ClosedLinesAsPolygons = 1
    }

    /// <summary>
    /// Isolines from a grid of cells. Each square between four cell centres is cut into two triangles and
    /// values are taken as linear on each triangle. Lines are the level crossings; polygons are the bands
    /// between levels, each carrying its upper level (the band above the top level carries the highest value).
    /// </summary>
    public class SqlTypesIsoLineLayer : FeatureLayer
    {
        private readonly GridCell[,] gridMatrix;

        public SqlTypesIsoLineLayer(GridCell[,] gridMatrix, IEnumerable<double> isoLineLevels)
        {
            this.gridMatrix = gridMatrix;
            IsoLineLevels = new Collection<double>(isoLineLevels.Distinct().OrderBy(l => l).ToList());
        }

        public Collection<double> IsoLineLevels { get; }

        public IsoLineType IsoLineType { get; set; }

        public string DataValueColumnName { get; set; } = "Value";

        public Collection<Feature> GetIsoLineFeatures()
        {
            if (gridMatrix.Length == 0)
            {
                throw new InvalidOperationException("The grid has no cells.");
            }

            return IsoLineType == IsoLineType.LinesOnly ? GetLines() : GetBands();
        }

        /// <summary>The triangles whose three values are all known.</summary>
        private IEnumerable<(Coordinate[] points, double[] values)> Triangles()
        {
            var rows = gridMatrix.GetLength(0);
            var columns = gridMatrix.GetLength(1);
            for (var r = 0; r + 1 < rows; r++)
            {
                for (var c = 0; c + 1 < columns; c++)
                {
                    var cells = new[] { gridMatrix[r, c], gridMatrix[r, c + 1], gridMatrix[r + 1, c + 1], gridMatrix[r + 1, c] };
                    var points = cells.Select(cell => new Coordinate(cell.CenterX, cell.CenterY)).ToArray();
                    var values = cells.Select(cell => cell.Value).ToArray();
                    foreach (var triangle in new[] { new[] { 0, 1, 2 }, new[] { 0, 2, 3 } })
                    {
                        var v = triangle.Select(i => values[i]).ToArray();
                        if (v.Any(double.IsNaN))
                        {
                            continue;
                        }

                        yield return (triangle.Select(i => points[i]).ToArray(), v);
                    }
                }
            }
        }

        private Collection<Feature> GetBands()
        {
            var levels = IsoLineLevels.ToList();
            var pieces = Enumerable.Range(0, levels.Count + 1).Select(_ => new List<Geometry>()).ToList();
            var top = double.MinValue;
            foreach (var (points, values) in Triangles())
            {
                top = Math.Max(top, values.Max());
                for (var band = 0; band <= levels.Count; band++)
                {
                    var low = band == 0 ? double.NegativeInfinity : levels[band - 1];
                    var high = band == levels.Count ? double.PositiveInfinity : levels[band];
                    if (values.All(v => v <= low) || values.All(v => v > high))
                    {
                        continue;
                    }

                    var clipped = Clip(Clip(points.Zip(values, (p, v) => (p, v)).ToList(), low, true), high, false);
                    if (clipped.Count >= 3)
                    {
                        var ring = clipped.Select(p => p.p).Concat(new[] { clipped[0].p }).ToArray();
                        var polygon = BaseShape.Factory.CreatePolygon(ring);
                        if (polygon.Area > 0)
                        {
                            pieces[band].Add(polygon);
                        }
                    }
                }
            }

            var features = new Collection<Feature>();
            var id = 1;
            for (var band = 0; band <= levels.Count; band++)
            {
                if (pieces[band].Count == 0)
                {
                    continue;
                }

                var union = CascadedPolygonUnion.Union(pieces[band]);
                var value = band == levels.Count ? top : levels[band];
                for (var i = 0; i < union.NumGeometries; i++)
                {
                    if (union.GetGeometryN(i) is Polygon polygon && !polygon.IsEmpty)
                    {
                        features.Add(NewFeature(polygon, id++, value));
                    }
                }
            }

            return features;
        }

        private Collection<Feature> GetLines()
        {
            var features = new Collection<Feature>();
            var id = 1;
            var triangles = Triangles().ToList();
            foreach (var level in IsoLineLevels)
            {
                var merger = new LineMerger();
                foreach (var (points, values) in triangles)
                {
                    var crossings = new List<Coordinate>();
                    for (var i = 0; i < 3; i++)
                    {
                        var j = (i + 1) % 3;
                        if ((values[i] < level) != (values[j] < level))
                        {
                            var t = (level - values[i]) / (values[j] - values[i]);
                            crossings.Add(new Coordinate(points[i].X + t * (points[j].X - points[i].X), points[i].Y + t * (points[j].Y - points[i].Y)));
                        }
                    }

                    if (crossings.Count == 2 && !crossings[0].Equals2D(crossings[1]))
                    {
                        merger.Add(BaseShape.Factory.CreateLineString(crossings.ToArray()));
                    }
                }

                foreach (var line in merger.GetMergedLineStrings())
                {
                    features.Add(NewFeature(line, id++, level));
                }
            }

            return features;
        }

        private Feature NewFeature(Geometry geometry, int id, double value)
            => new Feature(BaseShape.FromGeometry(geometry).GetWellKnownBinary(), id.ToString(CultureInfo.InvariantCulture),
                new Dictionary<string, string> { { DataValueColumnName, value.ToString(CultureInfo.InvariantCulture) } });

        /// <summary>Keeps the part of a polygon (with values linear along its edges) above <paramref name="limit"/> or at/below it.</summary>
        private static List<(Coordinate p, double v)> Clip(List<(Coordinate p, double v)> polygon, double limit, bool keepAbove)
        {
            if (double.IsInfinity(limit))
            {
                return polygon;
            }

            bool Inside(double v) => keepAbove ? v > limit : v <= limit;
            var result = new List<(Coordinate p, double v)>();
            for (var i = 0; i < polygon.Count; i++)
            {
                var current = polygon[i];
                var next = polygon[(i + 1) % polygon.Count];
                if (Inside(current.v))
                {
                    result.Add(current);
                }

                if (Inside(current.v) != Inside(next.v))
                {
                    var t = (limit - current.v) / (next.v - current.v);
                    result.Add((new Coordinate(current.p.X + t * (next.p.X - current.p.X), current.p.Y + t * (next.p.Y - current.p.Y)), limit));
                }
            }

            return result;
        }
    }
}
