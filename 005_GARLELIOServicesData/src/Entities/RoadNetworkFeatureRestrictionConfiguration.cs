/*
 * Maps RoadNetworkFeatureRestriction to its table with a three-part key. Its leading network and
 * feature columns match the parent feature's key. A non-unique index on those two columns serves
 * fetching all the restrictions of one feature.
 */
using System.Data.Entity.ModelConfiguration;
using GARLELIO.Services.Data.Contract;
using System.ComponentModel.DataAnnotations.Schema;

namespace GARLELIO.Services.Data.Entities
{
    public class RoadNetworkFeatureRestrictionConfiguration : EntityTypeConfiguration<RoadNetworkFeatureRestriction>
    {
        public RoadNetworkFeatureRestrictionConfiguration()
        {
            ToTable("dbo.RoadNetworkFeatureRestriction");
            HasKey(x => new { x.RoadNetworkId, x.RoadFeatureId, x.RoadFeatureRestrictionId });

			HasIndex(x => new { x.RoadNetworkId, x.RoadFeatureId }).IsUnique(false).IsClustered(false);

			Property(x => x.RoadNetworkId).HasColumnOrder(0);
			Property(x => x.RoadFeatureId).HasColumnOrder(1);
			Property(x => x.RoadFeatureRestrictionId).HasColumnOrder(2);
			Property(x => x.SecondLinkId).HasMaxLength(50);

		}
	}
}
