// Replacement for the Basemap.IO library, written for this project from its callers.
using System;
using PointMap.Geometry;

namespace Basemap.IO.Contract.CIF.Lite
{
    /// <summary>A stop; its point (XCoord, YCoord) is in the network's projection.</summary>
    [Serializable]
    public class Stop : BasemapPoint
    {
        public int PTNetworkId { get; set; }
        public int StopId { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string Town { get; set; }
        public bool Suspend { get; set; }
    }

    /// <summary>A stop generated at a DRT route's drop-off point; the inherited Id holds the route id.</summary>
    [Serializable]
    public class DRTStop : Stop
    {
    }

    [Serializable]
    public class RouteDirection
    {
        public int PTNetworkId { get; set; }
        public int RouteDirectionId { get; set; }
        public string Name { get; set; }
        /// <summary>Direction name (e.g. Outbound, Inbound).</summary>
        public string Direction { get; set; }
    }

    [Serializable]
    public class RouteStop
    {
        public int PTNetworkId { get; set; }
        public int RouteStopId { get; set; }
        public int RouteHeaderId { get; set; }
        public int StopId { get; set; }
        public int StopSequence { get; set; }
    }

    [Serializable]
    public class TripTime
    {
        public int PTNetworkId { get; set; }
        public int TripTimeId { get; set; }
        public int TripHeaderId { get; set; }
        public int StopId { get; set; }
        /// <summary>Time as hhmm (may pass 2400 after midnight).</summary>
        public int ArrivalTime { get; set; }
        public int DepartureTime { get; set; }
        /// <summary>Next stop of the same trip (0 at the last stop).</summary>
        public int NextStopId { get; set; }
        public int NextStopArrivalTime { get; set; }
        public VehicleType VehicleType { get; set; }
        public StopAccessibility StopAccessibility { get; set; }
    }
}
