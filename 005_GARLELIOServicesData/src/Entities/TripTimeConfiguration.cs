/*
 * Maps TripTime to dbo.TripTime with a composite key and two lookup indexes.
 */
using System.Data.Entity.ModelConfiguration;

namespace GARLELIO.Services.Data.Entities
{
	public class TripTimeConfiguration : EntityTypeConfiguration<TripTime>
{
	public TripTimeConfiguration()
	{
		ToTable("dbo.TripTime");
		// PTNetworkId leads the key here, matching column orders 0 and 1 below.
		HasKey(x => new { x.PTNetworkId, x.TripTimeId });
		HasIndex(x => x.TripHeaderId).IsUnique(false).IsClustered(false);
		// Serves lookups by stop, or by stop and trip together.
		HasIndex(x => new { x.StopId, x.TripHeaderId }).IsUnique(false).IsClustered(false);
		Property(x => x.PTNetworkId).HasColumnOrder(0);
		Property(x => x.TripTimeId).HasColumnOrder(1);
	}
}
}
