/*
 * Entity describing named wheelchair equipment of a vehicle within a PTNetwork: what it suits,
 * booking needs, access dimensions and the days and times it applies.
 */
using GARLELIO.Services.Data.Contract;

namespace GARLELIO.Services.Data.Entities
{
	public class WheelchairVehicleEquipment : IDataTableModel
{
	public int Id { get; set; }
	public int PTNetworkId { get; set; }
	public string SuitableFor { get; set; }
	public string BookingRequired { get; set; }
	public string Name { get; set; }
	/// <summary>
	/// Count and size values are stored as strings, so arithmetic on them needs parsing first.
	/// </summary>
	public string NumberOfWheelChairAreas { get; set; }
	public string WidthOfAccessArea { get; set; }
	public string HeightOfAccessArea { get; set; }
	public string WheelchairTurningCircle { get; set; }
	public string BookingNumber { get; set; }
	/// <summary>
	/// The day flags and the StartTime, EndTime and DayOffset window are strings with no format
	/// enforced by this class.
	/// </summary>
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

	/// <summary>
	/// Virtual, so Entity Framework proxies can lazy-load the owning network.
	/// </summary>
	public virtual PTNetwork PTNetwork { get; set; }
}
}
