// Replacement for the Basemap.IO library, written for this project from its callers.
namespace Basemap.IO.Contract.CIF.Lite
{
    /// <summary>Vehicle (travel mode) of a service.</summary>
    public enum VehicleType
    {
        Unknown = 0,
        Local_Bus = 1,
        Express_Bus = 2,
        Long_Distance = 3,
        Rail = 4,
        Suburban_Rail = 5,
        Light_Rail = 6,
        Ferry = 7,
        Taxi = 8
    }

    /// <summary>Direction of a route.</summary>
    public enum Direction
    {
        Outbound,
        Inbound,
        Other
    }
}
