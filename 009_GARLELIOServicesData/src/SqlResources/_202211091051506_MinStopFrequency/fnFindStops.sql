CREATE FUNCTION [dbo].[fnFindStops](
			@PTNetworkId	INT, 			
			@DepartureTime INT, 
			@ArrivalTime INT, 
			@WeekDay varchar(20),
			@VehicleTypes varchar(500),			
			@FrequencyType varchar(20),			
			@Delimiter varchar(1)) 
            RETURNS
            @table TABLE
            (
                StopId INT, 
            	CNT INT,
            	DepartureTime INT
            )
            AS 
            BEGIN				
            	DECLARE @VehicleTypesTable TABLE (VehicleTypeId INT, Primary KEY(VehicleTypeId))
            	INSERT INTO @VehicleTypesTable SELECT SplitText FROM dbo.fnSplit(@VehicleTypes   ,@Delimiter)
            	
            	DECLARE @TripHeadersTable  TABLE(TripHeaderId INT, RouteHeaderId INT,  Primary KEY(TripHeaderId))	
            	INSERT INTO @TripHeadersTable 
            		SELECT [TripHeaderId], [RouteHeaderId]  FROM dbo.fnFindTripHeaders(@PTNetworkId, @WeekDay)			
            	
            	DECLARE @RouteHeader  TABLE(RouteHeaderId INT, ServiceId INT,  Primary KEY(RouteHeaderId))	
            	INSERT INTO @RouteHeader SELECT RouteHeaderId, ServiceId FROM RouteHeader WHERE PTNetworkId = @PTNetworkId	         
            
            	DECLARE @TripTimeStopIdAndTripHeaderId  TABLE(StopId INT, TripHeaderId INT)	--TripTimeStopIdAndTripHeaderId
            
                WHILE @DepartureTime < @ArrivalTime 
            	BEGIN					
            		IF (@FrequencyType = 'ByCombinedStops') 
            		BEGIN		
            			INSERT INTO @table
            				SELECT StopId, COUNT(TripTimeId), @DepartureTime FROM TripTime  		
            					WHERE PTNetworkId = @PTNetworkId 
            							AND ArrivalTime   <= @DepartureTime + 99 AND ArrivalTime   >= @DepartureTime  AND 
            								DepartureTime <= @DepartureTime + 99 AND DepartureTime >= @DepartureTime  
            							AND VehicleType  IN(SELECT  VehicleTypeId FROM  @VehicleTypesTable)
            							AND TripHeaderId IN(SELECT  TripHeaderId  FROM  @TripHeadersTable)				
            				GROUP BY StopId										
            		END
            		ELSE IF (@FrequencyType = 'ByService')  
            		BEGIN			
            			INSERT INTO @TripTimeStopIdAndTripHeaderId 
            				SELECT StopId, TripHeaderId FROM TripTime WHERE PTNetworkId   =  @PTNetworkId 
            							AND ArrivalTime   <= @DepartureTime + 99 AND  ArrivalTime   >= @DepartureTime   
            							AND	DepartureTime <= @DepartureTime + 99 AND  DepartureTime >= @DepartureTime  
            							AND VehicleType   IN(SELECT  VehicleTypeId FROM  @VehicleTypesTable)
            							AND TripHeaderId  IN(SELECT  TripHeaderId  FROM  @TripHeadersTable)							
            			INSERT INTO @table
            				SELECT TripTimeStopIdAndTripHeaderId.StopId , COUNT(RouteHeader.ServiceId), @DepartureTime
            					FROM @TripTimeStopIdAndTripHeaderId AS TripTimeStopIdAndTripHeaderId INNER JOIN
            							@TripHeadersTable as  TripHeadersTable ON TripTimeStopIdAndTripHeaderId.TripHeaderId = TripHeadersTable.TripHeaderId INNER JOIN
            							@RouteHeader AS RouteHeader ON TripHeadersTable.RouteHeaderId = RouteHeader.RouteHeaderId
            				GROUP BY TripTimeStopIdAndTripHeaderId.StopId, RouteHeader.ServiceId
            			DELETE FROM @TripTimeStopIdAndTripHeaderId			
            		END	
            		SET @DepartureTime = @DepartureTime + 100			
            	END
            	DELETE From @table WHERE [StopId] In (SELECT [StopId] FROM [Stop] WHERE  [PTNetworkId] = @PTNetworkId AND [Suspend] = 1)	 		 
                RETURN
            END
