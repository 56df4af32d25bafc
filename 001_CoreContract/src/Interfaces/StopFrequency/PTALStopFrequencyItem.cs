/*
 * Mutable value type holding one stop's frequency figure for a particular service, route header,
 * direction and vehicle type.
 */
using Basemap.IO.Contract.CIF.Lite;

namespace Core.Contract.Interfaces.StopFrequency
{
    public struct PTALStopFrequencyItem
    {
        public int ServiceId { get; set; }

        public int RouteHeaderId { get; set; }

        public Direction Direction { get; set; }

        public VehicleType VehicleType { get; set; }

        public int StopId { get; set; }

        public int StopFrequency { get; set; }
    }
}
