// Replacement for the Spitfire calculation engine, written for this project from its callers.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PointMap.Geometry;
using Spitfire.Engine.PTAL.Interfaces;

namespace Spitfire.Contract
{
    /// <summary>
    /// A road graph: link ends are nodes (joined where coordinates match to 1 cm), links are edges per open direction,
    /// and each origin and destination is snapped to its nearest link. Costs are seconds, distances metres.
    /// </summary>
    public class DijkstraGraph
    {
        internal struct Edge
        {
            public int To;
            public double Time;
            public double Distance;
        }

        /// <summary>Where a point meets the network: the link, the distance along it, and the off-network walk.</summary>
        internal class Snap
        {
            public int Link;
            public double Along;
            public double OffTime;
            public double OffDistance;
        }

        internal RoadCalculationParams Params;
        internal ILinkCost Cost;
        internal readonly List<List<Edge>> Adjacency = new List<List<Edge>>();
        internal readonly List<(BasemapFeature feature, int from, int to, double length)> Links = new List<(BasemapFeature, int, int, double)>();
        internal readonly Dictionary<int, Snap> Origins = new Dictionary<int, Snap>();
        internal readonly Dictionary<int, Snap> Destinations = new Dictionary<int, Snap>();
    }

    /// <summary>Shortest paths on a road graph from each origin to many destinations (Dijkstra).</summary>
    public static class MultipleDestinationDijkstra
    {
        /// <summary>
        /// Builds the graph of the features and snaps the points. Off-network walks shorter than
        /// minimumOffNetworkDistance count as zero; the nearest link is searched first within snapSearchRadius,
        /// then in doubling radii. Turn restrictions are not applied.
        /// </summary>
        public static DijkstraGraph MakeGraph(RoadCalculationParams cp, Dictionary<string, BasemapFeature> features, List<BasemapPoint> origins, List<BasemapPoint> destinations,
            Action<int> progress, bool useTurnRestrictions, int minimumOffNetworkDistance, int snapSearchRadius, CancellationToken cancellationToken = default)
        {
            var graph = new DijkstraGraph { Params = cp, Cost = new ModeLinkCost(cp) };
            var nodes = new Dictionary<(long, long), int>();
            int Node(BasemapPoint p)
            {
                var key = ((long)Math.Round(p.X * 100), (long)Math.Round(p.Y * 100));
                if (!nodes.TryGetValue(key, out var id))
                {
                    id = nodes[key] = graph.Adjacency.Count;
                    graph.Adjacency.Add(new List<DijkstraGraph.Edge>());
                }
                return id;
            }

            var segments = new List<(int link, BasemapPoint a, BasemapPoint b, double start, double scale)>();
            foreach (var feature in features.Values)
            {
                cancellationToken.ThrowIfCancellationRequested();
                var v = feature.Vertices;
                if (v.Count < 2)
                {
                    continue;
                }
                var geometryLength = 0d;
                for (var i = 1; i < v.Count; i++)
                {
                    geometryLength += Distance(v[i - 1], v[i]);
                }
                var length = feature.Length > 0 ? feature.Length : geometryLength;
                int from = Node(v[0]), to = Node(v[v.Count - 1]), link = graph.Links.Count;
                graph.Links.Add((feature, from, to, length));
                AddEdge(graph, from, to, length, graph.Cost.Speed(feature, false));
                AddEdge(graph, to, from, length, graph.Cost.Speed(feature, true));
                var scale = geometryLength > 0 ? length / geometryLength : 0;
                var along = 0d;
                for (var i = 1; i < v.Count; i++)
                {
                    segments.Add((link, v[i - 1], v[i], along * scale, scale));
                    along += Distance(v[i - 1], v[i]);
                }
            }

            var walkSpeed = cp.WalkSpeed > 0 ? cp.WalkSpeed : 1.33;
            var variance = cp.WalkVarianceWhenNotOnNetwork > 0 ? cp.WalkVarianceWhenNotOnNetwork : 1;
            var index = new SegmentIndex(segments.Select(s => (s.a, s.b)).ToList(), Math.Max(snapSearchRadius, 1));
            void SnapAll(IEnumerable<BasemapPoint> points, Dictionary<int, DijkstraGraph.Snap> into)
            {
                foreach (var p in points ?? Enumerable.Empty<BasemapPoint>())
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    var (segment, distance, t) = index.Nearest(p, Math.Max(snapSearchRadius, 1));
                    if (segment < 0)
                    {
                        continue;
                    }
                    var s = segments[segment];
                    var off = distance < minimumOffNetworkDistance ? 0 : distance * variance;
                    into[p.Id] = new DijkstraGraph.Snap { Link = s.link, Along = s.start + t * Distance(s.a, s.b) * s.scale, OffDistance = off, OffTime = off / walkSpeed };
                }
                progress?.Invoke(100);
            }
            SnapAll(origins, graph.Origins);
            SnapAll(destinations, graph.Destinations);
            return graph;
        }

