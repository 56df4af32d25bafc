/*
 * Maps RouteDirection with a key of network id and direction id, and limits Name to a single
 * character.
 */
using System.Data.Entity.ModelConfiguration;
using GARLELIO.Services.Data.Contract;

namespace GARLELIO.Services.Data.Entities
{
	public class RouteDirectionConfiguration : EntityTypeConfiguration<RouteDirection>
	{
		public RouteDirectionConfiguration()
		{
			ToTable("dbo.RouteDirection");
			HasKey(x => new { x.PTNetworkId, x.RouteDirectionId });

            HasIndex(x => x.PTNetworkId).IsUnique(false).IsClustered(false);

            Property(x => x.PTNetworkId).HasColumnOrder(0);
            Property(x => x.RouteDirectionId).HasColumnOrder(1);
            Property(x => x.Name).HasMaxLength(1);

			// WithOptional lets a route header have no direction, because its RouteDirectionId is
			// nullable. The foreign key pairs that id with the header's own PTNetworkId.
			HasMany(e => e.RouteHeaders).WithOptional(e => e.RouteDirection).HasForeignKey(e => new { e.PTNetworkId, e.RouteDirectionId });
        }
	}
}
