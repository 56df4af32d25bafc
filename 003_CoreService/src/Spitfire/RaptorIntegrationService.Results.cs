using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Basemap.IO.Core.Extensions;
using Spitfire.Contract;
using Spitfire.Contract.Model.Raptor;

namespace Core.Service.Spitfire
{
    public partial class RaptorIntegrationService
    {
        /// <summary>
        /// One RaptorPTResult per pair, ordered by origin and then destination. A pair that was not
        /// reached (BreakDown None) gets ignoreValue as its time and walk time; RAPTOR measures no
        /// distance, so TotalJourneyDistance is always ignoreValue. NoData marks a direct walk. The
        /// path goes into the OD path report when the engine returned one.
        /// </summary>
        private List<Result> ConvertODPathToResult(Dictionary<(int originId, int destId), ExtendedODPathItem> odPaths, int ignoreValue, bool calculateEnhancedOutput, CancellationToken cancellationToken = default)
        {
            var results = new List<Result>(odPaths.Count);
            foreach (var odPath in odPaths.OrderBy(x => x.Key.originId).ThenBy(x => x.Key.destId).WithCancellation(cancellationToken))
            {
                var item = odPath.Value;
                var reached = item.BreakDown != JourneyBreakDown.None;
                results.Add(new RaptorPTResult
                {
                    OriginId = odPath.Key.originId,
                    DestinationId = odPath.Key.destId,
                    TotalJourneyTime = reached ? item.TotalJourneyTime : ignoreValue,
                    TotalJourneyDistance = ignoreValue,
                    IsDirectWalk = item.BreakDown == JourneyBreakDown.NoData,
                    SavePath = reached && item.Path != null,
                    JourneyBreakDown = item.BreakDown,
                    Route = reached ? item.Path : null,
                    TotalWalkTime = !reached ? ignoreValue : item.TimeOnEachMode.TryGetValue(JourneyType.Walk, out var walk) ? walk : 0,
                    BestDepartureTime = reached ? (short)item.BestDepartureTime : (short)0,
                    EnhancedOutput = !calculateEnhancedOutput ? null : new EnhancedOutput
                    {
                        TimeSpentOnMode = item.TimeOnEachMode.ToDictionary(m => m.Key, m => (double)m.Value),
                        NumberOfInterchanges = reached ? item.NumberOfInterchanges : ignoreValue,
                        TotalWaitingTime = reached ? item.TotalWaitTime : ignoreValue
                    }
                });
            }
            return results;
        }
    }
}
