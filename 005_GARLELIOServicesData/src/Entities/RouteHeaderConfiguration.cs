/*
 * Maps RouteHeader to dbo.RouteHeader using Entity Framework's fluent API. It sets a composite key
 * of network and route id and two non-unique lookup indexes. It also links route headers
 * one-to-many to stops, stop distances, fare passes, fare user tickets and trip headers, each
 * joined through the same (PTNetworkId, RouteHeaderId) pair.
 */
using System.Data.Entity.Spatial;
using GARLELIO.Services.Data.Contract;

namespace GARLELIO.Services.Data.Entities
{
    public class RouteHeaderConfiguration : System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<RouteHeader>
    {
        public RouteHeaderConfiguration()
                        : base()
        {
            // Primary Key          
            this.ToTable("dbo.RouteHeader");
            // Every child foreign key below is this same two-column pair in this order, so
            // changing the key means changing all five relationships.
            this.HasKey(x => new { x.PTNetworkId, x.RouteHeaderId });
            this.HasIndex(x => new { x.PTNetworkId, x.RouteDirectionId }).IsUnique(false).IsClustered(false);
            this.HasIndex(x => x.PTNetworkId).IsUnique(false).IsClustered(false);

            // Optional here means a RouteStop or trip header can exist with no route header, which
            // RouteStop supports through its nullable RouteHeaderId.
            this.HasMany(e => e.RouteStops)
                    .WithOptional(e => e.RouteHeader)
                    .HasForeignKey(e => new { e.PTNetworkId, e.RouteHeaderId });
            // Required means each stop distance, fare pass and fare user ticket must point at an
            // existing route header row.
            this.HasMany(e => e.RouteStopDistances)
                    .WithRequired(e => e.RouteHeader)
                    .HasForeignKey(e => new { e.PTNetworkId, e.RouteHeaderId });
            this.HasMany(e => e.FarePasses)
                    .WithRequired(e => e.RouteHeader)
                    .HasForeignKey(e => new { e.PTNetworkId, e.RouteHeaderId });
            this.HasMany(e => e.FareUserTickets)
                    .WithRequired(e => e.RouteHeader)
                    .HasForeignKey(e => new { e.PTNetworkId, e.RouteHeaderId });
            this.HasMany(e => e.TripHeaders)
                    .WithOptional(e => e.RouteHeader)
                    .HasForeignKey(e => new { e.PTNetworkId, e.RouteHeaderId });

            this.Property(x => x.Code).HasMaxLength(6);
            this.Property(x => x.PTNetworkId).HasColumnOrder(0);
            this.Property(x => x.RouteHeaderId).HasColumnOrder(1);
        }
    }
}
