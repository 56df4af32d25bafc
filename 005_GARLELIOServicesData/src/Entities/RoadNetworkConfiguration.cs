/*
 * Maps the RoadNetwork entity to its table for Entity Framework: it names the table, caps the
 * length of four string columns and declares three one-to-many links to child tables.
 */
using System.Data.Entity.ModelConfiguration;

namespace GARLELIO.Services.Data.Entities
{
    public class RoadNetworkConfiguration : EntityTypeConfiguration<RoadNetwork>
    {
        public RoadNetworkConfiguration()
        {
            ToTable("dbo.RoadNetwork");
            Property(x => x.Name).HasMaxLength(100);
            Property(x => x.Description).HasMaxLength(500);
            Property(x => x.Path).HasMaxLength(500);
            Property(x => x.Extent).HasMaxLength(4000);

            // Each link uses WithRequired, so the child's RoadNetworkId is a non-nullable foreign
            // key and every child row must point at one existing road network.
            HasMany(x => x.RoadNetworkFeatures)
                .WithRequired(x => x.RoadNetwork)
                .HasForeignKey(x => x.RoadNetworkId);

            HasMany(x => x.RoadNetworkGlobalAreaCaches)
                .WithRequired(x => x.RoadNetwork)
                .HasForeignKey(x => x.RoadNetworkId);

            HasMany(x => x.PTALResultHeaders)
                .WithRequired(x => x.RoadNetwork)
                .HasForeignKey(x => x.RoadNetworkId);
        }
    }
}
