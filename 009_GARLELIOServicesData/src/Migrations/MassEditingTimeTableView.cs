/*
 * Creates and drops a schema-bound SQL view that flattens timetables into one row per trip time at
 * each route stop, with route, service, stop, direction, trip header and network details. Up
 * creates the view and Down drops it.
 */
namespace GARLELIO.Services.Data.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class MassEditingTimeTableView : DbMigration
    {
        /// <summary>
        /// WITH SCHEMABINDING makes SQL Server refuse to drop the base tables or alter their
        /// referenced columns while the view exists, so later migrations touching them must drop
        /// the view first.
        /// </summary>
        public override void Up()
        {
            // A route can visit the same stop twice, so route stops are numbered per network,
            // route header and stop by StopSequence, and trip times per network, trip header and
            // stop by DepartureTime. Joining on that number pairs the nth visit with the nth time.
            // For example, stop 7 at sequences 2 and 9, with times 08:05 and 08:40, gives sequence
            // 2 with 08:05 and sequence 9 with 08:40. The inner joins drop rows with no match,
            // while the PTNetwork left join keeps rows and leaves the name null.
            Sql(@"CREATE VIEW [dbo].[MassEditingTimeTableView]
                WITH SCHEMABINDING 
                AS
                SELECT
             RouteStop.RouteStopId, 
             RouteStop.RouteHeaderId, 
             dbo.RouteHeader.Code AS RouteHeaderCode, 
             RouteStop.StopId, 
             dbo.Stop.Code AS StopCode, 
             dbo.Stop.Name AS StopName, 
             RouteStop.StopSequence, 
             dbo.Stop.Suspend AS StopSuspended, 
             RouteStop.PTNetworkId, 
             dbo.PTNetwork.Name AS PTNetworkName, 
             dbo.RouteHeader.ServiceId, 
             dbo.RouteHeader.RouteDirectionId, 
             dbo.RouteDirection.Name AS RouteDirection, 
             dbo.Service.OperatorId AS Operator, 
             dbo.Service.VehicleType AS VehicleTypeId, 
             dbo.Service.Number AS ServiceNumber, 
             dbo.TripHeader.TripHeaderId, 
             dbo.TripHeader.Code AS TripHeaderCode, 
             dbo.TripHeader.Monday, 
             dbo.TripHeader.Tuesday, 
             dbo.TripHeader.Wednesday, 
             dbo.TripHeader.Thursday, 
             dbo.TripHeader.Friday, 
             dbo.TripHeader.Saturday, 
             dbo.TripHeader.Sunday, 
             dbo.TripHeader.BankHoliday, 
             dbo.TripHeader.Suspend AS TripHeaderSuspended, 
             dbo.TripHeader.StartDate, 
             TripTime.TripTimeId, 
             TripTime.DepartureTime, 
             TripTime.ArrivalTime,
             dbo.TripHeader.EndDate
            FROM (
             SELECT
                RouteStopId,
                RouteHeaderId,
                StopId,
                StopSequence,
                PTNetworkId,
                ROW_NUMBER() OVER(PARTITION BY PTNetworkId, RouteHeaderId, StopId ORDER BY StopSequence) as Occurance
             FROM dbo.RouteStop 
            ) RouteStop
            INNER JOIN dbo.RouteHeader 
             ON RouteStop.PTNetworkId = dbo.RouteHeader.PTNetworkId 
             AND RouteStop.RouteHeaderId = dbo.RouteHeader.RouteHeaderId 
            INNER JOIN dbo.Service 
             ON dbo.RouteHeader.ServiceId = dbo.Service.ServiceId 
             AND dbo.RouteHeader.PTNetworkId = dbo.Service.PTNetworkId 
            INNER JOIN dbo.Stop ON RouteStop.StopId = dbo.Stop.StopId 
             AND RouteStop.PTNetworkId = dbo.Stop.PTNetworkId 
            INNER JOIN dbo.RouteDirection 
             ON dbo.RouteHeader.RouteDirectionId = dbo.RouteDirection.RouteDirectionId 
             AND dbo.RouteHeader.PTNetworkId = dbo.RouteDirection.PTNetworkId 
            INNER JOIN dbo.TripHeader 
             ON RouteStop.PTNetworkId = dbo.TripHeader.PTNetworkId 
             AND RouteStop.RouteHeaderId = dbo.TripHeader.RouteHeaderId 
            INNER JOIN (
             SELECT
                TripTimeId,
                DepartureTime,
                ArrivalTime,
                PTNetworkId,
                StopId,
                TripHeaderId,
                ROW_NUMBER() OVER(PARTITION BY PTNetworkId, TripHeaderId, StopId ORDER BY DepartureTime) as Occurance
             FROM dbo.TripTime) TripTime
             ON RouteStop.PTNetworkId = TripTime.PTNetworkId 
             AND RouteStop.StopId = TripTime.StopId 
             AND dbo.TripHeader.TripHeaderId = TripTime.TripHeaderId 
             AND RouteStop.Occurance = TripTime.Occurance
            LEFT OUTER JOIN dbo.PTNetwork 
             ON RouteStop.PTNetworkId = dbo.PTNetwork.PTNetworkId");
        }
        
        /// <summary>
        /// Reverses Up; the unqualified name resolves against the connection's default schema.
        /// </summary>
        public override void Down()
        {
            Sql(@"DROP VIEW MassEditingTimeTableView");    
        }
    }
}
