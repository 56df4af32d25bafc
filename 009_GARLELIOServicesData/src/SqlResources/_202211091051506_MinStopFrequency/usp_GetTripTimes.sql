CREATE PROCEDURE [dbo].[usp_GetTripTimes] 
			@PTNetworkId	int, 
			@DepartureTime int, 
			@ArrivalTime int, 
			@WeekDay varchar(20),
			@VehicleTypes varchar(500),
			@Delimiter varchar(1),
			@HasStopFrequency bit,
			@FrequencyPerHour int
            AS
            BEGIN	
            	CREATE TABLE #TripHeaderIds(Id INT, Primary KEY(Id))
            	INSERT INTO  #TripHeaderIds
            		SELECT Distinct [TripHeaderId]  FROM dbo.fnFindTripHeaders(@PTNetworkId, @WeekDay)					
            	
            	IF(@HasStopFrequency = 1)
            	BEGIN
            		CREATE TABLE #TripHeaderIdsWithStopFrequency(Id INT, Primary KEY(Id))
            		INSERT INTO  #TripHeaderIdsWithStopFrequency		
            			 EXEC [dbo].[usp_GetTripHeaderIdByServiceFrequency]
            					@PTNetworkId ,
            					@DepartureTime ,
            					@ArrivalTime ,
            					@WeekDay ,
            					@VehicleTypes ,
            					@FrequencyPerHour ,
            					@Delimiter 
            
            		DELETE From #TripHeaderIds Where Id Not In(Select Id From #TripHeaderIdsWithStopFrequency)		
            	END		
            	
            	DELETE From #TripHeaderIds WHERE 			
            	  ID In(SELECT TripHeader.TripHeaderId FROM TripHeader INNER JOIN 
                  RouteHeader ON TripHeader.PTNetworkId = RouteHeader.PTNetworkId AND 
                  TripHeader.RouteHeaderId = RouteHeader.RouteHeaderId INNER JOIN
                  [Service] ON RouteHeader.PTNetworkId = [Service].PTNetworkId AND RouteHeader.ServiceId = [Service].ServiceId
                  WHERE  [Service].PTNetworkId = @PTNetworkId AND ([Service].Suspend = 1 OR RouteHeader.Suspend = 1 OR TripHeader.Suspend = 1))
            	
            	
            	SELECT * From TripTime  WHERE 
            			PTNetworkId = @PTNetworkId 
            		AND TripHeaderId in (SELECT  ID from  #TripHeaderIds)				
            		AND (@ArrivalTime = -1		OR (ArrivalTime   <= @ArrivalTime	AND ArrivalTime   >= @DepartureTime ))
            		AND (@ArrivalTime = -1		OR (DepartureTime >= @DepartureTime AND DepartureTime <= @ArrivalTime   )) 
            		AND (@VehicleTypes= 'All'   OR (VehicleType in (SELECT  SplitText FROM  dbo.fnSplit(@VehicleTypes,@Delimiter))))
            END
