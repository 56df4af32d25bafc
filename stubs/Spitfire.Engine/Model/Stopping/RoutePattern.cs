// Replacement for the Spitfire calculation engine, written for this project from its callers.
using System.Collections.Generic;
using System.Linq;
using Spitfire.Contract.Tables;

namespace Spitfire.Engine.Model.Stopping
{
    /// <summary>Trips that call at the same stops in the same order; stops are indexes into the network's stop list.</summary>
    public class RoutePattern
    {
        public int[] Stops;
        public List<TimetableTrip> Trips = new List<TimetableTrip>();
        public float[][] Arrival;
        public float[][] Departure;
    }

    /// <summary>A timetable ready for RAPTOR: stops by index, patterns, and the patterns serving each stop.</summary>
    public class RaptorNetwork
    {
        public List<TimetableStop> Stops;
        public List<RoutePattern> Patterns = new List<RoutePattern>();
        public List<(int pattern, int position)>[] PatternsAtStop;

        /// <summary>Builds the network; reversed turns every trip round and negates its times, for arrive-by searches.</summary>
        public RaptorNetwork(Timetable timetable, bool reversed)
        {
            Stops = timetable.Stops;
            var index = new Dictionary<int, int>();
            for (var i = 0; i < Stops.Count; i++)
            {
                index[Stops[i].StopId] = i;
            }
            PatternsAtStop = Stops.Select(_ => new List<(int, int)>()).ToArray();
            var byStops = new Dictionary<string, RoutePattern>();
            foreach (var trip in timetable.Trips)
            {
                var calls = trip.StopTimes.Where(st => index.ContainsKey(st.StopId)).ToList();
                if (calls.Count < 2) continue;
                if (reversed)
                {
                    calls = calls.Select(c => new TimetableStopTime { StopId = c.StopId, Arrival = -c.Departure, Departure = -c.Arrival }).Reverse().ToList();
                }
                var stops = calls.Select(c => index[c.StopId]).ToArray();
                var key = string.Join(",", stops);
                if (!byStops.TryGetValue(key, out var pattern))
                {
                    pattern = byStops[key] = new RoutePattern { Stops = stops };
                    for (var p = 0; p < stops.Length; p++)
                    {
                        PatternsAtStop[stops[p]].Add((Patterns.Count, p));
                    }
                    Patterns.Add(pattern);
                }
                pattern.Trips.Add(new TimetableTrip { TripHeaderId = trip.TripHeaderId, ServiceNumber = trip.ServiceNumber, StopTimes = calls });
            }
            foreach (var pattern in Patterns)
            {
                pattern.Arrival = pattern.Trips.Select(t => t.StopTimes.Select(c => c.Arrival).ToArray()).ToArray();
                pattern.Departure = pattern.Trips.Select(t => t.StopTimes.Select(c => c.Departure).ToArray()).ToArray();
            }
        }
    }
}
