using System.Data.Entity.ModelConfiguration;

namespace GARLELIO.Services.Data.Entities
{
	public class VehicleTypeConfiguration : EntityTypeConfiguration<VehicleType>
{
	public VehicleTypeConfiguration()
	{
		// Maps VehicleType to dbo.VehicleType.
		ToTable("dbo.VehicleType");
		// A single-column key, so ids are unique table-wide.
		HasKey(x => x.Id);
		Property(x => x.Name).HasMaxLength(50);
	}
}
}
