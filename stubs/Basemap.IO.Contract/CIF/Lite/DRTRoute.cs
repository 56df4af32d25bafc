// Replacement for the Basemap.IO library, written for this project from its callers.
using System;
using System.Collections.Generic;

namespace Basemap.IO.Contract.CIF.Lite
{
    /// <summary>Common part of the routes of a network.</summary>
    [Serializable]
    public abstract class BaseRoute
    {
        public int PTNetworkId { get; set; }
        public int RouteId { get; set; }
        public int ServiceId { get; set; }
        public List<int> StopIds { get; set; } = new List<int>();
    }

    /// <summary>A demand-responsive route: pick-up area, drop-off point and road speeds.</summary>
    [Serializable]
    public class DRTRoute : BaseRoute
    {
        public int? StopId { get; set; }
        public int VehicleType { get; set; }
        public int VehicleCapacity { get; set; }
        public int NumberOfPickUps { get; set; }
        public double MaximumSpeed { get; set; }
        public double WaitTime { get; set; }
        public int TimeOfOperationFrom { get; set; }
        public int TimeOfOperationTo { get; set; }
        public bool Monday { get; set; }
        public bool Tuesday { get; set; }
        public bool Wednesday { get; set; }
        public bool Thursday { get; set; }
        public bool Friday { get; set; }
        public bool Saturday { get; set; }
        public bool Sunday { get; set; }
        public string TreatAllPickupAreaStatus { get; set; }
        public double ProportionateSpeed { get; set; }
        public string PickupAreaLocationString { get; set; }
        public string DropOffPointLocationString { get; set; }
        public List<RoadSpeed> RoadSpeeds { get; set; } = new List<RoadSpeed>();
    }

    /// <summary>Speed on one road type, forward and reverse.</summary>
    [Serializable]
    public class RoadSpeed
    {
        public int Code { get; set; }
        public string RoadName { get; set; }
        public double Speed { get; set; }
        public double ReverseSpeed { get; set; }
        public bool BothDirection { get; set; }

        /// <summary>Converts both speeds from km/h to m/s.</summary>
        public void ConvertSpeedsFromKmHtoMs()
        {
            Speed /= 3.6;
            ReverseSpeed /= 3.6;
        }
    }
}
