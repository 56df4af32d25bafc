/*
 * Entity for one route record under a PTNetwork. It holds vehicle limits, operating times, weekday
 * flags, two geometries and a collection of DRTRouteRoadSpeed rows. For each geometry there is a
 * text property with a public setter, plus a SqlGeometry property rebuilt from that text on every
 * read.
 */
using System.Collections.Generic;
using System.Data.Entity.Spatial;
using GARLELIO.Services.Data.Contract;
using Microsoft.SqlServer.Types;
using Extensions = Core.Common.Extensions.Extensions;

namespace GARLELIO.Services.Data.Entities
{
	public class DRTRoute : IDataTableModel
	{
		public DRTRoute()
		{
			// The list is created up front so road speeds can be added to a new route without a
			// null check.
			DRTRouteRoadSpeeds = new List<DRTRouteRoadSpeed>();
		}
		
		public int PTNetworkId { get; set; }
		public int RouteId { get; set; }
		public int ServiceId { get; set; }
		public int? StopId { get; set; }
		public int VehicleType { get; set; }
		public int VehicleCapacity { get; set; }
		public int NumberOfPickUps { get; set; }
		public double MaximumSpeed { get; set; }
		public double WaitTime { get; set; }
		public int TimeOfOperationTo { get; set; }
		public int TimeOfOperationFrom { get; set; }
		public bool Monday { get; set; }
		public bool Tuesday { get; set; }
		public bool Wednesday { get; set; }
		public bool Thursday { get; set; }
		public bool Friday { get; set; }
		public bool Saturday { get; set; }
		public bool Sunday { get; set; }
		public string TreatAllPickupAreaStatus { get; set; }
		public double ProportionateSpeed { get; set; }

		public DbGeometry PickupAreaLocation { get; set; }

		/// <summary>
		/// Derived from PickupAreaLocationString rather than from PickupAreaLocation, so the two
		/// agree only while the string matches the DbGeometry.
		/// </summary>
		public SqlGeometry PickupAreaLocationGeometry
		{
			get { return Extensions.ToSqlGeometry(PickupAreaLocationString); }
		}

		public DbGeometry DropOffPointLocation { get; set; }

		public SqlGeometry DropOffPointLocationGeometry
		{
			get { return Extensions.ToSqlGeometry(DropOffPointLocationString); }
		}

		public string PickupAreaLocationString { get; set; }

		public string DropOffPointLocationString { get; set; }

		/// <summary>
		/// Builds a seven-character mask from Monday to Sunday, with a letter for each running day
		/// and '-' otherwise. For example, Monday, Wednesday and Saturday only give "M-W--S-".
		/// Tuesday and Thursday both use T, and Saturday and Sunday both use S, so only the
		/// position tells them apart.
		/// </summary>
		public string DaysOfOperation
		{
			get
			{
				return
					(Monday ? "M" : "-") +
					(Tuesday ? "T" : "-") +
					(Wednesday ? "W" : "-") +
					(Thursday ? "T" : "-") +
					(Friday ? "F" : "-") +
					(Saturday ? "S" : "-") +
					(Sunday ? "S" : "-");
			}
		}

		public virtual PTNetwork PTNetwork { get; set; }

		public virtual ICollection<DRTRouteRoadSpeed> DRTRouteRoadSpeeds { get; set; }
	}
}
