/*
 * Entity describing named passenger information equipment within a PTNetwork, with the days and
 * time window it applies to, all as strings.
 */
using GARLELIO.Services.Data.Contract;

namespace GARLELIO.Services.Data.Entities
{
	public class VehiclePassengerInfoEquipment : IDataTableModel
{
	public int Id { get; set; }
	public int PTNetworkId { get; set; }
	public string PassengerInfo { get; set; }
	public string AccessibilityInfo { get; set; }
	public string Name { get; set; }
	/// <summary>
	/// The day fields are strings; their allowed values are not checked here.
	/// </summary>
	public string Monday { get; set; }
	public string Tuesday { get; set; }
	public string Wednesday { get; set; }
	public string Thursday { get; set; }
	public string Friday { get; set; }
	public string Saturday { get; set; }
	public string Sunday { get; set; }
	/// <summary>
	/// StartTime, EndTime and DayOffset are strings too, so any parsing or validation happens in
	/// the code that uses them.
	/// </summary>
	public string StartTime { get; set; }
	public string EndTime { get; set; }
	public string DayOffset { get; set; }

	public virtual PTNetwork PTNetwork { get; set; }
}
}
