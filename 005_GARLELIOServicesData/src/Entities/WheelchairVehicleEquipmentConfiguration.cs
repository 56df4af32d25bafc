/*
 * Maps WheelchairVehicleEquipment to its dbo table.
 */
using System.Data.Entity.ModelConfiguration;

namespace GARLELIO.Services.Data.Entities
{
	public class WheelchairVehicleEquipmentConfiguration : EntityTypeConfiguration<WheelchairVehicleEquipment>
{
	public WheelchairVehicleEquipmentConfiguration()
	{
		ToTable("dbo.WheelchairVehicleEquipment");
		// The id is unique per PTNetworkId only; PTNetworkId also gets a non-unique index.
		HasKey(x => new { x.Id, x.PTNetworkId });
		HasIndex(x => x.PTNetworkId).IsUnique(false).IsClustered(false);
		Property(x => x.Id).HasColumnOrder(0);
		Property(x => x.PTNetworkId).HasColumnOrder(1);
	}
}
}
