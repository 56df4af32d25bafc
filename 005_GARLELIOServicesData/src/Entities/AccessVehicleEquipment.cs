/*
 * Holds one row of the dbo.AccessVehicleEquipment table as an Entity Framework entity. Every
 * attribute except the two integer keys is stored as a string, including the flags, the
 * measurements, the seven day columns and the times. AccessVehicleEquipmentConfiguration maps it
 * and keys each row on Id together with PTNetworkId.
 */
using GARLELIO.Services.Data.Contract;

namespace GARLELIO.Services.Data.Entities
{
	public class AccessVehicleEquipment : IDataTableModel
	{
		public int Id { get; set; }

		/// <summary>
		/// Second half of the composite key, so the same Id may appear again under a different
		/// PTNetworkId. It also has its own non-unique index.
		/// </summary>
		public int PTNetworkId { get; set; }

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

		/// <summary>
		/// Foreign entity
		/// </summary>
		public virtual PTNetwork PTNetwork { get; set; }

	}
}
