/*
 * Maps AccessVehicleEquipment to dbo.AccessVehicleEquipment with a composite key and a separate
 * non-unique, non-clustered index on PTNetworkId.
 */
using System.Data.Entity.ModelConfiguration;

namespace GARLELIO.Services.Data.Entities
{
	public class AccessVehicleEquipmentConfiguration : EntityTypeConfiguration<AccessVehicleEquipment>
	{
		public AccessVehicleEquipmentConfiguration()
		{
			ToTable("dbo.AccessVehicleEquipment");

			HasKey(x => new { x.Id, x.PTNetworkId });
			HasIndex(x => x.PTNetworkId).IsUnique(false).IsClustered(false);

			// The column order puts Id first and PTNetworkId second in the composite key.
			Property(x => x.Id).HasColumnOrder(0);
			Property(x => x.PTNetworkId).HasColumnOrder(1);
		}
	}
}
