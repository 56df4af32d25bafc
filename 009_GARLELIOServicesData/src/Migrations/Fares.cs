/*
 * Creates and removes the fare tables through Entity Framework 6 migration calls. Up builds four
 * tables whose primary and foreign keys all begin with PTNetworkId, so each row, and each link it
 * makes to another row, stays inside one network. Down undoes this in three steps: first the
 * foreign keys, then the indexes, then the tables. The partial class pairs with its designer half,
 * which supplies the migration Id that Entity Framework records once Up has run.
 */
namespace GARLELIO.Services.Data.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class Fares : DbMigration
    {
        /// <summary>
        /// Deleting a RouteHeader cascades to its user tickets and passes, and through the tickets
        /// to their fare combinations. Links to FareFileSummary and Stop have no cascade, so a
        /// summary or stop that is still referenced cannot be deleted.
        /// </summary>
        public override void Up()
        {
            // Each row is a price between two stops under one user ticket. Because every link
            // pairs PTNetworkId with another column, a row keyed (1, 7) with UserTicketId 3 must
            // point at ticket (1, 3), and its start and end stops must also be in network 1. Price
            // and both sequence columns may be null.
            CreateTable(
                "dbo.FareCombination",
                c => new
                    {
                        PTNetworkId = c.Int(nullable: false),
                        FareCombinationId = c.Int(nullable: false),
                        UserTicketId = c.Int(nullable: false),
                        StartStopId = c.Int(nullable: false),
                        EndStopId = c.Int(nullable: false),
                        Price = c.Single(),
                        StartSequence = c.Int(),
                        EndSequence = c.Int(),
                    })
                .PrimaryKey(t => new { t.PTNetworkId, t.FareCombinationId })
                .ForeignKey("dbo.FareUserTicket", t => new { t.PTNetworkId, t.UserTicketId }, cascadeDelete: true)
                .ForeignKey("dbo.Stop", t => new { t.PTNetworkId, t.EndStopId })
                .ForeignKey("dbo.Stop", t => new { t.PTNetworkId, t.StartStopId })
                .ForeignKey("dbo.PTNetwork", t => t.PTNetworkId)
                .Index(t => new { t.PTNetworkId, t.EndStopId })
                .Index(t => new { t.PTNetworkId, t.StartStopId })
                .Index(t => new { t.PTNetworkId, t.UserTicketId });
            
            // FileSummaryId is nullable, so a ticket can exist without a file summary, while
            // RouteHeaderId is required and its cascade removes the ticket with its route header.
            CreateTable(
                "dbo.FareUserTicket",
                c => new
                    {
                        PTNetworkId = c.Int(nullable: false),
                        UserTicketId = c.Int(nullable: false),
                        RouteHeaderId = c.Int(nullable: false),
                        FileSummaryId = c.Int(),
                        TicketName = c.String(),
                    })
                .PrimaryKey(t => new { t.PTNetworkId, t.UserTicketId })
                .ForeignKey("dbo.RouteHeader", t => new { t.PTNetworkId, t.RouteHeaderId }, cascadeDelete: true)
                .ForeignKey("dbo.FareFileSummary", t => new { t.PTNetworkId, t.FileSummaryId })
                .ForeignKey("dbo.PTNetwork", t => t.PTNetworkId)
                .Index(t => new { t.PTNetworkId, t.FileSummaryId })
                .Index(t => new { t.PTNetworkId, t.RouteHeaderId });
            
            // Links only to the network, so it is the table that tickets and passes point at
            // through their optional FileSummaryId.
            CreateTable(
                "dbo.FareFileSummary",
                c => new
                    {
                        PTNetworkId = c.Int(nullable: false),
                        FileSummaryId = c.Int(nullable: false),
                        FileName = c.String(),
                        Description = c.String(),
                    })
                .PrimaryKey(t => new { t.PTNetworkId, t.FileSummaryId })
                .ForeignKey("dbo.PTNetwork", t => t.PTNetworkId)
                .Index(t => t.PTNetworkId);
            
            // Unlike FareCombination, Price here is required. Like FareUserTicket, it has an
            // optional file summary and a required route header with cascade delete.
            CreateTable(
                "dbo.FarePass",
                c => new
                    {
                        PTNetworkId = c.Int(nullable: false),
                        FaresPassId = c.Int(nullable: false),
                        FileSummaryId = c.Int(),
                        RouteHeaderId = c.Int(nullable: false),
                        PassName = c.String(),
                        Price = c.Single(nullable: false),
                    })
                .PrimaryKey(t => new { t.PTNetworkId, t.FaresPassId })
                .ForeignKey("dbo.RouteHeader", t => new { t.PTNetworkId, t.RouteHeaderId }, cascadeDelete: true)
                .ForeignKey("dbo.FareFileSummary", t => new { t.PTNetworkId, t.FileSummaryId })
                .ForeignKey("dbo.PTNetwork", t => t.PTNetworkId)
                .Index(t => new { t.PTNetworkId, t.RouteHeaderId })
                .Index(t => new { t.PTNetworkId, t.FileSummaryId });
        }
        
        /// <summary>
        /// SQL Server will not drop a table that a foreign key still references, so every link is
        /// removed before any index or table.
        /// </summary>
        public override void Down()
        {
            DropForeignKey("dbo.FareUserTicket", "PTNetworkId", "dbo.PTNetwork");
            DropForeignKey("dbo.FarePass", "PTNetworkId", "dbo.PTNetwork");
            DropForeignKey("dbo.FareFileSummary", "PTNetworkId", "dbo.PTNetwork");
            DropForeignKey("dbo.FareCombination", "PTNetworkId", "dbo.PTNetwork");
            DropForeignKey("dbo.FareUserTicket", new[] { "PTNetworkId", "FileSummaryId" }, "dbo.FareFileSummary");
            DropForeignKey("dbo.FarePass", new[] { "PTNetworkId", "FileSummaryId" }, "dbo.FareFileSummary");
            DropForeignKey("dbo.FareCombination", new[] { "PTNetworkId", "EndStopId" }, "dbo.Stop");
            DropForeignKey("dbo.FareUserTicket", new[] { "PTNetworkId", "RouteHeaderId" }, "dbo.RouteHeader");
            DropForeignKey("dbo.FarePass", new[] { "PTNetworkId", "RouteHeaderId" }, "dbo.RouteHeader");
            DropForeignKey("dbo.FareCombination", new[] { "PTNetworkId", "UserTicketId" }, "dbo.FareUserTicket");
            // Removes the indexes that Up's Index calls created, each named by its table and
            // columns as in Up.
            DropIndex("dbo.FarePass", new[] { "PTNetworkId", "FileSummaryId" });
            DropIndex("dbo.FarePass", new[] { "PTNetworkId", "RouteHeaderId" });
            DropIndex("dbo.FareFileSummary", new[] { "PTNetworkId" });
            DropIndex("dbo.FareUserTicket", new[] { "PTNetworkId", "RouteHeaderId" });
            DropIndex("dbo.FareUserTicket", new[] { "PTNetworkId", "FileSummaryId" });
            DropIndex("dbo.FareCombination", new[] { "PTNetworkId", "UserTicketId" });
            DropIndex("dbo.FareCombination", new[] { "PTNetworkId", "StartStopId" });
            DropIndex("dbo.FareCombination", new[] { "PTNetworkId", "EndStopId" });
            // With no foreign keys left, the tables can be dropped in any order.
            DropTable("dbo.FarePass");
            DropTable("dbo.FareFileSummary");
            DropTable("dbo.FareUserTicket");
            DropTable("dbo.FareCombination");
        }
    }
}
