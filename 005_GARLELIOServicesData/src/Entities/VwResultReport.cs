/*
 * Read model over the vwResultReport view: one origin-to-destination result row per result within
 * a result header, with coordinates and total journey time.
 */
using GARLELIO.Services.Data.Contract;

namespace GARLELIO.Services.Data.Entities
{
	// Table [vwResultReport]
	public class VwResultReport : IDataTableModel
{
	public int ResultHeaderId {get;set;}
	public int ResultId {get;set;}
	public int? OriginId {get;set;}
	public string OriginName {get;set;}
	/// <summary>
	/// Coordinates are nullable doubles, so a row may lack a position.
	/// </summary>
	public double? OriginXCoord {get;set;}
	public double? OriginYCoord {get;set;}
	public int? DestinationId {get;set;}
	public string DestinationName {get;set;}
	public string DestinationDescription {get;set;}
	public double? DestinationXCoord {get;set;}
	public double? DestinationYCoord {get;set;}
	/// <summary>
	/// Nullable; no unit is defined here.
	/// </summary>
	public double? TotalJourneyTime {get;set;}
}
}
