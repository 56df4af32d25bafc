/*
 * Maps DRTRoute onto dbo.DRTRoute with Entity Framework's fluent API. It sets a composite
 * network-and-route key, a non-unique network index, two database-computed location strings, one
 * unmapped property and a required one-to-many link to road speeds.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

namespace GARLELIO.Services.Data.Entities
{
    public class DRTRouteConfiguration : EntityTypeConfiguration<DRTRoute>
    {
        public DRTRouteConfiguration()
        {
            this.ToTable("dbo.DRTRoute");
            this.HasKey(x => new {x.PTNetworkId, x.RouteId});

            this.HasIndex(x => x.PTNetworkId).IsUnique(false).IsClustered(false);
            this.Property(x => x.PTNetworkId).HasColumnOrder(0);
            this.Property(x => x.RouteId).HasColumnOrder(1);
            this.Property(x => x.TreatAllPickupAreaStatus).HasMaxLength(16);
            // Computed columns are read back after saves and are not written by Entity Framework.
            this.Property(x => x.PickupAreaLocationString).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Computed);
            this.Property(x => x.DropOffPointLocationString).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Computed);
            this.Ignore(x => x.DaysOfOperation);

            this.HasMany(e => e.DRTRouteRoadSpeeds).WithRequired(e => e.DRTRoute).HasForeignKey(e => new {e.PTNetworkId, e.DRTRouteId});
        }
    }
}
