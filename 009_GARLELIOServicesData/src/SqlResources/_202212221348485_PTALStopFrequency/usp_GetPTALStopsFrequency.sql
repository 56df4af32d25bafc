ALTER PROCEDURE [dbo].[usp_GetPTALStopsFrequency] 
			@PTNetworkId	INT, 
			@EndTime INT, 
			@BeginTime INT, 
			@WeekDay varchar(20),
			@VehicleTypes varchar(500),
			@Extent nvarchar(MAX),			
			@Delimiter varchar(1)
            AS		
            	DECLARE @VehicleTypesTable TABLE (VehicleTypeId INT, Primary KEY(VehicleTypeId))
            	INSERT INTO @VehicleTypesTable SELECT SplitText FROM dbo.fnSplit(@VehicleTypes   ,@Delimiter)
            	
            	DECLARE @TripHeadersTable  TABLE(TripHeaderId INT, RouteHeaderId INT,  Primary KEY(TripHeaderId))	
            	INSERT INTO @TripHeadersTable SELECT [TripHeaderId], [RouteHeaderId]  FROM dbo.fnFindTripHeaders(@PTNetworkId, @WeekDay)	
            
            	DECLARE @GArea Geometry
            	SET @GArea = geometry::STGeomFromText(@Extent , 0) 
            
            	SELECT TripTime.StopId,  RouteHeader.RouteHeaderId, dbo.RouteDirection.Name AS Direction, ServiceId, MIN(TripHeader.VehicleType) AS VehicleType, COUNT(TripTimeId) AS  StopFrequency FROM TripTime  
            			 JOIN dbo.Stop ON Stop.PTNetworkId = TripTime.PTNetworkId AND Stop.StopId = TripTime.StopId	
            			 JOIN dbo.TripHeader ON TripHeader.PTNetworkId = TripTime.PTNetworkId AND TripHeader.TripHeaderId = TripTime.TripHeaderId
            			 JOIN dbo.RouteHeader ON RouteHeader.RouteHeaderId = TripHeader.RouteHeaderId
            			 JOIN dbo.RouteDirection ON RouteDirection.PTNetworkId = RouteHeader.PTNetworkId AND RouteDirection.RouteDirectionId = RouteHeader.RouteDirectionId
            			 WHERE TripHeader.PTNetworkId = @PTNetworkId 
            			 	AND ArrivalTime   <= @EndTime  AND ArrivalTime   >= @BeginTime  AND 
            			 		DepartureTime <= @EndTime  AND DepartureTime >= @BeginTime  
            			 	AND TripTime.VehicleType  IN(SELECT  VehicleTypeId FROM  @VehicleTypesTable)
            			 	AND TripTime.TripHeaderId IN(SELECT  TripHeaderId  FROM  @TripHeadersTable)	
            				AND @GArea.STIntersects(STOP.Location) = 1
            			 GROUP BY RouteHeader.RouteHeaderId, TripTime.StopId,dbo.RouteDirection.Name,  ServiceId	
            			 ORDER BY TripTime.StopId
            RETURN
