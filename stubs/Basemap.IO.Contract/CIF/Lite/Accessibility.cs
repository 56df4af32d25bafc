// Replacement for the Basemap.IO library, written for this project from its callers.
using System;

namespace Basemap.IO.Contract.CIF.Lite
{
    /// <summary>Days and hours an accessibility item applies to.</summary>
    [Serializable]
    public abstract class DayTimeAvailability
    {
        public string Name { get; set; }
        public string Monday { get; set; }
        public string Tuesday { get; set; }
        public string Wednesday { get; set; }
        public string Thursday { get; set; }
        public string Friday { get; set; }
        public string Saturday { get; set; }
        public string Sunday { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public string DayOffset { get; set; }
    }

    [Serializable]
    public class AssistanceService : DayTimeAvailability
    {
        public string Id { get; set; }
        public string AssistanceServiceType { get; set; }
        public string AssistanceAvailability { get; set; }
        public string AccessibilityTrainedStaff { get; set; }
        public string Staffing { get; set; }
        public string AccessibilityTools { get; set; }
        public string Languages { get; set; }
        public string EmergencyServices { get; set; }
    }

    [Serializable]
    public class AccessVehicleEquipment : DayTimeAvailability
    {
        public string LowFloor { get; set; }
        public string Hoist { get; set; }
        public string HoistOperatingRadius { get; set; }
        public string Ramp { get; set; }
        public string RampBearingCapacity { get; set; }
        public string NumberOfSteps { get; set; }
        public string BoardingHeight { get; set; }
        public string GapToPlatform { get; set; }
        public string WidthOfAccessArea { get; set; }
        public string HeightOfAccessArea { get; set; }
        public string AutomaticDoors { get; set; }
        public string SuitableFor { get; set; }
        public string AssistanceNeeded { get; set; }
        public string AssistedBoardingLocation { get; set; }
        public string GuideDogsAllowed { get; set; }
    }

    [Serializable]
    public class VehiclePassengerInfoEquipment : DayTimeAvailability
    {
        public string PassengerInfo { get; set; }
        public string AccessibilityInfo { get; set; }
    }

    [Serializable]
    public class WheelchairVehicleEquipment : DayTimeAvailability
    {
        public string SuitableFor { get; set; }
        public string BookingRequired { get; set; }
        public string NumberOfWheelChairAreas { get; set; }
        public string WidthOfAccessArea { get; set; }
        public string HeightOfAccessArea { get; set; }
        public string WheelchairTurningCircle { get; set; }
        public string BookingNumber { get; set; }
    }

    [Serializable]
    public class StopAccessibility : DayTimeAvailability
    {
        public string MobilityImpairedAccess { get; set; }
        public string ServicesAtStopAreNormallyAccessible { get; set; }
        public string Note { get; set; }
        public string WheelchairAccess { get; set; }
        public string StepFreeAccess { get; set; }
        public string EscalatorFreeAccess { get; set; }
        public string LiftFreeAccess { get; set; }
        public string AudibleSignalsAvailable { get; set; }
        public string VisualSignsAvailable { get; set; }
        public string AssistanceAvailability { get; set; }
        public string OperatorRef { get; set; }
        public string InfoUrl { get; set; }
    }

    [Serializable]
    public class OperatorAccessibilityBooking
    {
        public string WheelchairBookingRequired { get; set; }
        public string BookingMethod { get; set; }
        public string BookingUrl { get; set; }
        public string Note { get; set; }
        public ContactTelephoneNumber ContactTelephoneNumber { get; set; }
    }
}
