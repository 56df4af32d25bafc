// Replacement for the Spitfire calculation engine, written for this project from its callers.
using System;
using System.Collections.Generic;
using System.Linq;
using Spitfire.Engine.Model.Stopping;
using Spitfire.Engine.Runner.SpitfireCapture;
using Spitfire.Engine.Stopper;

namespace Spitfire.Engine.Algorithims
{
    /// <summary>
    /// Round-based earliest-arrival search (RAPTOR): round 0 walks from the source to nearby stops, round k rides
    /// k vehicles, each ride followed by footpaths between stops. Times are minutes after midnight.
    /// </summary>
    public class RaptorSearch
    {
        private readonly RaptorNetwork _network;
        private readonly StopLinker _linker;
        private readonly double _walkMetresPerMinute;
        private readonly int _rounds;
        private readonly float? _maxWait;
        private readonly List<(int stop, float minutes)>[] _footpaths;

        /// <summary>Labels per round and stop, with the leg that set each label.</summary>
        public float[][] Labels;
        public JourneyLeg[][] Parents;

        public RaptorSearch(RaptorNetwork network, StopLinker linker, double walkSpeed, int maxInterchanges, float? maxWait)
        {
            _network = network;
            _linker = linker;
            _walkMetresPerMinute = walkSpeed * 60;
            _rounds = Math.Max(maxInterchanges, 0) + 1;
            _maxWait = maxWait;
            _footpaths = network.Stops.Select(s => linker.Near(s.XCoord, s.YCoord)
                .Where(n => n.distance > 0 || network.Stops[n.stop] != s)
                .Select(n => (n.stop, WalkMinutes(n.distance))).ToList()).ToArray();
        }

        public float WalkMinutes(double metres) => (float)(metres / _walkMetresPerMinute);

        /// <summary>Searches from the point (x, y) leaving at start; labels later than limit are dropped.</summary>
        public void Run(double x, double y, float start, float limit)
        {
            var n = _network.Stops.Count;
            Labels = new float[_rounds + 1][];
            Parents = new JourneyLeg[_rounds + 1][];
            var best = Enumerable.Repeat(float.PositiveInfinity, n).ToArray();
            var marked = new HashSet<int>();
            for (var k = 0; k <= _rounds; k++)
            {
                Labels[k] = Enumerable.Repeat(float.PositiveInfinity, n).ToArray();
                Parents[k] = new JourneyLeg[n];
            }
            foreach (var (stop, distance) in _linker.Near(x, y))
            {
                var t = start + WalkMinutes(distance);
                if (t > limit) continue;
                Labels[0][stop] = best[stop] = t;
                Parents[0][stop] = new JourneyLeg { FromStop = -1, ToStop = stop, Depart = start, Arrive = t };
                marked.Add(stop);
            }

            for (var k = 1; k <= _rounds && marked.Count > 0; k++)
            {
                // The first position at which each pattern is reached from a stop marked in the last round.
                var queue = new Dictionary<int, int>();
                foreach (var stop in marked)
                foreach (var (pattern, position) in _network.PatternsAtStop[stop])
                {
                    if (!queue.TryGetValue(pattern, out var p) || position < p) queue[pattern] = position;
                }
                marked = new HashSet<int>();
                foreach (var entry in queue)
                {
                    var pattern = _network.Patterns[entry.Key];
                    int trip = -1, boardPos = -1;
                    for (var pos = entry.Value; pos < pattern.Stops.Length; pos++)
                    {
                        var stop = pattern.Stops[pos];
                        if (trip >= 0)
                        {
                            var arrival = pattern.Arrival[trip][pos];
                            if (arrival < best[stop] && arrival <= limit)
                            {
                                Labels[k][stop] = best[stop] = arrival;
                                Parents[k][stop] = new JourneyLeg { Ride = true, Pattern = pattern, Trip = trip, FromStop = pattern.Stops[boardPos], ToStop = stop, BoardPosition = boardPos, AlightPosition = pos, Depart = pattern.Departure[trip][boardPos], Arrive = arrival };
                                marked.Add(stop);
                            }
                        }
                        var ready = Labels[k - 1][stop];
                        if (float.IsInfinity(ready) || (trip >= 0 && ready > pattern.Departure[trip][pos])) continue;
                        // The earliest trip leaving this stop once the traveller is there; the wait limit is not applied
                        // to the first boarding, whose wait the traveller avoids by leaving later.
                        var earliest = -1;
                        for (var t = 0; t < pattern.Trips.Count; t++)
                        {
                            var departure = pattern.Departure[t][pos];
                            if (departure >= ready && (earliest < 0 || departure < pattern.Departure[earliest][pos])) earliest = t;
                        }
                        if (earliest < 0 || (k > 1 && _maxWait.HasValue && pattern.Departure[earliest][pos] - ready > _maxWait.Value)) continue;
                        if (trip < 0 || pattern.Departure[earliest][pos] < pattern.Departure[trip][pos])
                        {
                            trip = earliest;
                            boardPos = pos;
                        }
                    }
                }
                // Footpaths from the stops reached by a ride in this round.
                foreach (var stop in marked.ToList())
                foreach (var (other, minutes) in _footpaths[stop])
                {
                    var t = Labels[k][stop] + minutes;
                    if (t < best[other] && t <= limit)
                    {
                        Labels[k][other] = best[other] = t;
                        Parents[k][other] = new JourneyLeg { FromStop = stop, ToStop = other, Depart = Labels[k][stop], Arrive = t };
                        marked.Add(other);
                    }
                }
            }
        }

        /// <summary>The best way to the point (x, y) found by the last Run: the legs, or null when it is not reached.</summary>
        public List<JourneyLeg> JourneyTo(double x, double y, double sourceX, double sourceY, float start, float limit, double maxWalk)
        {
            var direct = Math.Sqrt(Math.Pow(sourceX - x, 2) + Math.Pow(sourceY - y, 2));
            float bestArrival = direct <= maxWalk ? start + WalkMinutes(direct) : float.PositiveInfinity;
            int bestRound = -1, bestStop = -1;
            var near = _linker.Near(x, y).ToList();
            for (var k = 1; k < Labels.Length; k++)
            foreach (var (stop, distance) in near)
            {
                var t = Labels[k][stop] + WalkMinutes(distance);
                if (t < bestArrival)
                {
                    bestArrival = t;
                    bestRound = k;
                    bestStop = stop;
                }
            }
            if (float.IsInfinity(bestArrival) || bestArrival > limit) return null;
            if (bestRound < 0)
            {
                return new List<JourneyLeg> { new JourneyLeg { FromStop = -1, ToStop = -1, Depart = start, Arrive = bestArrival } };
            }
            var legs = new List<JourneyLeg> { new JourneyLeg { FromStop = bestStop, ToStop = -1, Depart = Labels[bestRound][bestStop], Arrive = bestArrival } };
            for (int k = bestRound, stop = bestStop; stop >= 0;)
            {
                var leg = Parents[k][stop];
                legs.Insert(0, leg);
                if (leg.Ride) k--;
                stop = leg.FromStop;
            }
            return legs;
        }
    }
}
