// Replacement for the Basemap.IO library, written for this project from its callers.
namespace Basemap.IO.Contract.CIF.Lite
{
    /// <summary>Vehicle (travel mode) of a service.</summary>
    public enum VehicleType
    {
        Unknown = 0,
        Bus = 1,
        Coach = 2,
        Tram = 3,
        Rail = 4,
        Ferry = 5,
        Air = 6,
        Taxi = 7,
        Underground = 8,
        Metro = 9,
        Car = 10,
        Train = 11,
        Walk = 12,
        Freight = 13,
        MetroOrTram = 14,
        Local_Bus = 15,
        Express_Bus = 16,
        Long_Distance = 17,
        Suburban_Rail = 18,
        Light_Rail = 19,
        Unspecified = 20
    }

    /// <summary>Direction of a route.</summary>
    public enum Direction
    {
        Outbound,
        Inbound,
        Circular,
        Other
    }
}
