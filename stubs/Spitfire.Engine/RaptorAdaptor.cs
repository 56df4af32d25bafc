// Replacement for the Spitfire calculation engine, written for this project from its callers.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PointMap.Geometry;
using Spitfire.Contract.Model.Raptor;
using Spitfire.Engine.Algorithims;
using Spitfire.Engine.Model.Stopping;
using Spitfire.Engine.Runner.SpitfireCapture;
using Spitfire.Engine.Stopper;

namespace Spitfire.Contract.Model.ShortestPathFinder.PublicTransportV2
{
    /// <summary>
    /// Runs RAPTOR from every origin (depart-at) or, on the reversed timetable, from every destination (arrive-by),
    /// and returns the best journey of every origin-destination pair.
    /// </summary>
    public class RaptorAdaptor : IRaptorAdaptor
    {
        public event Action<RaptorProgress> ProgressNotifier;

        public RaptorOutput DepartAt(PTCalculationParams cp, float departAt, int? timeCatchment, CancellationToken cancellationToken, bool savePath, int? maxWaitTime)
        {
            return Run(cp, TimeUtils.ToMinutes(departAt), timeCatchment, cancellationToken, savePath, maxWaitTime, false);
        }

        public RaptorOutput ArriveBy(PTCalculationParams cp, float arriveBy, int? timeCatchment, CancellationToken cancellationToken, bool savePath, int? maxWaitTime)
        {
            return Run(cp, -TimeUtils.ToMinutes(arriveBy), timeCatchment, cancellationToken, savePath, maxWaitTime, true);
        }

        public void RemoveAllEventHandlers()
        {
            ProgressNotifier = null;
        }

        /// <summary>In a reversed run times are negated, so "start" is minus the arrive-by time and sources are the destinations.</summary>
        private RaptorOutput Run(PTCalculationParams cp, float start, int? timeCatchment, CancellationToken cancellationToken, bool savePath, int? maxWaitTime, bool reversed)
        {
            var timetable = cp.Timetable ?? new Tables.Timetable();
            var network = new RaptorNetwork(timetable, reversed);
            var linker = new StopLinker(timetable.Stops, cp.MaxWalkDistance);
            var limit = timeCatchment.HasValue ? start + timeCatchment.Value : float.PositiveInfinity;
            var sources = reversed ? cp.Destinations : cp.Origins;
            var targets = reversed ? cp.Origins : cp.Destinations;
            var results = new ConcurrentDictionary<(int, int), ExtendedODPathItem>();
            var usages = new ConcurrentDictionary<int, int>();
            var done = 0;
            var search = new ThreadLocal<RaptorSearch>(() => new RaptorSearch(network, linker, cp.WalkSpeed, cp.MaxNumberOfInterchanges, maxWaitTime));

            Parallel.ForEach(sources, new ParallelOptions { CancellationToken = cancellationToken }, source =>
            {
                var raptor = search.Value;
                raptor.Run(source.XCoord, source.YCoord, start, limit);
                foreach (var target in targets)
                {
                    var legs = raptor.JourneyTo(target.XCoord, target.YCoord, source.XCoord, source.YCoord, start, limit, cp.MaxWalkDistance);
                    var key = reversed ? (target.Id, source.Id) : (source.Id, target.Id);
                    if (legs == null)
                    {
                        results[key] = new ExtendedODPathItem { BreakDown = JourneyBreakDown.None, TotalJourneyTime = cp.IgnoreValue };
                        continue;
                    }
                    var item = JourneyCapture.Capture(reversed ? JourneyCapture.Unreverse(legs) : legs, timetable.Stops, cp.CalculateEnhancedOutput, savePath);
                    results[key] = item;
                    foreach (var ride in legs.Where(l => l.Ride))
                    {
                        usages.AddOrUpdate(ride.TripInfo.TripHeaderId, 1, (_, n) => n + 1);
                    }
                }
                var count = Interlocked.Increment(ref done);
                ProgressNotifier?.Invoke(new RaptorProgress { ProgressMessage = $"Public transport: {count} of {sources.Count} {(reversed ? "destinations" : "origins")} done" });
            });

            return new RaptorOutput
            {
                Results = results.ToDictionary(r => r.Key, r => r.Value),
                NumberOfServiceUsages = usages.ToDictionary(u => u.Key, u => u.Value)
            };
        }
    }
}
