// Replacement for the Basemap.IO library, written for this project from its callers.
using System;
using System.Collections.Generic;
using Basemap.IO.Contract.Model.Fare;

namespace Basemap.IO.Contract.CIF.Lite
{
    [Serializable]
    public class Service
    {
        public int PTNetworkId { get; set; }
        public int ServiceId { get; set; }
        public string Description { get; set; }
        public VehicleType VehicleType { get; set; }
        public string HeadSign { get; set; }
        public string NameOnVehicle { get; set; }
        public string NumberOnVehicle { get; set; }
        public string Route { get; set; }
        public string Number { get; set; }
        public string OperatorId { get; set; }
        public string OperatorLegalName { get; set; }
        public string Notes { get; set; }
        public DateTime ImportedDate { get; set; }
        public string VehicleTypeCode { get; set; }
        public string WheelchairAccessible { get; set; }
        public bool Suspend { get; set; }
        public List<OperatorAccessibilityBooking> OperatorAccessibilityBookings { get; set; }
        public AssistanceService AssistanceService { get; set; }
        public ServiceFacilitySet ServiceFacilitySet { get; set; }
        public AccessVehicleEquipment AccessVehicleEquipment { get; set; }
        public VehiclePassengerInfoEquipment VehiclePassengerInfoEquipment { get; set; }
        public WheelchairVehicleEquipment WheelchairVehicleEquipment { get; set; }
    }

    [Serializable]
    public class RouteHeader
    {
        public int PTNetworkId { get; set; }
        public int RouteHeaderId { get; set; }
        public int ServiceId { get; set; }
        public int RouteDirectionId { get; set; }
        public string Code { get; set; }
        public int NumberOfStops { get; set; }
        public string Description { get; set; }
        public bool Suspend { get; set; }
        public Service Service { get; set; }
        public List<FareTicket> UserTickets { get; set; } = new List<FareTicket>();
        public List<FarePass> Passes { get; set; } = new List<FarePass>();
    }

    [Serializable]
    public class TripHeader
    {
        public int PTNetworkId { get; set; }
        public int TripHeaderId { get; set; }
        public int RouteHeaderId { get; set; }
        public string Code { get; set; }
        public string Monday { get; set; }
        public string Tuesday { get; set; }
        public string Wednesday { get; set; }
        public string Thursday { get; set; }
        public string Friday { get; set; }
        public string Saturday { get; set; }
        public string Sunday { get; set; }
        public string BankHoliday { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public bool Suspend { get; set; }
        public string UniqueCode { get; set; }
        public VehicleType VehicleType { get; set; }
        public List<TripTime> TripTimes { get; set; } = new List<TripTime>();
        public AssistanceService AssistanceService { get; set; }
        public ServiceFacilitySet ServiceFacilitySet { get; set; }
    }
}
