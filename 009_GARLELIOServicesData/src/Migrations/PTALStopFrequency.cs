/*
 * Up runs the embedded SQL script for the usp_GetPTALStopsFrequency procedure, and Down rewrites
 * that procedure with the ALTER statement held inline below. All work happens in the database; the
 * class holds only the resource name, and Down needs the procedure to exist because it uses ALTER,
 * not CREATE.
 */
namespace GARLELIO.Services.Data.Migrations {
    using System.Data.Entity.Migrations;
    
    public partial class PTALStopFrequency : DbMigration {

        /// <summary>
        /// Manifest name of the embedded .sql script, which must match exactly; moving or renaming
        /// the file or its folder changes that name, and Up can no longer load the script.
        /// </summary>
        private const string usp_GetPTALStopsFrequency = "TRACC.Services.Data.SqlResources._202212221348485_PTALStopFrequency.usp_GetPTALStopsFrequency.sql";
        public override void Up() {
            SqlResource(usp_GetPTALStopsFrequency);
        }
        
        public override void Down() {
            // Counts TripTime rows per route, stop, direction name and service; a row counts only
            // if both arrival and departure fall inside the inclusive window. With a window of 420
            // to 540, a call arriving at 538 and departing at 541 is left out. A repeated id in
            // @VehicleTypes breaks the table variable's primary key, so the insert fails.
            Sql("ALTER PROCEDURE [dbo].[usp_GetPTALStopsFrequency] \r\n\t\t\t@PTNetworkId\tINT, \r\n\t\t\t@EndTime INT, \r\n\t\t\t@BeginTime INT, \r\n\t\t\t@WeekDay varchar(20),\r\n\t\t\t@VehicleTypes varchar(500),\r\n\t\t\t@Extent nvarchar(MAX),\t\t\t\r\n\t\t\t@Delimiter varchar(1)\r\n            AS\t\t\r\n            \tDECLARE @VehicleTypesTable TABLE (VehicleTypeId INT, Primary KEY(VehicleTypeId))\r\n            \tINSERT INTO @VehicleTypesTable SELECT SplitText FROM dbo.fnSplit(@VehicleTypes   ,@Delimiter)\r\n            \t\r\n            \tDECLARE @TripHeadersTable  TABLE(TripHeaderId INT, RouteHeaderId INT,  Primary KEY(TripHeaderId))\t\r\n            \tINSERT INTO @TripHeadersTable SELECT [TripHeaderId], [RouteHeaderId]  FROM dbo.fnFindTripHeaders(@PTNetworkId, @WeekDay)\t\r\n            \r\n            \tDECLARE @GArea Geometry\r\n            \tSET @GArea = geometry::STGeomFromText(@Extent , 0) \r\n            \r\n            \tSELECT TripTime.StopId,  RouteHeader.RouteHeaderId, dbo.RouteDirection.Name AS Direction, ServiceId, MIN(TripHeader.VehicleType) AS VehicleType, COUNT(TripTimeId) AS  StopFrequency FROM TripTime  \r\n            \t\t\t JOIN dbo.Stop ON Stop.PTNetworkId = TripTime.PTNetworkId AND Stop.StopId = TripTime.StopId\t\r\n            \t\t\t JOIN dbo.TripHeader ON TripHeader.PTNetworkId = TripTime.PTNetworkId AND TripHeader.TripHeaderId = TripTime.TripHeaderId\r\n            \t\t\t JOIN dbo.RouteHeader ON RouteHeader.RouteHeaderId = TripHeader.RouteHeaderId\r\n            \t\t\t JOIN dbo.RouteDirection ON RouteDirection.PTNetworkId = RouteHeader.PTNetworkId AND RouteDirection.RouteDirectionId = RouteHeader.RouteDirectionId\r\n            \t\t\t WHERE TripHeader.PTNetworkId = @PTNetworkId \r\n            \t\t\t \t\tAND ArrivalTime   <= @EndTime  AND ArrivalTime   >= @BeginTime  AND \r\n            \t\t\t \t\t\tDepartureTime <= @EndTime  AND DepartureTime >= @BeginTime  \r\n            \t\t\t \t\tAND TripTime.VehicleType  IN(SELECT  VehicleTypeId FROM  @VehicleTypesTable)\r\n            \t\t\t \t\tAND TripTime.TripHeaderId IN(SELECT  TripHeaderId  FROM  @TripHeadersTable)\t\r\n            \t\t\t\t\tAND @GArea.STIntersects(STOP.Location) = 1\r\n            \t\t\t GROUP BY RouteHeader.RouteHeaderId, TripTime.StopId,dbo.RouteDirection.Name,  ServiceId\t\r\n            \t\t\t ORDER BY TripTime.StopId\r\n            RETURN");
        }
    }
}
