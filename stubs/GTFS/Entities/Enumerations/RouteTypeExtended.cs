// Replacement for the GTFS feed library, written for this project from its callers and the GTFS reference.

namespace GTFS.Entities.Enumerations
{
    /// <summary>
    /// The route_type of routes.txt: the basic GTFS values and the extended (hierarchical) values.
    /// </summary>
    public enum RouteTypeExtended
    {
        /// <summary>No route type chosen (not written to a feed).</summary>
        NoIndicator = -1,

        // Basic route types.
        Tram = 0,
        Subway = 1,
        Rail = 2,
        Bus = 3,
        Ferry = 4,
        CableTram = 5,
        AerialLift = 6,
        Funicular = 7,
        Trolleybus = 11,
        Monorail = 12,

        // Extended route types.
        RailwayService = 100,
        HighSpeedRailService = 101,
        LongDistanceTrains = 102,
        InterRegionalRailService = 103,
        SleeperRailService = 105,
        RegionalRailService = 106,
        TouristRailwayService = 107,
        RailShuttleWithinComplex = 108,
        SuburbanRailway = 109,
        CoachService = 200,
        InternationalCoachService = 201,
        NationalCoachService = 202,
        RegionalCoachService = 204,
        CommuterCoachService = 208,
        UrbanRailwayService = 400,
        MetroService = 401,
        UndergroundService = 402,
        MonorailService = 405,
        BusService = 700,
        RegionalBusService = 701,
        ExpressBusService = 702,
        LocalBusService = 704,
        DemandAndResponseBusService = 715,
        TrolleybusService = 800,
        TramService = 900,
        WaterTransportService = 1000,
        AirService = 1100,
        FerryService = 1200,
        AerialLiftService = 1300,
        FunicularService = 1400,
        TaxiService = 1500,
        MiscellaneousService = 1700,
        HorseDrawnCarriage = 1702
    }
}
