/*
 * Maps TripHeaderServiceFacilitySet to the dbo.TripHeaderServiceFacilitySet table.
 */
using System.Data.Entity.ModelConfiguration;

namespace GARLELIO.Services.Data.Entities
{
	public class TripHeaderServiceFacilitySetConfiguration : EntityTypeConfiguration<TripHeaderServiceFacilitySet>
{
	public TripHeaderServiceFacilitySetConfiguration()
	{
		ToTable("dbo.TripHeaderServiceFacilitySet");
		// The set id is unique only together with PTNetworkId; the index below serves queries
		// filtering by network alone.
		HasKey(x => new { x.TripHeaderServiceFacilitySetId, x.PTNetworkId });
		HasIndex(x => x.PTNetworkId).IsUnique(false).IsClustered(false);
		Property(x => x.TripHeaderServiceFacilitySetId).HasColumnOrder(0);
		Property(x => x.PTNetworkId).HasColumnOrder(1);
	}
}
}
