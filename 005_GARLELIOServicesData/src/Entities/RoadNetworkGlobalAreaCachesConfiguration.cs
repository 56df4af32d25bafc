/*
 * Maps the global area cache entity with a single Id key and separate non-unique indexes on its
 * two foreign key columns; the relationships themselves are declared in the RoadNetwork and
 * RoadType configurations.
 */
using System.Data.Entity.ModelConfiguration;
using GARLELIO.Services.Data.Contract;

namespace GARLELIO.Services.Data.Entities
{
    public class RoadNetworkGlobalAreaCachesConfiguration : EntityTypeConfiguration<RoadNetworkGlobalAreaCaches>
    {
        public RoadNetworkGlobalAreaCachesConfiguration()
        {
            ToTable("dbo.RoadNetworkGlobalAreaCaches");

            HasKey(x => x.Id);

            HasIndex(x => x.RoadNetworkId).IsUnique(false).IsClustered(false);
            HasIndex(x => x.RoadTypeId).IsUnique(false).IsClustered(false);
        }
    }
}
