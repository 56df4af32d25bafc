/*
 * Links each TripHeader to its RouteHeader through a composite foreign key on network and route,
 * backed by an index on the same pair.
 */
namespace GARLELIO.Services.Data.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class TripHeaderRelationshipToRouteHeader : DbMigration
    {
        public override void Up()
        {
            // Adding the key checks existing rows, so every TripHeader must already have a
            // matching RouteHeader.
            CreateIndex("dbo.TripHeader", new[] { "PTNetworkId", "RouteHeaderId" });
            AddForeignKey("dbo.TripHeader", new[] { "PTNetworkId", "RouteHeaderId" }, "dbo.RouteHeader", new[] { "PTNetworkId", "RouteHeaderId" });
        }
        
        public override void Down()
        {
            // The key is dropped before its index, reversing Up.
            DropForeignKey("dbo.TripHeader", new[] { "PTNetworkId", "RouteHeaderId" }, "dbo.RouteHeader");
            DropIndex("dbo.TripHeader", new[] { "PTNetworkId", "RouteHeaderId" });
        }
    }
}
