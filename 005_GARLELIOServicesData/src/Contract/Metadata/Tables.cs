/*
 * Lists the stored tables and one view as constants, so callers use these names instead of literal
 * strings. Every name is qualified with the dbo schema, and a helper removes that prefix when a
 * bare name is needed.
 */
namespace GARLELIO.Services.Data.Contract.Metadata
{
    public class Tables
    {
        /// <summary>
        /// Each constant includes the schema prefix. GetPureName strips it, so both forms come from
        /// this one definition.
        /// </summary>
        public const string Census = "dbo.Census";
        public const string CensusFieldNames = "dbo.CensusFieldNames";
        public const string CensusHeaders = "dbo.CensusHeaders";
        public const string Destination = "dbo.Destination";
        public const string DestinationHeader = "dbo.DestinationHeader";
        public const string DRTRoute = "dbo.DRTRoute";
        public const string DRTRouteRoadSpeed = "dbo.DRTRouteRoadSpeed";
        public const string DRTService = "dbo.DRTService";
        public const string JourneyBreakDowns = "dbo.JourneyBreakDowns";
        public const string Origin = "dbo.Origin";
        public const string OriginHeader = "dbo.OriginHeader";
        public const string PTNetwork = "dbo.PTNetwork";
        public const string Result = "dbo.Result";
        public const string ResultHeader = "dbo.ResultHeader";
        public const string RoadNetwork = "dbo.RoadNetwork";
        public const string RoadNetworkFeature = "dbo.RoadNetworkFeature";
        public const string RoadNetworkFeatureRestriction = "dbo.RoadNetworkFeatureRestriction";
        public const string RoadNetworkGlobalAreaCaches = "dbo.RoadNetworkGlobalAreaCaches";
        public const string RoadType = "dbo.RoadType";
        public const string RouteDirection = "dbo.RouteDirection";
        public const string RouteHeader = "dbo.RouteHeader";
        public const string RouteStop = "dbo.RouteStop";
        public const string RouteStopDistances = "dbo.RouteStopDistances";
        public const string Service = "dbo.Service";
        public const string ServiceUsages = "dbo.ServiceUsages";
        public const string Stop = "dbo.Stop";
        public const string TripHeader = "dbo.TripHeader";
        public const string TripTime = "dbo.TripTime";
        public const string VehicleType = "dbo.VehicleType";
        /// <summary>
        /// This name is a view, not a table, and keeps its lowercase vw prefix exactly as written.
        /// </summary>
        public const string VwResultReport = "dbo.vwResultReport";

        /// <summary>
        /// The accessibility, PTAL and fare tables that follow use the same dbo prefix, so
        /// GetPureName treats them in the same way.
        /// </summary>
        public const string AccessibilityBooking = "dbo.AccessibilityBooking";
        public const string AccessVehicleEquipment = "dbo.AccessVehicleEquipment";
        public const string PTALResultHeaders = "dbo.PTALResultHeaders";
        public const string PTALResults = "dbo.PTALResults";
        public const string ServiceAssistanceService = "dbo.ServiceAssistanceService";
        public const string ServiceServiceFacilitySet = "dbo.ServiceServiceFacilitySet";
        public const string StopAccessibility = "dbo.StopAccessibility";
        public const string TripHeaderAssistanceService = "dbo.TripHeaderAssistanceService";
        public const string TripHeaderServiceFacilitySet = "dbo.TripHeaderServiceFacilitySet";
        public const string VehiclePassengerInfoEquipment = "dbo.VehiclePassengerInfoEquipment";
        public const string WheelchairVehicleEquipment = "dbo.WheelchairVehicleEquipment";
        public const string FareCombination = "dbo.FareCombination";
        public const string FareFileSummary = "dbo.FareFileSummary";
        public const string FarePass = "dbo.FarePass";
        public const string FareUserTicket = "dbo.FareUserTicket";

        /// <summary>
        /// Removes every occurrence of "dbo." with a case-sensitive ordinal Replace. For example,
        /// "dbo.Stop" gives "Stop", and "DBO.Stop" or a name without the prefix comes back
        /// unchanged. A null argument throws NullReferenceException.
        /// </summary>
        public static string GetPureName(string tableName)
        {
            return tableName.Replace("dbo.", "");
        }
    }
}
