/*
 * Maps TripHeaderAssistanceService to the dbo.TripHeaderAssistanceService table through Entity
 * Framework fluent configuration.
 */
using System.Data.Entity.ModelConfiguration;

namespace GARLELIO.Services.Data.Entities
{
	public class TripHeaderAssistanceServiceConfiguration : EntityTypeConfiguration<TripHeaderAssistanceService>
{
	public TripHeaderAssistanceServiceConfiguration()
	{
		ToTable("dbo.TripHeaderAssistanceService");
		// The composite key lets one TripHeaderAssistanceServiceId appear once per PTNetworkId,
		// and the column orders below fix the key's column sequence.
		HasKey(x => new { x.TripHeaderAssistanceServiceId, x.PTNetworkId });
		HasIndex(x => x.PTNetworkId).IsUnique(false).IsClustered(false);
		Property(x => x.TripHeaderAssistanceServiceId).HasColumnOrder(0);
		Property(x => x.PTNetworkId).HasColumnOrder(1);
	}
}
}
