/*
 * Describes rows of the vwPTNetworkSummary database view as an Entity Framework entity; the
 * configuration class gives it a key, column positions and the view name when the model is built.
 */
namespace GARLELIO.Services.Data.Entities.Views {
	using System.Data.Entity.ModelConfiguration;

	public class vwPTNetworkSummary
	{
		public int PTNetworkId { get; set; }
		public int MaxServiceId { get; set; }
		public int MaxRouteHeaderId { get; set; }
		public int MaxRouteStopId { get; set; }
		public int MaxTripTimeId { get; set; }
		public int MaxTripHeaderId { get; set; }
		public int MaxStopId { get; set; }
		public int MaxRouteDirectionId { get; set; }
	}

	public class VwPTNetworkSummaryConfiguration : EntityTypeConfiguration<vwPTNetworkSummary>
	{
        public VwPTNetworkSummaryConfiguration()
        {
			// Every column joins the key, so two rows count as the same entity only when all eight
			// values match.
			HasKey(x => new { x.PTNetworkId, x.MaxServiceId, x.MaxRouteHeaderId, x.MaxRouteStopId, x.MaxTripTimeId, x.MaxTripHeaderId, x.MaxStopId, x.MaxRouteDirectionId});

			Property(x => x.PTNetworkId).HasColumnOrder(0);
			Property(x => x.MaxServiceId).HasColumnOrder(1);
			Property(x => x.MaxRouteHeaderId).HasColumnOrder(2);
			Property(x => x.MaxRouteStopId).HasColumnOrder(3);
			Property(x => x.MaxTripTimeId).HasColumnOrder(4);
			Property(x => x.MaxTripHeaderId).HasColumnOrder(5);
			Property(x => x.MaxStopId).HasColumnOrder(6);
			Property(x => x.MaxRouteDirectionId).HasColumnOrder(7);

			// ToTable points the entity at the view by name.
			Map(x => { x.ToTable("vwPTNetworkSummary"); });
		}
	}
}
