// Replacement for the Spitfire engine's contract, written for this project from its callers.
using System.Collections.Generic;

namespace Spitfire.Contract
{
    /// <summary>The cost of one origin-destination pair.</summary>
    public class Result
    {
        public int OriginId { get; set; }
        public int DestinationId { get; set; }

        /// <summary>Minutes for public transport results, seconds for road (MDResult) results.</summary>
        public double TotalJourneyTime { get; set; }

        /// <summary>Metres.</summary>
        public double TotalJourneyDistance { get; set; }

        public bool IsDirectWalk { get; set; }

        /// <summary>True when the path of this pair goes into the OD path report.</summary>
        public bool SavePath { get; set; }
    }

    /// <summary>A public transport result with its legs and breakdown.</summary>
    public class PTResult : Result
    {
        public JourneyBreakDown JourneyBreakDown { get; set; }
        public List<PTRouteItem> Route { get; set; }
        public EnhancedOutput EnhancedOutput { get; set; }

        /// <summary>Minutes walked.</summary>
        public double TotalWalkTime { get; set; }
    }

    /// <summary>Breakdown of a public transport journey.</summary>
    public class EnhancedOutput
    {
        /// <summary>Minutes spent per journey type.</summary>
        public Dictionary<JourneyType, double> TimeSpentOnMode { get; set; } = new Dictionary<JourneyType, double>();
        public int NumberOfInterchanges { get; set; }

        /// <summary>Minutes waited at boarding stops.</summary>
        public double TotalWaitingTime { get; set; }
    }

    /// <summary>One row of a public transport path: a stop passed, boarded or left. Times of day are HHMM numbers, durations minutes.</summary>
    public class PTRouteItem
    {
        public int Row { get; set; }
        public JourneyType JourneyType { get; set; }
        public double Cumulativetime { get; set; }
        public int StopId { get; set; }
        public string StopName { get; set; }
        public double InterStopTime { get; set; }
        public double StopArrivalTime { get; set; }
        public double StopDepartureTime { get; set; }
        public double NextStopArrivalTime { get; set; }
        public int TripHeaderId { get; set; }
        public string ServiceNumber { get; set; }
        public string Description { get; set; }
        public double XCoord { get; set; }
        public double YCoord { get; set; }

        public PTRouteItem Clone()
        {
            return (PTRouteItem)MemberwiseClone();
        }
    }

    /// <summary>A road (shortest path) result: time in seconds, distance in metres.</summary>
    public class MDResult : Result
    {
        public List<RoadRouteItem> Route { get; set; }
    }

    /// <summary>One road link of a road path.</summary>
    public class RoadRouteItem
    {
        public string RoadLinkId { get; set; }
        public string Name { get; set; }
        public double Length { get; set; }
        public double Speed { get; set; }
        public double CumulativeCost { get; set; }
    }
}
