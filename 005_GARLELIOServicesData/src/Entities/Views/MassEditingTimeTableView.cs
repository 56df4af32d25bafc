using System;
using System.Data.Entity.ModelConfiguration;

namespace GARLELIO.Services.Data.Entities.Views
{
	/// <summary>
	/// Flat row from the timetable view for mass editing: one row for each route stop and trip
	/// time, along with the route, stop, service and trip data.
	/// </summary>
	public class MassEditingTimeTableView
	{
		/// <summary>
		/// ID from the route stop 
		/// </summary>
		public int RouteStopId { get; set; }

		/// <summary>
		/// ID from the header route
		/// </summary>
		public int? RouteHeaderId { get; set; }

		/// <summary>
		/// Code from the header route
		/// </summary>
		public string RouteHeaderCode { get; set; }

		/// <summary>
		/// ID from the stop
		/// </summary>
		public int? StopId { get; set; }

		/// <summary>
		/// Stop Code property, from the selected stop.
		/// </summary>
		public string StopCode { get; set; }

		/// <summary>
		/// Stop Name property, from the selected stop.
		/// </summary>
		public string StopName { get; set; }

		/// <summary>
		/// Order of the stop inside of the route
		/// </summary>
		public int? StopSequence { get; set; }

		/// <summary>
		/// Indicate if the current stop is suspended or not
		/// </summary>
		public bool StopSuspended { get; set; }

		/// <summary>
		/// Id from the PTNetwork
		/// </summary>
		public int PTNetworkId { get; set; }

		/// <summary>
		/// Name from the PTNetwork
		/// </summary>
		public string PTNetworkName { get; set; }

		/// <summary>
		/// Id from the Service
		/// </summary>
		public int? ServiceId { get; set; }

		/// <summary>
		/// Id from the RouteDirection
		/// </summary>
		public int? RouteDirectionId { get; set; }

		/// <summary>
		/// Code from the RouteDirection
		/// </summary>
		public string RouteDirection { get; set; }

		/// <summary>
		/// Company asociated from the Service
		/// </summary>
		public string Operator { get; set; }

		/// <summary>
		/// Id from the VehicleType
		/// </summary>
		public int VehicleTypeId { get; set; }

		/// <summary>
		/// Service Number from the Service
		/// </summary>
		public string ServiceNumber { get; set; }

		/// <summary>
		/// Id from the TripHeader
		/// </summary>
		public int TripHeaderId { get; set; }

		/// <summary>
		/// Code from the Trip
		/// </summary>
		public string TripHeaderCode { get; set; }

		/// <summary>
		/// Indicated if the current trip run on the monday
		/// </summary>
		public string Monday { get; set; }

		/// <summary>
		/// Indicated if the current trip run on the tuesday
		/// </summary>
		public string Tuesday { get; set; }

		/// <summary>
		/// Indicated if the current trip run on the wednesday
		/// </summary>
		public string Wednesday { get; set; }

		/// <summary>
		/// Indicated if the current trip run on the Thursday
		/// </summary>
		public string Thursday { get; set; }

		/// <summary>
		/// Indicated if the current trip run on the Friday
		/// </summary>
		public string Friday { get; set; }

		/// <summary>
		/// Indicated if the current trip run on the Saturday
		/// </summary>
		public string Saturday { get; set; }

		/// <summary>
		/// Indicated if the current trip run on the Sunday
		/// </summary>
		public string Sunday { get; set; }

		/// <summary>
		/// Indicated if the current trip runs during bank holidays
		/// </summary>
		public string BankHoliday { get; set; }

		/// <summary>
		/// Indicate if the trip is suspended or not.
		/// </summary>
		public bool TripHeaderSuspended { get; set; }

		/// <summary>
		/// Start date from the current trip.
		/// </summary>
		public DateTime? StartDate { get; set; }

		/// <summary>
		/// Id form the current departure time
		/// </summary>
		public int TripTimeId { get; set; }

		/// <summary>
		/// DepartureTime
		/// </summary>
		public short? DepartureTime { get; set; }

		/// <summary>
		/// Arrival time in the current stop
		/// </summary>
		public short? ArrivalTime { get; set; }

		/// <summary>
		/// End date from the current trip.
		/// </summary>
		public DateTime? EndDate { get; set; }
	}
	/// <summary>
	/// The view has no single primary key, so Entity Framework uses these five columns as the key
	/// to tell rows apart. If two rows share all five values, they are read back as one entity.
	/// </summary>
	public class MassEditingTimeTableViewConfiguration : EntityTypeConfiguration<MassEditingTimeTableView>
	{
		public MassEditingTimeTableViewConfiguration()
		{
			HasKey(x => new { x.RouteStopId, x.PTNetworkId,x.VehicleTypeId,
							  x.TripHeaderId,x.TripTimeId });
			// These limits match the view columns, so values longer than them fail validation.
			Property(x => x.RouteHeaderCode).HasMaxLength(6);
			Property(x => x.StopCode).HasMaxLength(30);
			Property(x => x.StopName).HasMaxLength(48);
			Property(x => x.PTNetworkName).HasMaxLength(100);
			// The direction code is a single character.
			Property(x => x.RouteDirection).HasMaxLength(1);
			Property(x => x.ServiceNumber).HasMaxLength(40);
			Property(x => x.TripHeaderCode).HasMaxLength(6);
			Property(x => x.Operator).HasMaxLength(4);
			// Each day flag is a single character per day, and bank holidays are flagged the same
			// way.
			Property(x => x.Monday).HasMaxLength(1);
			Property(x => x.Tuesday).HasMaxLength(1);
			Property(x => x.Wednesday).HasMaxLength(1);
			Property(x => x.Thursday).HasMaxLength(1);
			Property(x => x.Friday).HasMaxLength(1);
			Property(x => x.Saturday).HasMaxLength(1);
			Property(x => x.Sunday).HasMaxLength(1);
			Property(x => x.BankHoliday).HasMaxLength(1);
			// Mapped as a table, so Entity Framework treats the view as if it could be written to.
			Map(x => { x.ToTable("MassEditingTimeTableView"); });
		}
	}
}
