/*
 * Holds SQL view definitions as C# string constants for code-based migrations to run against SQL
 * Server. Each string begins at the VIEW keyword, so it must be prefixed with CREATE or ALTER
 * before it is executed. The views flatten trips to service numbers, expose stop columns, report
 * the highest key per network, list trip times whose stop has no Stop row, and build one row per
 * timed stop visit for timetable editing. Most joins match on PTNetworkId as well as the id, so
 * rows from different networks that share an id are never paired.
 */
namespace GARLELIO.Services.Data.Migrations.RawScripts
{
	/// <summary>
	/// Raw scripts to be added via code-based migration classes.
	/// </summary>
	internal class ViewsScripts
	{
		#region Strings
		/// <summary>
		/// Gives one row per trip header with the Number of the service its route header belongs
		/// to. The chain runs Service to RouteHeader to TripHeader, and every step matches both the
		/// id and PTNetworkId. Because all joins are inner, a trip whose route header or service
		/// row is absent does not appear.
		/// </summary>
		public const string vwTripHeadersServiceNumber = "VIEW [dbo].[VwTripHeadersServiceNumber]\r\n" +
			"                AS\r\n" +
			"                SELECT     TripHeader.PTNetworkId, TripHeader.TripHeaderId, Service.Number\r\n" +
			"                FROM       Service INNER JOIN\r\n" +
			"                RouteHeader ON Service.ServiceId = RouteHeader.ServiceId AND Service.PTNetworkId = RouteHeader.PTNetworkId INNER JOIN\r\n" +
			"                TripHeader ON RouteHeader.RouteHeaderId = TripHeader.RouteHeaderId AND RouteHeader.PTNetworkId = TripHeader.PTNetworkId";

