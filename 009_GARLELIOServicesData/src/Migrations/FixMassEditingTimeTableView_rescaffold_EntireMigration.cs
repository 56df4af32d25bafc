/*
 * Rebuilds MassEditingTimeTableView so that each route stop visit lines up with the matching trip
 * time, giving one row per visit per trip. Up and Down each drop the view and then create their
 * own definition, so the order of the two statements in each method matters. The data is read only
 * through the view's SQL.
 */
namespace GARLELIO.Services.Data.Migrations {
    using System.Data.Entity.Migrations;
    
    /// <summary>
    /// The view text is in this class's Up and Down; the migration runner calls them in turn.
    /// </summary>
    public partial class FixMassEditingTimeTableView : DbMigration {
        /// <summary>
        /// Pairs repeated visits by their rank. RouteStop visits are numbered by StopSequence, and
        /// TripTime rows by DepartureTime, within each network, route or trip, and stop.
        /// </summary>
        public override void Up() {

            // CREATE VIEW fails while a view of the same name exists, so the view is dropped
            // first; SCHEMABINDING also holds the referenced tables fixed until this drop.
            Sql("DROP VIEW MassEditingTimeTableView");
            // A loop route visits stop 7 at sequences 2 and 9, and a trip departs stop 7 at 480
            // and 510. Matching Occurance pairs sequence 2 with 480 and sequence 9 with 510,
            // giving two rows where a plain join would give four. This assumes departures at a
            // repeated stop rise in step with sequence. If a trip has fewer times at a stop than
            // the route has visits, the unmatched visits drop out of the inner join. The left join
            // leaves PTNetworkName null when no network row matches.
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
        /// Recreates the view with plain joins and no visit ranking.
        /// </summary>
        public override void Down() {

            // The bound view must be dropped before it can be recreated.
            Sql("DROP VIEW MassEditingTimeTableView");
            // Every TripTime row at a stop joins to every RouteStop visit of that stop on the
            // route. A stop visited twice, with two times on a trip, therefore yields four rows.
            Sql(@"CREATE VIEW [dbo].[MassEditingTimeTableView]
                WITH SCHEMABINDING 
                AS
                SELECT        dbo.RouteStop.RouteStopId, dbo.RouteStop.RouteHeaderId, dbo.RouteHeader.Code AS RouteHeaderCode, dbo.RouteStop.StopId, dbo.Stop.Code AS StopCode, dbo.Stop.Name AS StopName, dbo.RouteStop.StopSequence, 
                                         dbo.Stop.Suspend AS StopSuspended, dbo.RouteStop.PTNetworkId, dbo.PTNetwork.Name AS PTNetworkName, dbo.RouteHeader.ServiceId, dbo.RouteHeader.RouteDirectionId, dbo.RouteDirection.Name AS RouteDirection, 
                                         dbo.Service.OperatorId AS Operator, dbo.Service.VehicleType AS VehicleTypeId, dbo.Service.Number AS ServiceNumber, dbo.TripHeader.TripHeaderId, dbo.TripHeader.Code AS TripHeaderCode, dbo.TripHeader.Monday, 
                                         dbo.TripHeader.Tuesday, dbo.TripHeader.Wednesday, dbo.TripHeader.Thursday, dbo.TripHeader.Friday, dbo.TripHeader.Saturday, dbo.TripHeader.Sunday, dbo.TripHeader.BankHoliday, 
                                         dbo.TripHeader.Suspend AS TripHeaderSuspended, dbo.TripHeader.StartDate, dbo.TripTime.TripTimeId, dbo.TripTime.DepartureTime, dbo.TripTime.ArrivalTime, dbo.TripHeader.EndDate
                FROM            dbo.RouteStop INNER JOIN
                                         dbo.RouteHeader ON dbo.RouteStop.PTNetworkId = dbo.RouteHeader.PTNetworkId AND dbo.RouteStop.PTNetworkId = dbo.RouteHeader.PTNetworkId AND dbo.RouteStop.RouteHeaderId = dbo.RouteHeader.RouteHeaderId AND 
                                         dbo.RouteStop.RouteHeaderId = dbo.RouteHeader.RouteHeaderId INNER JOIN
                                         dbo.Service ON dbo.RouteHeader.ServiceId = dbo.Service.ServiceId AND dbo.RouteHeader.PTNetworkId = dbo.Service.PTNetworkId INNER JOIN
                                         dbo.Stop ON dbo.RouteStop.StopId = dbo.Stop.StopId AND dbo.RouteStop.PTNetworkId = dbo.Stop.PTNetworkId INNER JOIN
                                         dbo.RouteDirection ON dbo.RouteHeader.RouteDirectionId = dbo.RouteDirection.RouteDirectionId AND dbo.RouteHeader.RouteDirectionId = dbo.RouteDirection.RouteDirectionId AND 
                                         dbo.RouteHeader.PTNetworkId = dbo.RouteDirection.PTNetworkId INNER JOIN
                                         dbo.TripHeader ON dbo.RouteStop.PTNetworkId = dbo.TripHeader.PTNetworkId AND dbo.RouteStop.RouteHeaderId = dbo.TripHeader.RouteHeaderId INNER JOIN
                                         dbo.TripTime ON dbo.RouteStop.PTNetworkId = dbo.TripTime.PTNetworkId AND dbo.RouteStop.StopId = dbo.TripTime.StopId AND dbo.TripHeader.TripHeaderId = dbo.TripTime.TripHeaderId LEFT OUTER JOIN
                                         dbo.PTNetwork ON dbo.RouteStop.PTNetworkId = dbo.PTNetwork.PTNetworkId");
        }
    }
}
