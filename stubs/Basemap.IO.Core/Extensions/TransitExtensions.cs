// Replacement for the Basemap.IO library, written for this project from its callers.
using Basemap.IO.Contract.CIF.Lite;
using GTFS.Entities.Enumerations;

namespace Basemap.IO.Core.Extensions
{
    /// <summary>Conversions of timetable values.</summary>
    public static class TransitExtensions
    {
        /// <summary>A time as hhmm (e.g. 1730, or 2505 after midnight) in seconds from midnight.</summary>
        public static int TimeNumberToSecond(this int time)
        {
            return time / 100 * 3600 + time % 100 * 60;
        }

        /// <summary>The GTFS (extended) route type a vehicle type exports as by default; NoIndicator when there is none.</summary>
        public static RouteTypeExtended ToRouteTypeDefault(this VehicleType vehicleType)
        {
            switch (vehicleType)
            {
                case VehicleType.Bus:
                case VehicleType.Walk:
                    return RouteTypeExtended.Bus;
                case VehicleType.Local_Bus:
                    return RouteTypeExtended.LocalBusService;
                case VehicleType.Express_Bus:
                    return RouteTypeExtended.ExpressBusService;
                case VehicleType.Coach:
                    return RouteTypeExtended.CoachService;
                case VehicleType.Long_Distance:
                    return RouteTypeExtended.LongDistanceTrains;
                case VehicleType.Tram:
                case VehicleType.Light_Rail:
                    return RouteTypeExtended.Tram;
                case VehicleType.Rail:
                case VehicleType.Train:
                case VehicleType.Freight:
                    return RouteTypeExtended.Rail;
                case VehicleType.Suburban_Rail:
                    return RouteTypeExtended.SuburbanRailway;
                case VehicleType.Metro:
                case VehicleType.MetroOrTram:
                    return RouteTypeExtended.MetroService;
                case VehicleType.Underground:
                    return RouteTypeExtended.Subway;
                case VehicleType.Ferry:
                    return RouteTypeExtended.Ferry;
                case VehicleType.Air:
                    return RouteTypeExtended.AirService;
                case VehicleType.Taxi:
                case VehicleType.Car:
                    return RouteTypeExtended.TaxiService;
                default:
                    return RouteTypeExtended.NoIndicator;
            }
        }
    }
}
