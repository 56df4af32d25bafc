/*
 * Maps RoadType to its table with its key on Id by naming convention, caps Name at 500 characters
 * and declares two one-to-many links whose children must each carry a RoadTypeId.
 */
using System.Data.Entity.ModelConfiguration;

namespace GARLELIO.Services.Data.Entities
{
    public class RoadTypeConfiguration : EntityTypeConfiguration<RoadType>
    {
        public RoadTypeConfiguration()
        {
            ToTable("dbo.RoadType");
            Property(x => x.Name).HasMaxLength(500);

            HasMany(x => x.DRTRouteRoadSpeeds)
                .WithRequired(x => x.RoadType)
                .HasForeignKey(x => x.RoadTypeId);

            HasMany(x => x.RoadNetworkGlobalAreaCaches)
                .WithRequired(x => x.RoadType)
                .HasForeignKey(x => x.RoadTypeId);
        }
    }
}
