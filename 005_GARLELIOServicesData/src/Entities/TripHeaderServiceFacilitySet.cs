/*
 * Entity holding the facility and fare class lists of one trip header within a PTNetwork, each
 * list kept as a plain string.
 */
using GARLELIO.Services.Data.Contract;

namespace GARLELIO.Services.Data.Entities
{
	public class TripHeaderServiceFacilitySet : IDataTableModel
{
	public int TripHeaderServiceFacilitySetId {get;set;}
	public int PTNetworkId {get;set;}
	/// <summary>
	/// TripHeaderId has no navigation property here, so no relationship to a trip header is
	/// declared by this class.
	/// </summary>
	public int TripHeaderId {get;set;}
	public string CateringFacilityList {get;set;}
	public string FareClasses {get;set;}
	public string NuisanceFacilityList {get;set;}
	public string PassengerCommsFacilityList {get;set;}
	public string SanitaryFacilityList {get;set;}
	public string AccommodationFacilityList {get;set;}
	public string LuggageCarriageFacilityList {get;set;}
	public string ReservationFacilityList {get;set;}

	/// <summary>
	/// Virtual, so Entity Framework proxies can lazy-load the network.
	/// </summary>
	public virtual PTNetwork PTNetwork { get; set; }
}
}
