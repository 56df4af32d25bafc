// Replacement for the Basemap.IO library, written for this project from its callers.
using System;

namespace Basemap.IO.Contract
{
    /// <summary>Facilities on board a service or trip (lists as text).</summary>
    [Serializable]
    public class ServiceFacilitySet
    {
        public string Id { get; set; }
        public string CateringFacilityList { get; set; }
        public string FareClasses { get; set; }
        public string NuisanceFacilityList { get; set; }
        public string PassengerCommsFacilityList { get; set; }
        public string SanitaryFacilityList { get; set; }
        public string AccommodationFacilityList { get; set; }
        public string LuggageCarriageFacilityList { get; set; }
        public string ReservationFacilityList { get; set; }
    }

    [Serializable]
    public class ContactTelephoneNumber
    {
        public string TelNationalNumber { get; set; }
    }

    /// <summary>Engine used to open Access, Excel, DBF and CSV files.</summary>
    public enum AccessReaderEngine
    {
        OLEDBv4,
        OLEDBv12,
        UCanAccess
    }
}
