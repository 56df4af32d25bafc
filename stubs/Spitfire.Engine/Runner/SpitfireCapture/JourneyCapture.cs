// Replacement for the Spitfire calculation engine, written for this project from its callers.
using System.Collections.Generic;
using System.Linq;
using Spitfire.Contract;
using Spitfire.Contract.Model.Raptor;
using Spitfire.Contract.Tables;
using Spitfire.Engine.Model.Stopping;

namespace Spitfire.Engine.Runner.SpitfireCapture
{
    /// <summary>One leg of a journey: a walk (Ride false) or a ride on one trip. Stop -1 is the origin or destination point.</summary>
    public class JourneyLeg
    {
        public bool Ride;
        public int FromStop;
        public int ToStop;
        public float Depart;
        public float Arrive;
        public RoutePattern Pattern;
        public int Trip;
        public int BoardPosition;
        public int AlightPosition;

        public TimetableTrip TripInfo => Pattern?.Trips[Trip];
    }

    /// <summary>Turns the legs of a found journey into the item the callers read.</summary>
    public static class JourneyCapture
    {
        /// <summary>Legs of a reversed (arrive-by) search, turned back into running order and real times.</summary>
        public static List<JourneyLeg> Unreverse(List<JourneyLeg> legs)
        {
            return legs.Select(l => new JourneyLeg
            {
                Ride = l.Ride, FromStop = l.ToStop, ToStop = l.FromStop, Depart = -l.Arrive, Arrive = -l.Depart,
                Pattern = l.Pattern, Trip = l.Trip, BoardPosition = l.AlightPosition, AlightPosition = l.BoardPosition
            }).Reverse().ToList();
        }

        /// <summary>
        /// Leaves as late as the first boarding allows: the walks before it are timed back from its departure.
        /// Waits are counted at later boardings only.
        /// </summary>
        public static ExtendedODPathItem Capture(List<JourneyLeg> legs, List<TimetableStop> stops, bool enhanced, bool savePath)
        {
            var rides = legs.Where(l => l.Ride).ToList();
            var walkTimes = legs.Where(l => !l.Ride).Select(l => l.Arrive - l.Depart).ToList();
            if (rides.Count == 0)
            {
                var walk = walkTimes.Sum();
                return new ExtendedODPathItem
                {
                    BreakDown = JourneyBreakDown.NoData, BestDepartureTime = TimeUtils.ToHHMM(legs[0].Depart), TotalJourneyTime = walk,
                    TimeOnEachMode = new Dictionary<JourneyType, float> { [JourneyType.Walk] = walk },
                    Path = savePath ? new List<PTRouteItem> { Item(1, JourneyType.Walk, 0, -1, stops, legs[0].Depart, legs[0].Arrive, null, "Walk to destination") } : null
                };
            }
            var first = legs.IndexOf(rides[0]);
            var last = legs.IndexOf(rides[rides.Count - 1]);
            var departure = rides[0].Depart - legs.Take(first).Sum(l => l.Arrive - l.Depart);
            var arrival = rides[rides.Count - 1].Arrive + legs.Skip(last + 1).Sum(l => l.Arrive - l.Depart);
            var wait = 0f;
            var path = savePath ? new List<PTRouteItem>() : null;
            var clock = departure;
            for (var i = 0; i < legs.Count; i++)
            {
                var l = legs[i];
                var duration = l.Arrive - l.Depart;
                if (l.Ride)
                {
                    if (i > first) wait += l.Depart - clock;
                    clock = l.Depart;
                }
                path?.Add(Item(path.Count + 1, l.Ride ? JourneyType.None : i > last ? JourneyType.WALK_EGRESS : JourneyType.Walk, clock - departure, l.FromStop, stops, clock, clock + duration,
                    l.TripInfo, l.Ride ? $"Ride {l.TripInfo.ServiceNumber}" : l.ToStop < 0 ? "Walk to destination" : "Walk to stop"));
                clock += duration;
            }
            var modes = new Dictionary<JourneyType, float>();
            if (enhanced)
            {
                modes[JourneyType.Walk] = legs.Take(last).Where(l => !l.Ride).Sum(l => l.Arrive - l.Depart);
                modes[JourneyType.WALK_EGRESS] = legs.Skip(last + 1).Sum(l => l.Arrive - l.Depart);
            }
            return new ExtendedODPathItem
            {
                BreakDown = JourneyBreakDown.PT,
                BestDepartureTime = TimeUtils.ToHHMM(departure),
                TotalJourneyTime = arrival - departure,
                NumberOfInterchanges = rides.Count - 1,
                TotalWaitTime = wait,
                TimeOnEachMode = modes,
                Path = path
            };
        }

        private static PTRouteItem Item(int row, JourneyType type, float cumulative, int stop, List<TimetableStop> stops, float depart, float arrive, TimetableTrip trip, string description)
        {
            var s = stop >= 0 ? stops[stop] : null;
            return new PTRouteItem
            {
                Row = row, JourneyType = type, Cumulativetime = cumulative, StopId = s?.StopId ?? 0, StopName = s?.Name, XCoord = s?.XCoord ?? 0, YCoord = s?.YCoord ?? 0,
                InterStopTime = arrive - depart, StopArrivalTime = TimeUtils.ToHHMM(depart), StopDepartureTime = TimeUtils.ToHHMM(depart), NextStopArrivalTime = TimeUtils.ToHHMM(arrive),
                TripHeaderId = trip?.TripHeaderId ?? 0, ServiceNumber = trip?.ServiceNumber ?? "", Description = description
            };
        }
    }
}
