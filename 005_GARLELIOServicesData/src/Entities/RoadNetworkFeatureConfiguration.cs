/*
 * Maps RoadNetworkFeature to its table with a composite key of network id and feature id, so a
 * feature id only has to be unique within one network. It adds two non-unique lookup indexes, caps
 * string lengths, marks three computed columns and links restrictions through the same two-part
 * key.
 */
using System.Data.Entity.ModelConfiguration;
using GARLELIO.Services.Data.Contract;
using System.ComponentModel.DataAnnotations.Schema;

namespace GARLELIO.Services.Data.Entities
{
    public class RoadNetworkFeatureConfiguration : EntityTypeConfiguration<RoadNetworkFeature>
    {
        public RoadNetworkFeatureConfiguration()
        {
            ToTable("dbo.RoadNetworkFeature");
            HasKey(x => new { x.RoadNetworkId, x.RoadFeatureId });

            HasIndex(x => x.RoadNetworkId).IsUnique(false).IsClustered(false);
            // Speeds up finding a link by RoadLinkId inside one network. The index is not unique,
            // so two features in the same network may share a RoadLinkId.
            HasIndex(x => new { x.RoadNetworkId, x.RoadLinkId }).IsUnique(false).IsClustered(false);

            Property(x => x.RoadNetworkId).HasColumnOrder(0);
            Property(x => x.RoadFeatureId).HasColumnOrder(1);
            Property(x => x.RoadLinkId).HasMaxLength(50);
            Property(x => x.USRN).HasMaxLength(50);
			Property(x => x.Name).HasMaxLength(500);
			Property(x => x.Number).HasMaxLength(100);
            Property(x => x.LocationString).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Computed);
            Property(x => x.ShortRoadLinkId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Computed);
			Property(x => x.HasRestriction).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Computed);
			HasMany(e => e.RoadNetworkFeatureRestrictions).WithRequired(e => e.RoadNetworkFeature).HasForeignKey(e => new { e.RoadNetworkId, e.RoadFeatureId });
        }
    }
}
