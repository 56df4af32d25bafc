/*
 * Carries, for one network, the maximum id of each kind of child record as plain integer
 * properties, with no change notification and no logic, and is marked serializable.
 */
namespace Core.Contract.Spitfire
{
    /// <summary>
    /// Info about a specific PT Network (eg Max Ids of child data)
    /// </summary>
    [System.Serializable]
    public class PTNetworkSummary
    {
        /// <summary>
        /// Every value defaults to 0 until set, and nothing here checks that it matches the data it
        /// summarises.
        /// </summary>
        public int PTNetworkId { get; set; }

        public int MaxServiceId { get; set; }

        public int MaxRouteHeaderId { get; set; }

        public int MaxRouteStopId { get; set; }

        public int MaxTripTimeId { get; set; }

        public int MaxTripHeaderId { get; set; }

        public int MaxStopId { get; set; }

        public int MaxRouteDirectionId { get; set; }

        public int MaxServiceAssistanceServiceId { get; set; }

        public int MaxTripHeaderAssistanceServiceId { get; set; }

        public int MaxServiceServiceFacilitySetId { get; set; }

        public int MaxTripHeaderServiceFacilitySetId { get; set; }

        public int MaxAccessVehicleEquipmentId { get; set; }

        public int MaxVehiclePassengerInfoEquipmentId { get; set; }

        public int MaxWheelchairVehicleEquipmentId { get; set; }

        public int MaxAccessibilityBookingId { get; set; }

        public int MaxStopAccessibilityId { get; set; }
    }
}
