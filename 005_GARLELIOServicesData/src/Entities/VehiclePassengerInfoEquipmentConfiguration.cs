/*
 * Maps VehiclePassengerInfoEquipment to its dbo table.
 */
using System.Data.Entity.ModelConfiguration;

namespace GARLELIO.Services.Data.Entities
{
	public class VehiclePassengerInfoEquipmentConfiguration : EntityTypeConfiguration<VehiclePassengerInfoEquipment>
{
	public VehiclePassengerInfoEquipmentConfiguration()
	{
		ToTable("dbo.VehiclePassengerInfoEquipment");
		// The id is unique per PTNetworkId, not on its own; PTNetworkId also gets a non-unique
		// index.
		HasKey(x => new { x.Id, x.PTNetworkId });
		HasIndex(x => x.PTNetworkId).IsUnique(false).IsClustered(false);
		Property(x => x.Id).HasColumnOrder(0);
		Property(x => x.PTNetworkId).HasColumnOrder(1);
	}
}
}
