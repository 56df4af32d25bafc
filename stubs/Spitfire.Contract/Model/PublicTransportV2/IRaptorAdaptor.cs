// Replacement for the Spitfire engine's contract, written for this project from its callers.
using System;
using System.Threading;
using Spitfire.Contract.Model.Raptor;

namespace Spitfire.Contract.Model.ShortestPathFinder.PublicTransportV2
{
    /// <summary>Runs RAPTOR over the timetable in the params, for all origins to all destinations.</summary>
    public interface IRaptorAdaptor
    {
        event Action<RaptorProgress> ProgressNotifier;

        /// <summary>Earliest arrivals leaving at departAt (HHMM); timeCatchment and maxWaitTime in minutes, null for no limit.</summary>
        RaptorOutput DepartAt(PTCalculationParams cp, float departAt, int? timeCatchment, CancellationToken cancellationToken, bool savePath, int? maxWaitTime);

        /// <summary>Latest departures arriving by arriveBy (HHMM); limits as in DepartAt.</summary>
        RaptorOutput ArriveBy(PTCalculationParams cp, float arriveBy, int? timeCatchment, CancellationToken cancellationToken, bool savePath, int? maxWaitTime);

        void RemoveAllEventHandlers();
    }

    /// <summary>A progress report of a run.</summary>
    public class RaptorProgress
    {
        public string ProgressMessage { get; set; }
    }
}