        /// <summary>
        /// Routes each origin to each destination (in parallel). With reachableOnly, unreached pairs are left out;
        /// otherwise they come back with infinite time and distance. Only origins and destinations snapped by MakeGraph
        /// (matched by Id) can be routed.
        /// </summary>
        public static IEnumerable<MDResult> MultiThreadCalc(DijkstraGraph graph, IList<BasemapPoint> origins, IList<BasemapPoint> destinations,
            Action<int> progress, bool reachableOnly, CancellationToken cancellationToken)
        {
            var results = new ConcurrentBag<MDResult>();
            var done = 0;
            Parallel.ForEach(origins, new ParallelOptions { CancellationToken = cancellationToken }, origin =>
            {
                foreach (var result in Route(graph, origin, destinations))
                {
                    if (!reachableOnly || !double.IsInfinity(result.TotalJourneyTime))
                    {
                        results.Add(result);
                    }
                }
                progress?.Invoke(Interlocked.Increment(ref done) * 100 / origins.Count);
            });
            return results.ToList();
        }

        private static IEnumerable<MDResult> Route(DijkstraGraph graph, BasemapPoint origin, IList<BasemapPoint> destinations)
        {
            var targets = destinations.Where(d => graph.Destinations.ContainsKey(d.Id)).ToList();
            var best = targets.ToDictionary(d => d.Id, d => (time: double.PositiveInfinity, distance: double.PositiveInfinity));
            if (graph.Origins.TryGetValue(origin.Id, out var o))
            {
                var time = new Dictionary<int, double>();
                var distance = new Dictionary<int, double>();
                var queue = new SortedSet<(double time, int node)>();
                var catchment = graph.Params.DistanceCatchment > 0 ? graph.Params.DistanceCatchment : double.PositiveInfinity;
                void Push(int node, double t, double d)
                {
                    if (d > catchment || (time.TryGetValue(node, out var old) && old <= t))
                    {
                        return;
                    }
                    if (time.ContainsKey(node))
                    {
                        queue.Remove((time[node], node));
                    }
                    time[node] = t;
                    distance[node] = d;
                    queue.Add((t, node));
                }

                // Leaving the origin's link towards either end, and staying on it for destinations on the same link.
                var link = graph.Links[o.Link];
                Along(graph, o.Link, o.Along, 0, out var back, out _);
                Along(graph, o.Link, o.Along, link.length, out var ahead, out _);
                if (back.HasValue) Push(link.from, o.OffTime + back.Value, o.OffDistance + o.Along);
                if (ahead.HasValue) Push(link.to, o.OffTime + ahead.Value, o.OffDistance + link.length - o.Along);
                foreach (var d in targets)
                {
                    var snap = graph.Destinations[d.Id];
                    if (snap.Link == o.Link)
                    {
                        Along(graph, o.Link, o.Along, snap.Along, out var direct, out var length);
                        if (direct.HasValue)
                        {
                            best[d.Id] = (o.OffTime + direct.Value + snap.OffTime, o.OffDistance + length + snap.OffDistance);
                        }
                    }
                }

                var bound = double.PositiveInfinity;
                while (queue.Count > 0)
                {
                    var (t, node) = queue.Min;
                    queue.Remove(queue.Min);
                    if (t > bound)
                    {
                        break;
                    }
                    foreach (var e in graph.Adjacency[node])
                    {
                        Push(e.To, t + e.Time, distance[node] + e.Distance);
                    }
                }

                foreach (var d in targets)
                {
                    var snap = graph.Destinations[d.Id];
                    var l = graph.Links[snap.Link];
                    // Entering the destination's link at its start (forward) or at its end (reverse).
                    Along(graph, snap.Link, 0, snap.Along, out var fromStart, out _);
                    Along(graph, snap.Link, l.length, snap.Along, out var fromEnd, out _);
                    if (fromStart.HasValue && time.TryGetValue(l.from, out var ts) && ts + fromStart.Value + snap.OffTime < best[d.Id].time)
                    {
                        best[d.Id] = (ts + fromStart.Value + snap.OffTime, distance[l.from] + snap.Along + snap.OffDistance);
                    }
                    if (fromEnd.HasValue && time.TryGetValue(l.to, out var te) && te + fromEnd.Value + snap.OffTime < best[d.Id].time)
                    {
                        best[d.Id] = (te + fromEnd.Value + snap.OffTime, distance[l.to] + l.length - snap.Along + snap.OffDistance);
                    }
                }
            }

            return destinations.Select(d =>
            {
                var found = best.TryGetValue(d.Id, out var b) && b.distance <= (graph.Params.DistanceCatchment > 0 ? graph.Params.DistanceCatchment : double.PositiveInfinity);
                return new MDResult
                {
                    OriginId = origin.Id,
                    DestinationId = d.Id,
                    TotalJourneyTime = found ? b.time : double.PositiveInfinity,
                    TotalJourneyDistance = found ? b.distance : double.PositiveInfinity
                };
            }).ToList();
        }

