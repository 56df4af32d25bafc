/*
 * One timed call of a trip at a stop, linking stop and trip header within a PTNetwork.
 */
using GARLELIO.Services.Data.Contract;

namespace GARLELIO.Services.Data.Entities
{
	public class TripTime : IDataTableModel
{
	public int PTNetworkId {get;set;}
	public int TripTimeId {get;set;}
	public int? StopId {get;set;}
	public int? TripHeaderId {get;set;}
	/// <summary>
	/// Both times are nullable shorts; their unit is not fixed by this class.
	/// </summary>
	public short? DepartureTime {get;set;}
	public short? ArrivalTime {get;set;}
	/// <summary>
	/// Unlike StopId and TripHeaderId, this id has no navigation property.
	/// </summary>
	public int? StopAccessibilityId { get; set; }

	public virtual PTNetwork PTNetwork { get; set; }
	public virtual Stop Stop { get; set; }
	public virtual TripHeader TripHeader { get; set; }
}
}
