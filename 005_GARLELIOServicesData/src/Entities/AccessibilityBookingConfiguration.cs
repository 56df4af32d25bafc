/*
 * Maps AccessibilityBooking to dbo.AccessibilityBooking, keyed on Id then PTNetworkId. A
 * non-unique index on PTNetworkId and ServiceId together supports lookups by network and service.
 */
using System.Data.Entity.ModelConfiguration;

namespace GARLELIO.Services.Data.Entities
{
	public class AccessibilityBookingConfiguration : EntityTypeConfiguration<AccessibilityBooking>
	{
		public AccessibilityBookingConfiguration()
		{
			ToTable("dbo.AccessibilityBooking");
			
			HasKey(x => new { x.Id, x.PTNetworkId });
			HasIndex(x => new { x.PTNetworkId, x.ServiceId }).IsUnique(false).IsClustered(false);
			
			Property(x => x.Id).HasColumnOrder(0);
			Property(x => x.PTNetworkId).HasColumnOrder(1);
		}
	}
}
