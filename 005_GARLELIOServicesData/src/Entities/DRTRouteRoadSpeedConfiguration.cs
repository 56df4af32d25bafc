/*
 * Maps DRTRouteRoadSpeed to dbo.DRTRouteRoadSpeed with a three-part key in network, route,
 * speed-id column order. It adds non-unique indexes on road type and on the network-route pair
 * that DRTRouteConfiguration uses as the foreign key.
 */
using System.Data.Entity.ModelConfiguration;

namespace GARLELIO.Services.Data.Entities
{
  public class DRTRouteRoadSpeedConfiguration : EntityTypeConfiguration<DRTRouteRoadSpeed>
  {
    public DRTRouteRoadSpeedConfiguration()
    {
      this.ToTable("dbo.DRTRouteRoadSpeed");
      this.HasKey(x => new { x.PTNetworkId, x.DRTRouteId, x.DRTRouteSpeedId });
      this.HasIndex(x => x.RoadTypeId).IsUnique(false).IsClustered(false);
      this.HasIndex(x => new { x.PTNetworkId, x.DRTRouteId }).IsUnique(false).IsClustered(false);
      this.Property(x => x.PTNetworkId).HasColumnOrder(0);
      this.Property(x => x.DRTRouteId).HasColumnOrder(1);
      this.Property(x => x.DRTRouteSpeedId).HasColumnOrder(2);
    }
  }
}
