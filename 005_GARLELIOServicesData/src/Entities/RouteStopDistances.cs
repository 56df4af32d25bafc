/*
 * Stores a cost and a geometry between an origin route stop and a destination route stop on one
 * route, mapped to dbo.RouteStopDistances.
 */
using System.Data.Entity.Spatial;
using GARLELIO.Services.Data.Contract;

namespace GARLELIO.Services.Data.Entities
{
    public class RouteStopDistances : IDataTableModel
    {
        public int RouteStopDistanceId { get; set; }
        public int OriginRouteStopId { get; set; }
        public int DestinationRouteStopId { get; set; }
        public int PTNetworkId { get; set; }
        public int RouteHeaderId { get; set; }
        public double Cost { get; set; }
        public DbGeometry Shape { get; set; }

        public virtual RouteHeader RouteHeader { get; set; }
    }

    public class RouteStopDistancesConfiguration : System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<RouteStopDistances>
    {
        public RouteStopDistancesConfiguration()
                        : base()
        {
            // Primary Key          
            this.ToTable("dbo.RouteStopDistances");
            // Unlike its neighbours, this key is a single id column. The required link to
            // RouteHeader runs through the separate (PTNetworkId, RouteHeaderId) pair, which the
            // index below covers.
            this.HasKey(x => x.RouteStopDistanceId);
            this.HasIndex(x => new { x.PTNetworkId, x.RouteHeaderId }).IsUnique(false).IsClustered(false);
        }
    }
}