        /// <summary>Time to move along one link from one position to another, or null when that direction is closed.</summary>
        private static void Along(DijkstraGraph graph, int link, double from, double to, out double? time, out double length)
        {
            length = Math.Abs(to - from);
            var speed = graph.Cost.Speed(graph.Links[link].feature, to < from);
            time = length == 0 ? 0 : speed > 0 ? length / speed : (double?)null;
        }

        private static void AddEdge(DijkstraGraph graph, int from, int to, double length, double speed)
        {
            if (speed > 0)
            {
                graph.Adjacency[from].Add(new DijkstraGraph.Edge { To = to, Time = length / speed, Distance = length });
            }
        }

        internal static double Distance(BasemapPoint a, BasemapPoint b)
        {
            return Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));
        }

        /// <summary>A grid of line segments for nearest-segment search.</summary>
        private class SegmentIndex
        {
            private readonly List<(BasemapPoint a, BasemapPoint b)> _segments;
            private readonly double _cell;
            private readonly Dictionary<(long, long), List<int>> _grid = new Dictionary<(long, long), List<int>>();
            private readonly double _extent;

            public SegmentIndex(List<(BasemapPoint a, BasemapPoint b)> segments, double cell)
            {
                _segments = segments;
                _cell = cell;
                for (var i = 0; i < segments.Count; i++)
                {
                    var (a, b) = segments[i];
                    foreach (var key in Cells(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Max(a.X, b.X), Math.Max(a.Y, b.Y)))
                    {
                        if (!_grid.TryGetValue(key, out var list))
                        {
                            _grid[key] = list = new List<int>();
                        }
                        list.Add(i);
                    }
                }
                if (segments.Count > 0)
                {
                    var xs = segments.SelectMany(s => new[] { s.a.X, s.b.X }).ToList();
                    var ys = segments.SelectMany(s => new[] { s.a.Y, s.b.Y }).ToList();
                    _extent = xs.Max() - xs.Min() + ys.Max() - ys.Min() + cell;
                }
            }

            private IEnumerable<(long, long)> Cells(double minX, double minY, double maxX, double maxY)
            {
                for (var x = (long)Math.Floor(minX / _cell); x <= (long)Math.Floor(maxX / _cell); x++)
                for (var y = (long)Math.Floor(minY / _cell); y <= (long)Math.Floor(maxY / _cell); y++)
                    yield return (x, y);
            }

            /// <summary>The nearest segment, its distance, and the position (0..1) of the nearest point on it.</summary>
            public (int segment, double distance, double t) Nearest(BasemapPoint p, double radius)
            {
                for (var r = radius; _segments.Count > 0; r *= 2)
                {
                    (int segment, double distance, double t) best = (-1, double.PositiveInfinity, 0);
                    foreach (var key in Cells(p.X - r, p.Y - r, p.X + r, p.Y + r))
                    {
                        if (!_grid.TryGetValue(key, out var list)) continue;
                        foreach (var i in list)
                        {
                            var (a, b) = _segments[i];
                            double dx = b.X - a.X, dy = b.Y - a.Y, l2 = dx * dx + dy * dy;
                            var t = l2 == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / l2));
                            var d = Distance(p, new BasemapPoint(a.X + t * dx, a.Y + t * dy));
                            if (d < best.distance) best = (i, d, t);
                        }
                    }
                    if (best.distance <= r || r > _extent + Math.Abs(p.X) + Math.Abs(p.Y))
                    {
                        return best;
                    }
                }
                return (-1, 0, 0);
            }
        }
    }
}