		/// <summary>
		/// SELECT * fixes the column list when the view is created, so columns added to Stop later
		/// stay hidden until the view is recreated or refreshed.
		/// </summary>
		public const string vwTmpPTNetworkStops = "VIEW [dbo].[vwTmpPTNetworkStops] as SELECT * FROM [Stop]";
		/// <summary>
		/// Same full copy of Stop as the view above, with the same fixed column list taken when it
		/// is created.
		/// </summary>
		public const string vwTmpClosestStop = "VIEW [dbo].[vwTmpClosestStop] as SELECT * FROM stop;";
		/// <summary>
		/// Exposes only the network, id and code of each stop, one row per Stop row, with no
		/// filtering.
		/// </summary>
		public const string vwLimitedStopInfo = "VIEW [dbo].[vwLimitedStopInfo]\r\n" +
			"                AS\r\n" +
			"                SELECT     PTNetworkId, StopId, Code\r\n" +
			"                FROM         dbo.Stop";
		/// <summary>
		/// Gives one row per PTNetwork holding the highest id found in each of seven tables for
		/// that network. Each derived table groups by PTNetworkId before joining, so the seven left
		/// joins never multiply rows. ISNULL turns a missing group into 0; for example, a network
		/// with services 1 to 12 and no stops reports MaxServiceId 12 and MaxStopId 0. TOP (100)
		/// PERCENT is what lets SQL Server accept the ORDER BY inside a view definition.
		/// </summary>
		public const string vwPTNetworkSummary = "VIEW [dbo].[vwPTNetworkSummary]\r\n" +
			"                AS\r\n" +
			"                \tSELECT     TOP (100) PERCENT dbo.PTNetwork.PTNetworkId, ISNULL(sservice.MaxServiceId, 0) AS MaxServiceId, ISNULL(srouteheader.MaxRouteHeaderId, 0) \r\n" +
			"                \t\t\t\t\t\t  AS MaxRouteHeaderId, ISNULL(sroutestop.MaxRouteStopId, 0) AS MaxRouteStopId, ISNULL(striptime.MaxTripTimeId, 0) AS MaxTripTimeId, \r\n" +
			"                \t\t\t\t\t\t  ISNULL(stripheader.MaxTripHeaderId, 0) AS MaxTripHeaderId, ISNULL(sstop.MaxStopId, 0) AS MaxStopId, ISNULL(sRouteDirection.MaxRouteDirectionId, 0) \r\n" +
			"                \t\t\t\t\t\t  AS MaxRouteDirectionId\r\n" +
			"                \tFROM         dbo.PTNetwork LEFT OUTER JOIN\r\n" +
			"                \t\t\t\t\t\t\t  (SELECT     PTNetworkId, MAX(ServiceId) AS MaxServiceId\tFROM          dbo.Service GROUP BY PTNetworkId) AS sservice ON dbo.PTNetwork.PTNetworkId = sservice.PTNetworkId LEFT OUTER JOIN\r\n" +
			"                \t\t\t\t\t\t\t  (SELECT     PTNetworkId, MAX(RouteHeaderId) AS MaxRouteHeaderId\r\n" +
			"                \t\t\t\t\t\t\t\tFROM          dbo.RouteHeader\r\n" +
			"                \t\t\t\t\t\t\t\tGROUP BY PTNetworkId) AS srouteheader ON dbo.PTNetwork.PTNetworkId = srouteheader.PTNetworkId LEFT OUTER JOIN\r\n" +
			"                \t\t\t\t\t\t\t  (SELECT     PTNetworkId, MAX(TripTimeId) AS MaxTripTimeId\r\n" +
			"                \t\t\t\t\t\t\t\tFROM          dbo.TripTime\r\n" +
			"                \t\t\t\t\t\t\t\tGROUP BY PTNetworkId) AS striptime ON dbo.PTNetwork.PTNetworkId = striptime.PTNetworkId LEFT OUTER JOIN\r\n" +
			"                \t\t\t\t\t\t\t  (SELECT     PTNetworkId, MAX(RouteStopId) AS MaxRouteStopId\r\n" +
			"                \t\t\t\t\t\t\t\tFROM          dbo.RouteStop\r\n" +
			"                \t\t\t\t\t\t\t\tGROUP BY PTNetworkId) AS sroutestop ON dbo.PTNetwork.PTNetworkId = sroutestop.PTNetworkId LEFT OUTER JOIN\r\n" +
			"                \t\t\t\t\t\t\t  (SELECT     PTNetworkId, MAX(StopId) AS MaxStopId\r\n" +
			"                \t\t\t\t\t\t\t\tFROM          dbo.Stop\r\n" +
			"                \t\t\t\t\t\t\t\tGROUP BY PTNetworkId) AS sstop ON dbo.PTNetwork.PTNetworkId = sstop.PTNetworkId LEFT OUTER JOIN\r\n" +
			"                \t\t\t\t\t\t\t  (SELECT     PTNetworkId, MAX(TripHeaderId) AS MaxTripHeaderId\r\n" +
			"                \t\t\t\t\t\t\t\tFROM          dbo.TripHeader\r\n" +
			"                \t\t\t\t\t\t\t\tGROUP BY PTNetworkId) AS stripheader ON dbo.PTNetwork.PTNetworkId = stripheader.PTNetworkId LEFT OUTER JOIN\r\n" +
			"                \t\t\t\t\t\t\t  (SELECT     PTNetworkId, MAX(RouteDirectionId) AS MaxRouteDirectionId\r\n" +
			"                \t\t\t\t\t\t\t\tFROM          dbo.RouteDirection\r\n" +
			"                \t\t\t\t\t\t\t\tGROUP BY PTNetworkId) AS sRouteDirection ON dbo.PTNetwork.PTNetworkId = sRouteDirection.PTNetworkId\r\n" +
			"                \tORDER BY sservice.PTNetworkId";
		/// <summary>
		/// Copies all RoadNetworkFeature columns, but only rows whose RoadNetworkId equals 1.
		/// </summary>
		public const string vwTmpRoadNetworkFeature = "VIEW [dbo].[vwTmpRoadNetworkFeature] as SELECT * FROM RoadNetworkFeature Where RoadNetworkId=1 ;";
		/// <summary>
		/// Copies all Census columns, but only rows whose CensusHeaderId equals 1.
		/// </summary>
		public const string vwTmpCensus = "VIEW [dbo].[vwTmpCensus] as SELECT * FROM Census Where CensusHeaderId=1 ;";
		/// <summary>
		/// Lists trip times whose StopId matches no Stop row, keeping the trip and timing columns
		/// to help locate them. The subquery ignores PTNetworkId, so a StopId that exists in any
		/// network counts as found.
		/// </summary>
		public const string vwWrongStopIdsInTripTimes = "VIEW [dbo].[vwWrongStopIdsInTripTimes]\r\n" +
			"                AS\r\n" +
			"                SELECT        PTNetworkId, TripTimeId, StopId, TripHeaderId, DepartureTime, ArrivalTime, VehicleType\r\n" +
			"                FROM            dbo.TripTime\r\n" +
			"                WHERE        (StopId NOT IN\r\n" +
			"                                             (SELECT        StopId\r\n" +
			"                                               FROM            dbo.Stop))";
		/// <summary>
		/// Builds one row per timed stop visit: a route stop paired with a trip time, plus route,
		/// service, stop, direction and trip-day columns. Trips are joined to every stop of their
		/// route header. ROW_NUMBER numbers repeat visits to the same stop, by StopSequence on the
		/// route side and by DepartureTime on the trip side. Matching on Occurance pairs the nth
		/// route visit with the nth timed visit. For example, a loop visiting stop 7 at sequences 2
		/// and 9, with departures 08:05 and 08:40, gives two rows: 08:05 with sequence 2 and 08:40
		/// with sequence 9. Without that match it would give four. Inner joins drop route stops
		/// that have no matching trip time. The left join to PTNetwork keeps a row even when no
		/// network row is found, leaving PTNetworkName null. WITH SCHEMABINDING requires the
		/// two-part dbo names used here. It also blocks dropping or altering the referenced columns
		/// of these tables until the view is dropped.
		/// </summary>
		public const string MassEditingTimeTableView = "VIEW [dbo].[MassEditingTimeTableView]\r\n" +
			"                WITH SCHEMABINDING \r\n" +
			"                AS\r\n" +
			"                SELECT\r\n" +
			"\u00A0\u00A0\u00A0             RouteStop.RouteStopId,\u00A0\r\n" +
			"\u00A0\u00A0\u00A0             RouteStop.RouteHeaderId,\u00A0\r\n" +
			"\u00A0\u00A0\u00A0             dbo.RouteHeader.Code AS RouteHeaderCode,\u00A0\r\n" +
			"\u00A0\u00A0\u00A0             RouteStop.StopId,\u00A0\r\n" +
			"\u00A0\u00A0\u00A0             dbo.Stop.Code AS StopCode,\u00A0\r\n" +
			"\u00A0\u00A0\u00A0             dbo.Stop.Name AS StopName,\u00A0\r\n" +
			"\u00A0\u00A0\u00A0             RouteStop.StopSequence,\u00A0\r\n" +
			"\u00A0\u00A0\u00A0             dbo.Stop.Suspend AS StopSuspended,\u00A0\r\n" +
			"\u00A0\u00A0\u00A0             RouteStop.PTNetworkId,\u00A0\r\n" +
			"\u00A0\u00A0\u00A0             dbo.PTNetwork.Name AS PTNetworkName,\u00A0\r\n" +
			"\u00A0\u00A0\u00A0             dbo.RouteHeader.ServiceId,\u00A0\r\n" +
			"\u00A0\u00A0\u00A0             dbo.RouteHeader.RouteDirectionId,\u00A0\r\n" +
			"\u00A0\u00A0\u00A0             dbo.RouteDirection.Name AS RouteDirection,\u00A0\r\n" +
			"\u00A0\u00A0\u00A0             dbo.Service.OperatorId AS Operator,\u00A0\r\n" +
			"\u00A0\u00A0\u00A0             dbo.Service.VehicleType AS VehicleTypeId,\u00A0\r\n" +
			"\u00A0\u00A0\u00A0             dbo.Service.Number AS ServiceNumber,\u00A0\r\n" +
			"\u00A0\u00A0\u00A0             dbo.TripHeader.TripHeaderId,\u00A0\r\n" +
			"\u00A0\u00A0\u00A0             dbo.TripHeader.Code AS TripHeaderCode,\u00A0\r\n" +
			"\u00A0\u00A0\u00A0             dbo.TripHeader.Monday,\u00A0\r\n" +
			"\u00A0\u00A0\u00A0             dbo.TripHeader.Tuesday,\u00A0\r\n" +
			"\u00A0\u00A0\u00A0             dbo.TripHeader.Wednesday,\u00A0\r\n" +
			"\u00A0\u00A0\u00A0             dbo.TripHeader.Thursday,\u00A0\r\n" +
			"\u00A0\u00A0\u00A0             dbo.TripHeader.Friday,\u00A0\r\n" +
			"\u00A0\u00A0\u00A0             dbo.TripHeader.Saturday,\u00A0\r\n" +
			"\u00A0\u00A0\u00A0             dbo.TripHeader.Sunday,\u00A0\r\n" +
			"\u00A0\u00A0\u00A0             dbo.TripHeader.BankHoliday,\u00A0\r\n" +
			"\u00A0\u00A0\u00A0             dbo.TripHeader.Suspend AS TripHeaderSuspended,\u00A0\r\n" +
			"\u00A0\u00A0\u00A0             dbo.TripHeader.StartDate,\u00A0\r\n" +
			"\u00A0\u00A0\u00A0             TripTime.TripTimeId,\u00A0\r\n" +
			"\u00A0\u00A0\u00A0             TripTime.DepartureTime,\u00A0\r\n" +
			"\u00A0\u00A0\u00A0             TripTime.ArrivalTime,\r\n" +
			"\u00A0\u00A0\u00A0             dbo.TripHeader.EndDate\r\n" +
			"            FROM (\r\n" +
			"\u00A0\u00A0\u00A0             SELECT\r\n" +
			"\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0             RouteStopId,\r\n" +
			"\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0             RouteHeaderId,\r\n" +
			"\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0             StopId,\r\n" +
			"\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0             StopSequence,\r\n" +
			"\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0             PTNetworkId,\r\n" +
			"\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0             ROW_NUMBER() OVER(PARTITION BY PTNetworkId, RouteHeaderId, StopId ORDER BY StopSequence) as Occurance\r\n" +
			"\u00A0\u00A0\u00A0             FROM dbo.RouteStop\u00A0\r\n" +
			"            ) RouteStop\r\n" +
			"            INNER JOIN dbo.RouteHeader\u00A0\r\n" +
			"\u00A0\u00A0\u00A0             ON RouteStop.PTNetworkId = dbo.RouteHeader.PTNetworkId\u00A0\r\n" +
			"\u00A0\u00A0\u00A0             AND RouteStop.RouteHeaderId = dbo.RouteHeader.RouteHeaderId\u00A0\r\n" +
			"            INNER JOIN dbo.Service\u00A0\r\n" +
			"\u00A0\u00A0\u00A0             ON dbo.RouteHeader.ServiceId = dbo.Service.ServiceId\u00A0\r\n" +
			"\u00A0\u00A0\u00A0             AND dbo.RouteHeader.PTNetworkId = dbo.Service.PTNetworkId\u00A0\r\n" +
			"            INNER JOIN dbo.Stop ON RouteStop.StopId = dbo.Stop.StopId\u00A0\r\n" +
			"\u00A0\u00A0\u00A0             AND RouteStop.PTNetworkId = dbo.Stop.PTNetworkId\u00A0\r\n" +
			"            INNER JOIN dbo.RouteDirection\u00A0\r\n" +
			"\u00A0\u00A0\u00A0             ON dbo.RouteHeader.RouteDirectionId = dbo.RouteDirection.RouteDirectionId\u00A0\r\n" +
			"\u00A0\u00A0\u00A0             AND dbo.RouteHeader.PTNetworkId = dbo.RouteDirection.PTNetworkId\u00A0\r\n" +
			"            INNER JOIN dbo.TripHeader\u00A0\r\n" +
			"\u00A0\u00A0\u00A0             ON RouteStop.PTNetworkId = dbo.TripHeader.PTNetworkId\u00A0\r\n" +
			"\u00A0\u00A0\u00A0             AND RouteStop.RouteHeaderId = dbo.TripHeader.RouteHeaderId\u00A0\r\n" +
			"            INNER JOIN (\r\n" +
			"\u00A0\u00A0\u00A0             SELECT\r\n" +
			"\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0             TripTimeId,\r\n" +
			"\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0             DepartureTime,\r\n" +
			"\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0             ArrivalTime,\r\n" +
			"\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0             PTNetworkId,\r\n" +
			"\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0             StopId,\r\n" +
			"\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0             TripHeaderId,\r\n" +
			"\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0             ROW_NUMBER() OVER(PARTITION BY PTNetworkId, TripHeaderId, StopId ORDER BY DepartureTime) as Occurance\r\n" +
			"\u00A0\u00A0\u00A0             FROM dbo.TripTime) TripTime\r\n" +
			"\u00A0\u00A0\u00A0             ON RouteStop.PTNetworkId = TripTime.PTNetworkId\u00A0\r\n" +
			"\u00A0\u00A0\u00A0             AND RouteStop.StopId = TripTime.StopId\u00A0\r\n" +
			"\u00A0\u00A0\u00A0             AND dbo.TripHeader.TripHeaderId = TripTime.TripHeaderId\u00A0\r\n" +
			"\u00A0\u00A0\u00A0             AND RouteStop.Occurance = TripTime.Occurance\r\n" +
			"            LEFT OUTER JOIN dbo.PTNetwork\u00A0\r\n" +
			"\u00A0\u00A0\u00A0             ON RouteStop.PTNetworkId = dbo.PTNetwork.PTNetworkId";
		#endregion
	}
}
