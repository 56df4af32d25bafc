/*
 * Maps the vwWrongStopIdsInTripTimes view to an Entity Framework entity whose trip-time rows carry
 * optional stop, trip header and time values plus a vehicle type.
 */
namespace GARLELIO.Services.Data.Entities.Views {
	using System;
	using System.Data.Entity.ModelConfiguration;

	public class vwWrongStopIdsInTripTimes
	{
		public int PTNetworkId { get; set; }
		public int TripTimeId { get; set; }
		public Nullable<int> StopId { get; set; }
		public Nullable<int> TripHeaderId { get; set; }
		public Nullable<short> DepartureTime { get; set; }
		public Nullable<short> ArrivalTime { get; set; }
		public int VehicleType { get; set; }
	}

	public class VwWrongStopIdsInTripTimesConfiguration : EntityTypeConfiguration<vwWrongStopIdsInTripTimes>
	{
        public VwWrongStopIdsInTripTimesConfiguration()
        {
			// The key uses only the three non-nullable columns; the nullable ones cannot take part
			// in it.
			HasKey(x => new { x.PTNetworkId, x.TripTimeId, x.VehicleType});

			Property(x => x.PTNetworkId).HasColumnOrder(0);
			Property(x => x.TripTimeId).HasColumnOrder(1);
			Property(x => x.VehicleType).HasColumnOrder(2);

			Map(x => { x.ToTable("vwWrongStopIdsInTripTimes"); });
		}
	}
}
