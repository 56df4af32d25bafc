// Replacement for the Spitfire calculation engine, written for this project from its callers.
using System;
using System.Collections.Generic;
using Spitfire.Contract.Tables;

namespace Spitfire.Engine.Stopper
{
    /// <summary>Finds the stops within a straight-line walking distance of a point, through a grid of the stops.</summary>
    public class StopLinker
    {
        private readonly List<TimetableStop> _stops;
        private readonly double _radius;
        private readonly Dictionary<(long, long), List<int>> _grid = new Dictionary<(long, long), List<int>>();

        public StopLinker(List<TimetableStop> stops, double radius)
        {
            _stops = stops;
            _radius = Math.Max(radius, 1);
            for (var i = 0; i < stops.Count; i++)
            {
                var key = Cell(stops[i].XCoord, stops[i].YCoord);
                if (!_grid.TryGetValue(key, out var list))
                {
                    _grid[key] = list = new List<int>();
                }
                list.Add(i);
            }
        }

        private (long, long) Cell(double x, double y) => ((long)Math.Floor(x / _radius), (long)Math.Floor(y / _radius));

        /// <summary>Stop indexes and distances (metres) within the radius of (x, y).</summary>
        public IEnumerable<(int stop, double distance)> Near(double x, double y)
        {
            var (cx, cy) = Cell(x, y);
            for (var i = cx - 1; i <= cx + 1; i++)
            for (var j = cy - 1; j <= cy + 1; j++)
            {
                if (!_grid.TryGetValue((i, j), out var list)) continue;
                foreach (var s in list)
                {
                    var d = Math.Sqrt(Math.Pow(_stops[s].XCoord - x, 2) + Math.Pow(_stops[s].YCoord - y, 2));
                    if (d <= _radius) yield return (s, d);
                }
            }
        }
    }
}
