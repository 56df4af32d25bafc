/*
 * Defines the RouteStop row, which places a stop at a sequence position on a route within one
 * network. The configuration maps it to dbo.RouteStop with a composite key of network and route
 * stop id.
 */
using System;
using GARLELIO.Services.Data.Contract;

namespace GARLELIO.Services.Data.Entities
{
    public class RouteStop : IDataTableModel
    {
        public int PTNetworkId { get; set; }
        public int RouteStopId { get; set; }
        /// <summary>
        /// This is null when the stop is tied to no route header, because RouteHeaderConfiguration
        /// makes that link optional on this column paired with PTNetworkId.
        /// </summary>
        public Nullable<int> RouteHeaderId { get; set; }
        public Nullable<int> StopId { get; set; }
        public Nullable<int> StopSequence { get; set; }

        public virtual PTNetwork PTNetwork { get; set; }
        public virtual RouteHeader RouteHeader { get; set; }
        public virtual Stop Stop { get; set; }
    }

    public class RouteStopConfiguration : System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<RouteStop>
    {
        public RouteStopConfiguration()
                        : base()
        {
            // Primary Key          
            this.ToTable("dbo.RouteStop");
            this.HasKey(x => new { x.PTNetworkId, x.RouteStopId });
            // Both composite indexes lead with PTNetworkId, matching lookups of a network's route
            // stops by stop or by route.
            this.HasIndex(x => new { x.PTNetworkId, x.StopId }).IsUnique(false).IsClustered(false);
            this.HasIndex(x => new { x.PTNetworkId, x.RouteHeaderId }).IsUnique(false).IsClustered(false);
            this.HasIndex(x => x.PTNetworkId).IsUnique(false).IsClustered(false);

            this.Property(x => x.PTNetworkId).HasColumnOrder(0);
            this.Property(x => x.RouteStopId).HasColumnOrder(1);
        }
    }
}
