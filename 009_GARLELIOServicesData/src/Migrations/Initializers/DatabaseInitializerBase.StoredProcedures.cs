/*
 * Creates or updates the application's SQL Server stored procedures as one step of the database
 * initializer. MigrateStoredProcedures builds each procedure body as a string. It asks
 * DatabaseService.StoredProcedureExists whether that name is already present, which decides
 * between ALTER and CREATE. It then hands the text to _dbQueryExecutorService together with
 * ConnectionString. The procedures call user functions that must already be in the database:
 * fnSplit, fnFindStops, fnFindTripHeaders and fnGetEnvelope. Some procedures also call each other:
 * usp_ImportPROD calls usp_RebuildSpatialIndex, and usp_GetTripTimes calls
 * usp_GetTripHeaderIdByServiceFrequency.
 */
namespace GARLELIO.Services.Data.Migrations.Initializers
{
    using System;
    using System.Data.Entity;
    using Data;
    using System.IO;
    using GARLELIO.Services.Data.ContextBase;

    internal partial class DatabaseInitializerBase  : IDatabaseInitializer<TRACCDbContext>
    {
        #region MigrateStoredProcedures
        /// <summary>
        /// Sends one statement per procedure, in a fixed order, each through its own
        /// ExecuteNonQueryTransactional call. Because each statement picks ALTER when the procedure
        /// exists and CREATE when it does not, the method can run on a fresh database and again on
        /// one that already has the procedures. The text placed in the database always matches the
        /// strings below. A procedure dropped from this list is left untouched in existing
        /// databases. A statement that throws stops the calls that follow it.
        /// </summary>
        protected virtual void MigrateStoredProcedures()
        {
			// usp_BasicResultForContour returns, for each origin of one result header, the best
			// value to any allowed destination. It reads the header's settings first. Walk-,
			// cycle- or road-only shortest-path runs, and any LocalAccessibility run, use
			// TotalJourneyDistance; every other run uses TotalJourneyTime. Rows equal to
			// IgnoreValue are excluded. If the header id is unknown, @IgnoreValue stays NULL, so
			// the <> test is unknown for every row and nothing is returned. With
			// @WithDestinationInfo = 1, the per-origin minimum is joined back to Result to recover
			// the destination, so tied destinations give several rows for one origin. Otherwise
			// DestinationId is -1 and the name is empty.
			_dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, $@"{(DatabaseService.StoredProcedureExists(ConnectionString, "usp_BasicResultForContour") ? "ALTER" : "CREATE")} PROCEDURE [dbo].[usp_BasicResultForContour] (
			@ResultHeaderId int	,
			@DestinationIds nvarchar(max)=null , 
			@WithDestinationInfo bit,
			@Delimiter varchar(1)) 
			AS
				Declare @IgnoreValue int
				Declare @AccessibilityType nvarchar(20)
				Declare @CalculationType nvarchar(50)
				Declare @CalculationMode nvarchar(50)
				SELECT Top 1 @AccessibilityType = AccessibilityType, @CalculationMode = CalculationMode, @CalculationType = CalculationType, @IgnoreValue = IgnoreValue From ResultHeader Where ResultHeaderId = @ResultHeaderId			
				CREATE TABLE #Result(				
								DestinationHeaderId int, 
								DestinationId int, 
								OriginId int, 
								OriginXCoord float, 
								OriginYCoord float, 
								Value float)
				IF( (@AccessibilityType in ('WalkOnly','CycleOnly','RoadOnly') AND @CalculationType = 'ShortestPath') OR (@CalculationMode = 'LocalAccessibility'))
				BEGIN
					IF(@withDestinationInfo=1)
					BEGIN
						INSERT INTO #Result
							SELECT Result.DestinationHeaderId, Result.DestinationId, Result.OriginId, Result.OriginXCoord, Result.OriginYCoord, Result.TotalJourneyDistance As Value from 						
								(SELECT DISTINCT  ResultHeaderId, OriginId, MIN(TotalJourneyDistance) AS Value FROM  Result
								WHERE ResultHeaderId = @ResultHeaderId AND TotalJourneyDistance <> @ignoreValue AND (@DestinationIds  IS NULL OR (DestinationId IN (Select SplitText from  dbo.fnSplit(@DestinationIds,@Delimiter))))
									GROUP BY ResultHeaderId, OriginId) AS minvalue INNER JOIN
										Result ON minvalue.ResultHeaderId = Result.ResultHeaderId AND minvalue.OriginId = Result.OriginId AND minvalue.Value = Result.TotalJourneyDistance
					
						SELECT #Result.OriginId, #Result.DestinationId, Destination.Name As DestinationName,  #Result.OriginXCoord, #Result.OriginYCoord, #Result.Value 
							FROM #Result INNER JOIN Destination ON Destination.DestinationHeaderId = #Result.DestinationHeaderId AND Destination.DestinationId = #Result.DestinationId 				
					END
					ELSE
					BEGIN
						SELECT DISTINCT  OriginId, -1 As DestinationId, '' As  DestinationName, ResultHeaderId, OriginXCoord, OriginYCoord, MIN(TotalJourneyDistance) AS Value 
							FROM  Result 
							WHERE ResultHeaderId = @ResultHeaderId AND TotalJourneyDistance <> @ignoreValue AND (@DestinationIds  IS NULL OR (DestinationId IN (Select SplitText from  dbo.fnSplit(@DestinationIds,@Delimiter))))
						GROUP BY ResultHeaderId, OriginId, OriginXCoord, OriginYCoord
					END
				END
				ELSE
				BEGIN
					IF(@withDestinationInfo=1)
					BEGIN		
						INSERT INTO #Result
							SELECT Result.DestinationHeaderId, Result.DestinationId, Result.OriginId, Result.OriginXCoord, Result.OriginYCoord, Result.TotalJourneyTime As Value from 						
								(SELECT DISTINCT  ResultHeaderId, OriginId, MIN(TotalJourneyTime) AS Value FROM  Result
								WHERE ResultHeaderId = @ResultHeaderId AND TotalJourneyTime <> @ignoreValue AND (@DestinationIds  IS NULL OR (DestinationId IN (Select SplitText from  dbo.fnSplit(@DestinationIds,@Delimiter))))
									GROUP BY ResultHeaderId, OriginId) AS minvalue INNER JOIN
										Result ON minvalue.ResultHeaderId = Result.ResultHeaderId AND minvalue.OriginId = Result.OriginId AND minvalue.Value = Result.TotalJourneyTime
						--SELECT * from #Result
						SELECT #Result.OriginId, #Result.DestinationId, Destination.Name As DestinationName,  #Result.OriginXCoord, #Result.OriginYCoord, #Result.Value 
							FROM #Result INNER JOIN Destination ON Destination.DestinationHeaderId = #Result.DestinationHeaderId AND Destination.DestinationId = #Result.DestinationId 
					END
					ELSE
					BEGIN
						SELECT DISTINCT  OriginId, -1 As DestinationId, '' As  DestinationName, ResultHeaderId, OriginXCoord, OriginYCoord, MIN(TotalJourneyTime) AS Value 
							FROM  Result 
							WHERE ResultHeaderId = @ResultHeaderId AND TotalJourneyTime <> @ignoreValue AND (@DestinationIds  IS NULL OR (DestinationId IN (Select SplitText from  dbo.fnSplit(@DestinationIds,@Delimiter))))
						GROUP BY ResultHeaderId, OriginId, OriginXCoord, OriginYCoord
					END
				END
				DROP TABLE #Result
			RETURN");            
            // usp_ImportPROD copies header rows and their child rows, by id list, from another
            // database on the same server into this one. @Type selects the data set: Origin,
            // Destination, RoadNetwork, PTNetwork or Census. Closing brackets in the source name
            // are doubled so the name stays inside its [ ] delimiters. A name longer than 50
            // characters after doubling raises an error before any copy runs. Each id from fnSplit
            // is passed through int and back to text before being put into the dynamic SQL. So '
            // 12' becomes '12', and a non-numeric id stops the procedure with a conversion error.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, $@"{(DatabaseService.StoredProcedureExists(ConnectionString, "usp_ImportPROD") ? "ALTER" : "CREATE")} PROCEDURE [dbo].[usp_ImportPROD] (@DataBaseName nvarchar(50), @Type nvarchar(20), @Ids Nvarchar(Max), @Delimiter nchar(1))	
AS
Begin
	DECLARE @Id nvarchar(6)	
	IF DATALENGTH(REPLACE(@DataBaseName, N']', N']]')) / 2 > 50
	BEGIN
		RAISERROR('The database name is too long.', 16, 1)
		RETURN
	END
	SET @DataBaseName = REPLACE(@DataBaseName, N']', N']]')
	DECLARE IdCursor CURSOR FOR Select SplitText from  dbo.fnSplit(@Ids,@Delimiter)	
	OPEN IdCursor FETCH NEXT FROM IdCursor INTO @Id	
	SET @Id = CONVERT(nvarchar(6), CONVERT(int, @Id))
	WHILE @@FETCH_STATUS = 0
	BEGIN 				
		IF (@Type='Origin') 
		Begin			
			EXEC(' Insert into OriginHeader ([Name], [Description], [Source], [Extent], [CreatedOn])
									  Select [Name], [Description], [Source], [Extent], [CreatedOn]	From [' +@DataBaseName +']..OriginHeader Where OriginHeaderId=' + @Id +
			     ' Insert into Origin	([OriginHeaderId], [OriginId], [Name], [Suspend], [WeightFactor], [Location], [MatchId])
									    Select @@IDENTITY, [OriginId], [Name], [Suspend], [WeightFactor], [Location], [MatchId] From [' +@DataBaseName +']..Origin Where OriginHeaderId=' + @Id)
		End
		ELSE
		IF (@Type='Destination') 
		Begin			
			EXEC(' Insert into DestinationHeader ([Name], [Description], [Source], [Extent], [CreatedOn])
										   Select [Name], [Description], [Source], [Extent], [CreatedOn] From [' +@DataBaseName +']..DestinationHeader Where DestinationHeaderId=' + @Id +
			     ' Insert into Destination	([DestinationHeaderId], [DestinationId], [Date1], [Date2], [Date3], [Description], [Float1], [Float2], [Float3], [Name], [Str1], [Str2] ,[Str3], [Suspend], [Location], [MatchId]) 
				                            Select @@IDENTITY,      [DestinationId], [Date1], [Date2], [Date3], [Description], [Float1], [Float2], [Float3], [Name], [Str1], [Str2] ,[Str3], [Suspend], [Location], [MatchId]
            From [' +@DataBaseName +']..Destination Where DestinationHeaderId=' + @Id )
		End
		ELSE
		IF (@Type='RoadNetwork') 
		Begin			
			EXEC(' Insert into RoadNetwork			Select [Name]		,[Description]      ,[Path]	 	 ,[Extent]		,[CreatedOn] From [' +@DataBaseName +']..RoadNetwork Where RoadNetworkId=' + @Id )
						DECLARE @LatestId nvarchar(20)	
						Select  @LatestId = @@IDENTITY	
						Exec(' Insert into RoadNetworkFeature ([RoadNetworkId]      ,[RoadFeatureId]	,[RoadLinkId],[Code]		,[Name]																								
										,[Number]		    ,[Nature]    ,[Direction]   ,[Type]
										,[AGradeSeparation] ,[BGradeSeparation]         ,[Length]
										,[CarSpeed]	        ,[ReverseCarSpeed]	        ,[CycleSpeed]
										,[ReverseCycleSpeed],[WalkSpeed] ,[ReverseWalkSpeed]
										,[Location]			,[USRN]      ,[Car2]
										,[RevCar2]		    ,[Car3]      ,[RevCar3]
										,[Car4]			    ,[RevCar4]   ,[Car5]
										,[RevCar5]	        ,[Car6]      ,[RevCar6]							)
											    Select '+ @LatestId +' ,[RoadFeatureId]    ,[RoadLinkId],[Code]        ,[Name]
										,[Number]		    ,[Nature]    ,[Direction]   ,[Type]
										,[AGradeSeparation] ,[BGradeSeparation]         ,[Length]
										,[CarSpeed]	        ,[ReverseCarSpeed]	        ,[CycleSpeed]
										,[ReverseCycleSpeed],[WalkSpeed] ,[ReverseWalkSpeed]
										,[Location]			,[USRN]      ,[Car2]
										,[RevCar2]		    ,[Car3]      ,[RevCar3]
										,[Car4]			    ,[RevCar4]   ,[Car5]
										,[RevCar5]	        ,[Car6]      ,[RevCar6]        						
										From [' +@DataBaseName +']..RoadNetworkFeature Where RoadNetworkId=' + @Id + 
							 ' Insert into RoadNetworkFeatureRestriction Select  '+ @LatestId +'		,[RoadFeatureId]	        ,[RoadFeatureRestrictionId]
																		,[Instruction]      ,[EffectedHead]				,[SecondLinkId]
																		,[SecondLinkEffectedHead]										From [' +@DataBaseName +']..RoadNetworkFeatureRestriction Where RoadNetworkId=' + @Id)
		End
		ELSE
				IF (@Type='PTNetwork') 
		Begin	
			Exec(' Insert into PTNetwork		Select [Name]				    ,[Description]         ,[Extent]			,[NumberOfStops]
													  ,[NumberOfRouteDirections],[NumberOfRouteHeaders],[NumberOfServices]  ,[NumberOfTripHeaders]
													  ,[NumberOfTripTimes]		,[CreatedOn]
			 From   [' +@DataBaseName +']..PTNetwork Where PTNetworkId=' + @Id )
			Select  @LatestId = @@IDENTITY	
			Exec('Insert into [Service]	      
			              ([PTNetworkId]
      ,[ServiceId]
      ,[HeadSign]
      ,[NameOnVehicle]
      ,[NumberOnVehicle]
      ,[Route]
      ,[ImportedDate]
      ,[LastUpdatedDate]
      ,[ServiceAssistanceServiceId]
      ,[ServiceServiceFacilitySetId]
      ,[Description]
      ,[VehicleTypeCode]
      ,[WheelchairAccessible]
      ,[AccessVehicleEquipmentId]
      ,[VehiclePassengerInfoEquipmentId]
      ,[WheelchairVehicleEquipmentId]
      ,[Number]
      ,[OperatorId]
      ,[OperatorLegalName]
      ,[Notes]
      ,[VehicleType]
      ,[Suspend])
			     	Select '+ @LatestId +'   ,[ServiceId]
      ,[HeadSign]
      ,[NameOnVehicle]
      ,[NumberOnVehicle]
      ,[Route]
      ,[ImportedDate]
      ,[LastUpdatedDate]
      ,[ServiceAssistanceServiceId]
      ,[ServiceServiceFacilitySetId]
      ,[Description]
      ,[VehicleTypeCode]
      ,[WheelchairAccessible]
      ,[AccessVehicleEquipmentId]
      ,[VehiclePassengerInfoEquipmentId]
      ,[WheelchairVehicleEquipmentId]
      ,[Number]
      ,[OperatorId]
      ,[OperatorLegalName]
      ,[Notes]
      ,[VehicleType]
      ,[Suspend] From [' +@DataBaseName +']..[Service] Where PTNetworkId=' + @Id )	

			Exec('Insert into RouteDirection	Select '+ @LatestId +'  ,[RouteDirectionId] ,[Name]	From [' +@DataBaseName +']..RouteDirection Where PTNetworkId=' + @Id)
			Exec(' Insert into RouteHeader		Select '+ @LatestId +'  ,[RouteHeaderId]    ,[ServiceId]    ,[RouteDirectionId]	,[Code]  
																																,[NumberOfStops]	,[Description]	,[Suspend] From [' +@DataBaseName +']..RouteHeader Where PTNetworkId=' + @Id)
			Exec('INSERT INTO [DRTService]
           ([PTNetworkId]
           ,[ServiceId]
           ,[RestrictionsOfUse]
           ,[BookingInformation]
           ,[Number]
           ,[OperatorId]
           ,[OperatorLegalName]
           ,[Notes]
           ,[Suspend]
           ,[VehicleType])
     Select '+ @LatestId +'       ,[ServiceId]
           ,[RestrictionsOfUse]
           ,[BookingInformation]
           ,[Number]
           ,[OperatorId]
           ,[OperatorLegalName]
           ,[Notes]
           ,[Suspend]
           ,[VehicleType] From [' +@DataBaseName +']..[DRTService] Where PTNetworkId=' + @Id)
			Exec('INSERT INTO [DRTRoute]
			([PTNetworkId]
           ,[RouteId]
           ,[TreatAllPickupAreaStatus]
           ,[ServiceId]
           ,[StopId]
           ,[VehicleType]
           ,[VehicleCapacity]
           ,[NumberOfPickUps]
           ,[MaximumSpeed]
           ,[WaitTime]
           ,[TimeOfOperationTo]
           ,[TimeOfOperationFrom]
           ,[Monday]
           ,[Tuesday]
           ,[Wednesday]
           ,[Thursday]
           ,[Friday]
           ,[Saturday]
           ,[Sunday]
		   ,[ProportionateSpeed]
           ,[PickupAreaLocation]
           ,[DropOffPointLocation])
     Select '+ @LatestId +'    
	      ,[RouteId]
           ,[TreatAllPickupAreaStatus]
           ,[ServiceId]
           ,[StopId]
           ,[VehicleType]
           ,[VehicleCapacity]
           ,[NumberOfPickUps]
           ,[MaximumSpeed]
           ,[WaitTime]
           ,[TimeOfOperationTo]
           ,[TimeOfOperationFrom]
           ,[Monday]
           ,[Tuesday]
           ,[Wednesday]
           ,[Thursday]
           ,[Friday]
           ,[Saturday]
           ,[Sunday]
		   ,[ProportionateSpeed]
           ,[PickupAreaLocation]
           ,[DropOffPointLocation]
	  From [' +@DataBaseName +']..[DRTRoute] Where PTNetworkId=' + @Id)
		Exec('INSERT INTO [DRTRouteRoadSpeed]
       ([PTNetworkId]
           ,[DRTRouteId]
           ,[DRTRouteSpeedId]
		   ,[RoadTypeId]
           ,[RoadTypeCode]
           ,[CarSpeed]
           ,[ReverseCarSpeed])
     Select '+ @LatestId +'       
		   ,[DRTRouteId]
           ,[DRTRouteSpeedId]
           ,[RoadTypeId]
           ,[RoadTypeCode]
           ,[CarSpeed]
           ,[ReverseCarSpeed]
        From [' +@DataBaseName +']..[DRTRouteRoadSpeed] Where PTNetworkId=' + @Id)

		-- Add Stop
		Exec('Insert into [Stop] ([PTNetworkId], [StopId], [Code], [Name], [Town], [Suspend], [Location])
		Select '+ @LatestId +' , [StopId], [Code], [Name], [Town], [Suspend], [Location]     
		From [' +@DataBaseName +']..[Stop] Where PTNetworkId=' + @Id)
		
		-- Add RouteStop
		Exec('Insert into [RouteStop] ([PTNetworkId], [RouteStopId], [RouteHeaderId], [StopId], [StopSequence])	
		Select '+ @LatestId +' , [RouteStopId], [RouteHeaderId], [StopId], [StopSequence] 
		From [' +@DataBaseName +']..RouteStop Where PTNetworkId=' + @Id)
		
		-- Add TripHeader
		Exec('Insert into [TripHeader] ([PTNetworkId], [TripHeaderId], [RouteHeaderId], [Code],
		[Monday], [Tuesday], [Wednesday], [Thursday], [Friday], [Saturday], [Sunday],
		[BankHoliday], [StartDate], [EndDate], [VehicleType], [Suspend], [TripHeaderAssistanceServiceId], [TripHeaderServiceFacilitySetId])	
		Select '+ @LatestId +', [TripHeaderId], [RouteHeaderId], [Code],
		[Monday], [Tuesday], [Wednesday], [Thursday], [Friday], [Saturday], [Sunday],
		[BankHoliday], [StartDate], [EndDate], [VehicleType], [Suspend], [TripHeaderAssistanceServiceId], [TripHeaderServiceFacilitySetId]   
		From [' +@DataBaseName +']..TripHeader Where PTNetworkId=' + @Id)

		-- Add TripTime
		Exec('Insert into [TripTime] ([PTNetworkId], [TripTimeId], [StopId], [TripHeaderId], [DepartureTime], [ArrivalTime], [VehicleType], [StopAccessibilityId])
		Select '+ @LatestId +', [TripTimeId], [StopId], [TripHeaderId], [DepartureTime], [ArrivalTime], [VehicleType], [StopAccessibilityId]
		From [' +@DataBaseName +']..TripTime Where PTNetworkId=' + @Id)

				 
		---------------------------------- Fare Section ----------------------------------
		-- Add FareFileSummary
		Exec('Insert into [FareFileSummary]	([PTNetworkId], [FileSummaryId], [Filename], [Description])
		Select '+ @LatestId +', [FileSummaryId], [Filename], [Description] From [' +@DataBaseName +']..FareFileSummary Where PTNetworkId=' + @Id)
		
		-- Add FarePass
		Exec('Insert into [FarePass] ([PTNetworkId], [FaresPassId], [FileSummaryId], [RouteHeaderId], [Name], [Price], [SalesOfferPackage], [UserProfile], [Duration])
		Select '+ @LatestId +', [FaresPassId], [FileSummaryId], [RouteHeaderId], [Name], [Price], [SalesOfferPackage], [UserProfile], [Duration] From [' +@DataBaseName +']..FarePass Where PTNetworkId=' + @Id)
		
		-- Add FareUserTicket
		Exec('Insert into [FareUserTicket]	([PTNetworkId], [UserTicketId], [RouteHeaderId], [FileSummaryId], [Name], [SalesOfferPackage], [UserProfile])
		Select '+ @LatestId +', [UserTicketId], [RouteHeaderId], [FileSummaryId], [Name], [SalesOfferPackage], [UserProfile] From [' +@DataBaseName +']..FareUserTicket Where PTNetworkId=' + @Id)
		
		-- Add FareCombination
		Exec('Insert into [FareCombination]	([PTNetworkId], [FareCombinationId], [UserTicketId], [StartStopId], [EndStopId], [Price])
		Select '+ @LatestId +', [FareCombinationId], [UserTicketId], [StartStopId], [EndStopId], [Price] 
		From [' +@DataBaseName +']..FareCombination Where PTNetworkId=' + @Id)
		---------------------------------------------------------------------------------------------

		-- to add extra : ~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~
		Exec(' Insert into [AccessibilityBooking]		Select   [Id]
      ,'+ @LatestId +'
      ,[WheelchairBookingRequired]
      ,[BookingMethod]
      ,[BookingUrl]
      ,[Note]
      ,[TelNationalNumber]
      ,[ServiceId]
	  From [' +@DataBaseName +']..AccessibilityBooking Where PTNetworkId=' + @Id)

		Exec(' Insert into [AccessVehicleEquipment]		Select [Id]
      ,'+ @LatestId +'
      ,[LowFloor]
      ,[Hoist]
      ,[HoistOperatingRadius]
      ,[Ramp]
      ,[RampBearingCapacity]
      ,[NumberOfSteps]
      ,[BoardingHeight]
      ,[GapToPlatform]
      ,[WidthOfAccessArea]
      ,[HeightOfAccessArea]
      ,[AutomaticDoors]
      ,[SuitableFor]
      ,[AssistanceNeeded]
      ,[AssistedBoardingLocation]
      ,[GuideDogsAllowed]
      ,[Name]
      ,[Monday]
      ,[Tuesday]
      ,[Wednesday]
      ,[Thursday]
      ,[Friday]
      ,[Saturday]
      ,[Sunday]
      ,[StartTime]
      ,[EndTime]
      ,[DayOffset]
	  From [' +@DataBaseName +']..AccessVehicleEquipment Where PTNetworkId=' + @Id)

		Exec(' Insert into [ServiceAssistanceService]		Select [ServiceAssistanceServiceId]
      ,'+ @LatestId +'
      ,[ServiceId]
      ,[AssistanceServiceType]
      ,[AssistanceAvailability]
      ,[AccessibilityTrainedStaff]
      ,[Name]
      ,[Staffing]
      ,[AccessibilityTools]
      ,[Languages]
      ,[EmergencyServices]
      ,[Monday]
      ,[Tuesday]
      ,[Wednesday]
      ,[Thursday]
      ,[Friday]
      ,[Saturday]
      ,[Sunday]
      ,[StartTime]
      ,[EndTime]
      ,[DayOffset]
	  From [' +@DataBaseName +']..ServiceAssistanceService Where PTNetworkId=' + @Id)

	Exec(' Insert into [ServiceServiceFacilitySet]		Select [ServiceServiceFacilitySetId]
      ,'+ @LatestId +'
      ,[ServiceId]
      ,[CateringFacilityList]
      ,[FareClasses]
      ,[NuisanceFacilityList]
      ,[PassengerCommsFacilityList]
      ,[SanitaryFacilityList]
      ,[AccommodationFacilityList]
      ,[LuggageCarriageFacilityList]
      ,[ReservationFacilityList]
	  From [' +@DataBaseName +']..ServiceServiceFacilitySet Where PTNetworkId=' + @Id)

	Exec(' Insert into [StopAccessibility]		Select [Id]
      ,'+ @LatestId +'
      ,[MobilityImpairedAccess]
      ,[ServicesAtStopAreNormallyAccessible]
      ,[Note]
      ,[WheelchairAccess]
      ,[StepFreeAccess]
      ,[EscalatorFreeAccess]
      ,[LiftFreeAccess]
      ,[AudibleSignalsAvailable]
      ,[VisualSignsAvailable]
      ,[AssistanceAvailability]
      ,[Monday]
      ,[Tuesday]
      ,[Wednesday]
      ,[Thursday]
      ,[Friday]
      ,[Saturday]
      ,[Sunday]
      ,[StartTime]
      ,[EndTime]
      ,[DayOffset]
      ,[OperatorRef]
      ,[InfoUrl]  
	  From [' +@DataBaseName +']..StopAccessibility Where PTNetworkId=' + @Id)

	Exec(' Insert into [TripHeaderAssistanceService]		Select [TripHeaderAssistanceServiceId]
      ,'+ @LatestId +'
      ,[TripHeaderId]
      ,[AssistanceServiceType]
      ,[AssistanceAvailability]
      ,[AccessibilityTrainedStaff]
      ,[Name]
      ,[Staffing]
      ,[AccessibilityTools]
      ,[Languages]
      ,[EmergencyServices]
      ,[Monday]
      ,[Tuesday]
      ,[Wednesday]
      ,[Thursday]
      ,[Friday]
      ,[Saturday]
      ,[Sunday]
      ,[StartTime]
      ,[EndTime]
      ,[DayOffset]  
	  From [' +@DataBaseName +']..TripHeaderAssistanceService Where PTNetworkId=' + @Id)

	Exec(' Insert into [TripHeaderServiceFacilitySet]		Select [TripHeaderServiceFacilitySetId]
      ,'+ @LatestId +'
      ,[TripHeaderId]
      ,[CateringFacilityList]
      ,[FareClasses]
      ,[NuisanceFacilityList]
      ,[PassengerCommsFacilityList]
      ,[SanitaryFacilityList]
      ,[AccommodationFacilityList]
      ,[LuggageCarriageFacilityList]
      ,[ReservationFacilityList]
	  From [' +@DataBaseName +']..TripHeaderServiceFacilitySet Where PTNetworkId=' + @Id)

	Exec(' Insert into [VehiclePassengerInfoEquipment]		Select  [Id]
      ,'+ @LatestId +'
      ,[PassengerInfo]
      ,[AccessibilityInfo]
      ,[Name]
      ,[Monday]
      ,[Tuesday]
      ,[Wednesday]
      ,[Thursday]
      ,[Friday]
      ,[Saturday]
      ,[Sunday]
      ,[StartTime]
      ,[EndTime]
      ,[DayOffset]
	  From [' +@DataBaseName +']..VehiclePassengerInfoEquipment Where PTNetworkId=' + @Id)

	Exec(' Insert into [WheelchairVehicleEquipment]		Select [Id]
      ,'+ @LatestId +'
      ,[SuitableFor]
      ,[BookingRequired]
      ,[Name]
      ,[NumberOfWheelChairAreas]
      ,[WidthOfAccessArea]
      ,[HeightOfAccessArea]
      ,[WheelchairTurningCircle]
      ,[BookingNumber]
      ,[Monday]
      ,[Tuesday]
      ,[Wednesday]
      ,[Thursday]
      ,[Friday]
      ,[Saturday]
      ,[Sunday]
      ,[StartTime]
      ,[EndTime]
      ,[DayOffset]
	  From [' +@DataBaseName +']..WheelchairVehicleEquipment Where PTNetworkId=' + @Id)
		End
		-- ~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~
		ELSE
		IF (@Type='Census') 
		Begin	
		
		EXEC(' Insert into CensusHeaders Select [Name]	,[Description]	,[Extent]	,[CreatedOn] From [' +@DataBaseName +']..CensusHeaders Where CensusHeaderId=' + @Id )			
			Select @LatestId=@@IDENTITY		
			Select @LatestId
	EXEC( ' Insert into Census (
										[CensusHeaderId], [Field1]   ,[Field2]		,[Field3]   ,[Field4]
										,[Field5]   ,[Field6]		,[Field7]   ,[Field8]
										,[Field9]   ,[Field10]		,[Field11]  ,[Field12]
										,[Field13]	,[Field14]		,[Field15]	,[Field16]
										,[Field17]	,[Field18]		,[Field19]	,[Field20]
										,[Field21]	,[Field22]		,[Field23]	,[Field24]
										,[Field25]	,[Field26]		,[Field27]	,[Field28]
										,[Field29]	,[Field30]		,[Field31]	,[Field32]
										,[Field33]	,[Field34]		,[Field35]	,[Field36]
										,[Field37]	,[Field38]		,[Field39]  ,[Field40]
										,[Field41]	,[Field42]		,[Field43]  ,[Field44]
										,[Field45]  ,[Field46]		,[Field47]  ,[Field48]
										,[Field49]  ,[Field50]		,[Location], [Code]
			)	Select '+ @LatestId +'				
										,[Field1]   ,[Field2]		,[Field3]   ,[Field4]
										,[Field5]   ,[Field6]		,[Field7]   ,[Field8]
										,[Field9]   ,[Field10]		,[Field11]  ,[Field12]
										,[Field13]	,[Field14]		,[Field15]	,[Field16]
										,[Field17]	,[Field18]		,[Field19]	,[Field20]
										,[Field21]	,[Field22]		,[Field23]	,[Field24]
										,[Field25]	,[Field26]		,[Field27]	,[Field28]
										,[Field29]	,[Field30]		,[Field31]	,[Field32]
										,[Field33]	,[Field34]		,[Field35]	,[Field36]
										,[Field37]	,[Field38]		,[Field39]  ,[Field40]
										,[Field41]	,[Field42]		,[Field43]  ,[Field44]
										,[Field45]  ,[Field46]		,[Field47]  ,[Field48]
										,[Field49]  ,[Field50]		,[Location], [Code] From [' +@DataBaseName +']..Census Where CensusHeaderId=' + @Id		+
			      ' Insert into CensusFieldNames	Select '+ @LatestId +'	
																,[FieldName1]	,[FieldName2]	,[FieldName3]	,[FieldName4]
																,[FieldName5]	,[FieldName6]	,[FieldName7]	,[FieldName8]
																,[FieldName9]   ,[FieldName10]  ,[FieldName11]  ,[FieldName12]
																,[FieldName13]  ,[FieldName14]  ,[FieldName15]  ,[FieldName16]
																,[FieldName17]  ,[FieldName18]  ,[FieldName19]  ,[FieldName20]
																,[FieldName21]  ,[FieldName22]  ,[FieldName23]  ,[FieldName24]
																,[FieldName25]  ,[FieldName26]  ,[FieldName27]  ,[FieldName28]
																,[FieldName29]  ,[FieldName30]  ,[FieldName31]  ,[FieldName32]
																,[FieldName33]  ,[FieldName34]  ,[FieldName35]  ,[FieldName36]
																,[FieldName37]  ,[FieldName38]  ,[FieldName39]  ,[FieldName40]
																,[FieldName41]  ,[FieldName42]  ,[FieldName43]  ,[FieldName44]
																,[FieldName45]  ,[FieldName46]  ,[FieldName47]  ,[FieldName48]
																,[FieldName49]  ,[FieldName50]   From [' +@DataBaseName +']..CensusFieldNames Where CensusHeaderId=' + @Id
			      )		
			
		End
	FETCH NEXT FROM IdCursor  INTO   @Id
	SET @Id = CONVERT(nvarchar(6), CONVERT(int, @Id))
	END
	CLOSE IdCursor
	DEALLOCATE IdCursor	  
	
	Declare @ParentTableName nvarchar(100) 
	Select top 1 @ParentTableName =
			case When @Type = 'Destination' then 'DestinationHeader' 
				 When @Type = 'Origin'		then 'OriginHeader' 
				 When @Type = 'Census'		then 'CensusHeaders' 
			else @Type end			
	Select 	@Type, @ParentTableName
	EXEC	[dbo].[usp_RebuildSpatialIndex] @ParentTableName = @ParentTableName;
	                    	
    return
End");
            // usp_GetLAStops returns active stops of a PT network that lie near an origin set and
            // are served often enough. The origin header's Extent is read as WKT with SRID 0 and
            // buffered by @Distance, in the same units as the geometry. Stops intersecting that
            // buffer qualify spatially. fnFindStops supplies rows per stop and departure slot with
            // a count CNT. A stop passes if at least @Period distinct slots have CNT >=
            // @FrequencyPerHour. Times are HHMM integers, so 0700 to 1000 gives (1000 - 700) / 100
            // = 3 slots.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, $@"{(DatabaseService.StoredProcedureExists(ConnectionString, "usp_GetLAStops") ? "ALTER" : "CREATE")} PROCEDURE [dbo].[usp_GetLAStops] 
			            @PTNetworkId	INT, 
			            @OriginHeaderId	INT,
			            @Distance INT, 
			            @DepartureTime INT, 
			            @ArrivalTime INT, 
			            @WeekDay varchar(20),
			            @VehicleTypes varchar(500),			
			            @FrequencyType varchar(20),
			            @FrequencyPerHour INT,
			            @Delimiter varchar(1)
                        AS
                        	CREATE TABLE #StopsInOrginArea(StopId INT, Primary KEY(StopId))		
                        	CREATE TABLE #Stops(StopId INT, CNT INT, DepartureTime INT )
                        	CREATE CLUSTERED INDEX IX_StopId on #Stops (StopId)
                        	
                        	INSERT INTO  #Stops  
                        		SELECT StopId,CNT,DepartureTime FROM dbo.fnFindStops(	
                        			@PTNetworkId, 						
                        			@DepartureTime, 			
                        			@ArrivalTime, 
                        			@WeekDay,
                        			@VehicleTypes,			
                        			@FrequencyType,			
                        			@Delimiter)
                        	
                        	DECLARE @OriginExtent GEOMETRY
                        	SELECT TOP 1 @OriginExtent = GEOMETRY::STGeomFromText(Extent, 0).STBuffer(@Distance) FROM OriginHeader WHERE OriginHeaderId = @OriginHeaderId
                        	INSERT INTO #StopsInOrginArea SELECT StopId FROM STOP WHERE PTNetworkId = @PTNetworkId AND @OriginExtent.STIntersects (Location) = 1		
                        	
                        	DECLARE @Period INT = (@ArrivalTime - @DepartureTime) / 100
                        	SELECT [StopId], [XCoord], [YCoord], [Code], [Name]  FROM [Stop]		
                        		WHERE	[PTNetworkId] = @PTNetworkId AND 
                        				[Suspend] = 0 AND 
                        				[Stop].[StopId] IN (SELECT StopId FROM #StopsInOrginArea) AND 
                        				[Stop].[StopId] IN (SELECT DISTINCT StopId FROM #Stops WHERE CNT >= @FrequencyPerHour Group By StopId Having Count(DISTINCT DepartureTime) >= @Period ) 
                        		ORDER BY [StopId]
                RETURN");

            // usp_GetRoadNetworkFeature returns the links of one road network, with Location
            // converted to text. The literal 'all' in @Extent returns every link. Any other value
            // is parsed as WKT with SRID 0, and only links whose geometry intersects that shape
            // are returned. This means @Extent must be either 'all' or valid WKT. Anything else
            // fails in STGeomFromText. The two branches list the speed columns in different
            // orders, so callers should read columns by name rather than by position.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, $@"{(DatabaseService.StoredProcedureExists(ConnectionString, "usp_GetRoadNetworkFeature") ? "ALTER" : "CREATE")} PROCEDURE [dbo].[usp_GetRoadNetworkFeature]	@RoadNetworkId int, @Extent nvarchar(MAX)
                AS
                BEGIN
                	IF(@Extent='all')
                	BEGIN		
                		SELECT	 [RoadNetworkId]		 ,[RoadFeatureId]       ,[Name]					,[RoadLinkId]
                				,[Code]					 ,[Direction]	        ,[AGradeSeparation]		,[BGradeSeparation]				
                				,[CarSpeed]  			 ,[ReverseCarSpeed]      
                				,[Car2]  			 ,[RevCar2]      
                				,[Car3]  			 ,[RevCar3]      
                				,[Car4]  			 ,[RevCar4]      
                				,[Car5]  			 ,[RevCar5]      
                				,[Car6]  			 ,[RevCar6]      
                				,[ReverseCycleSpeed]	 ,[ReverseWalkSpeed]    ,[CycleSpeed]			,[WalkSpeed]																																									
                				,Cast ([Location] As nvarchar(Max)) As Location
                		FROM	RoadNetworkFeature	WHERE RoadNetworkId = @RoadNetworkId 
                	END
                	ELSE
                	BEGIN		
                		DECLARE @GArea Geometry
                		SET @GArea = geometry::STGeomFromText(@Extent , 0) 
                	
                		SELECT		 [RoadNetworkId]		 ,[RoadFeatureId]       ,[Name]					,[RoadLinkId]
                				    ,[Code]					 ,[Direction]	        ,[AGradeSeparation]		,[BGradeSeparation]				
                					,[CarSpeed]  			 ,[ReverseCarSpeed]      
                					,[Car2]  			 ,[RevCar2]      
                					,[Car3]  			 ,[RevCar3]      
                					,[Car4]  			 ,[RevCar4]      
                					,[Car5]  			 ,[RevCar5]      
                					,[Car6]  			 ,[RevCar6]      
                				    ,[CycleSpeed]			 ,[WalkSpeed]			,[ReverseCycleSpeed]
                				    ,[ReverseWalkSpeed]      ,Cast ([Location] As nvarchar(Max)) As Location
                			FROM RoadNetworkFeature	WHERE RoadNetworkId = @RoadNetworkId And [Location].STIntersects(@GArea) = 1	
                	END
                END");
            // usp_GetTripHeaderIdByServiceFrequency returns trips whose route serves only frequent
            // stops. Stops come from fnFindStops in 'ByService' mode. A non-suspended stop is
            // approved when it has at least @Period rows with CNT >= @FrequencyPerHour. For each
            // route header, the number of approved RouteStop rows is compared with the number of
            // all its RouteStop rows in the network. Only routes where the two counts are equal
            // contribute their TripHeaderIds. For example, a route with 5 stops of which 4 are
            // approved is dropped. The single result column is what usp_GetTripTimes inserts into
            // its temp table.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, $@"{(DatabaseService.StoredProcedureExists(ConnectionString, "usp_GetTripHeaderIdByServiceFrequency") ? "ALTER" : "CREATE")} PROCEDURE [dbo].[usp_GetTripHeaderIdByServiceFrequency] 
			@PTNetworkId	INT, 
			@DepartureTime INT, 
			@ArrivalTime INT, 
			@WeekDay varchar(20),
			@VehicleTypes varchar(500),						
			@FrequencyPerHour INT,
			@Delimiter varchar(1)
            AS
            	CREATE TABLE #StopsInOrginArea(StopId INT, Primary KEY(StopId))
            	
            	CREATE TABLE #Stops(StopId INT, CNT INT )
            	CREATE CLUSTERED INDEX IX_StopId on #Stops (StopId)
            	
            	INSERT INTO  #Stops  
            		SELECT StopId,CNT FROM dbo.fnFindStops(	
            			@PTNetworkId, 						
            			@DepartureTime, 			
            			@ArrivalTime, 
            			@WeekDay,
            			@VehicleTypes,			
            			'ByService',			
            			@Delimiter)
            	
            	DECLARE @Period INT = (@ArrivalTime-@DepartureTime) / 100
            	CREATE TABLE #RouteHeaderAprrovedStops([RouteHeaderId] INT, [Cnt] INT )	
            	CREATE TABLE #RouteHeaderAllStops     ([RouteHeaderId] INT, [Cnt] INT )	
            	INSERT INTO  #RouteHeaderAprrovedStops
            		SELECT 	[RouteHeaderId],COUNT([StopId]) From [RouteStop]  WHERE [StopId] In (
            						SELECT [StopId] FROM [Stop]
            							WHERE [PTNetworkId] = @PTNetworkId AND [Suspend] = 0 AND [StopId] IN (
            							SELECT DISTINCT StopId FROM #Stops WHERE CNT >= @FrequencyPerHour	Group By StopId Having Count(*) >= @Period ))
            					Group by [RouteHeaderId]
            	INSERT INTO  #RouteHeaderAllStops
            		SELECT 	[RouteHeaderId],COUNT([StopId]) From [RouteStop]  WHERE	[PTNetworkId] = @PTNetworkId	Group by [RouteHeaderId]
            	SELECT DISTINCT [TripHeaderId] 
            		  FROM 
            			(	SELECT 	#RouteHeaderAprrovedStops.[RouteHeaderId] From #RouteHeaderAprrovedStops INNER JOIN #RouteHeaderAllStops ON 
            						#RouteHeaderAprrovedStops.[RouteHeaderId] = #RouteHeaderAllStops.RouteHeaderId AND
            						#RouteHeaderAprrovedStops.Cnt = #RouteHeaderAllStops.Cnt 
            				) As RS
            		  Inner JOIN [TripHeader] ON  [TripHeader].[PTNetworkId] = @PTNetworkId AND RS.[RouteHeaderId]=[TripHeader].[RouteHeaderId]		
            RETURN");
            // usp_GetStopsFrequency reports one frequency per active stop, taken from its weakest
            // time slot. It first takes the highest count per stop and departure slot, then the
            // lowest of those per stop. For example, slots 0700:4, 0800:6 and 0900:3 report 3. A
            // stop appears only if it has at least @Period distinct departure slots. With a 0700
            // to 1000 window, that stop needs all three slots.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, $@"{(DatabaseService.StoredProcedureExists(ConnectionString, "usp_GetStopsFrequency") ? "ALTER" : "CREATE")} PROCEDURE [dbo].[usp_GetStopsFrequency] 
			@PTNetworkId	INT, 
			@DepartureTime INT, 
			@ArrivalTime INT, 
			@WeekDay varchar(20),
			@VehicleTypes varchar(500),			
			@FrequencyType varchar(20),
			@Delimiter varchar(1)
            AS		
            	CREATE TABLE #Stops(StopId INT, Frequency INT, DepartureTime INT )
            	CREATE CLUSTERED INDEX IX_StopId on #Stops (StopId)	
            
            	INSERT INTO  #Stops  
            		SELECT StopId,CNT,DepartureTime FROM dbo.fnFindStops(	
            			@PTNetworkId, 						
            			@DepartureTime, 			
            			@ArrivalTime, 
            			@WeekDay,
            			@VehicleTypes,			
            			@FrequencyType,			
            			@Delimiter)
            
            	DECLARE @Period INT = (@ArrivalTime - @DepartureTime) / 100
            	
            	SELECT [Stop].[StopId], StopFrequency.Frequency, [XCoord], [YCoord], [Code], [Name]  
            		FROM [Stop] INNER JOIN 
            			(SELECT [StopId], Min(Frequency) As Frequency From  (SELECT [StopId], Max(Frequency) As Frequency From  #Stops Group By [StopId],DepartureTime) As FrequencyPerHour Group By [StopId]) As StopFrequency 
            					On [Stop].StopId = [StopFrequency].StopId	
            			AND [Stop].PTNetworkId = @PTNetworkId AND [Stop].[Suspend] = 0 
            			AND [Stop].[StopId] IN (SELECT DISTINCT StopId FROM #Stops Group By StopId Having Count(DISTINCT DepartureTime) >= @Period )
            RETURN");

            // usp_GetTripTimes returns the TripTime rows usable for routing. It starts from the
            // trips valid on @WeekDay. When @HasStopFrequency is 1, it keeps only the trips
            // returned by usp_GetTripHeaderIdByServiceFrequency, which is created earlier in this
            // method. Trips whose service, route header or trip header is suspended are then
            // removed. An @ArrivalTime of -1 turns off the time window. Otherwise both arrival and
            // departure must fall within [@DepartureTime, @ArrivalTime]. A @VehicleTypes value of
            // 'All' skips the vehicle filter.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, $@"{(DatabaseService.StoredProcedureExists(ConnectionString, "usp_GetTripTimes") ? "ALTER" : "CREATE")} PROCEDURE [dbo].[usp_GetTripTimes] 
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
            END");
            // usp_FindClosestFeature returns the single road link of a network nearest to a WKT
            // point (SRID 0), together with its distance. Only links within @Distance are
            // considered, so a point farther than that from every link gives an empty result
            // rather than the nearest link. Ties at the same distance return whichever row the
            // ordering yields first.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, $@"{(DatabaseService.StoredProcedureExists(ConnectionString, "usp_FindClosestFeature") ? "ALTER" : "CREATE")} PROCEDURE [dbo].[usp_FindClosestFeature] 
			@RoadNetworkId	INT, 
			@Point			NVARCHAR(500),			
			@Distance		INT
			
            AS	
            	Declare @PointGeometry Geometry	
            	Set @PointGeometry = Geometry::STGeomFromText(@Point, 0)		
            	Select Top 1 RoadFeatureId, LocationString As LocationString, Location.STDistance(@Point) As Distance from RoadNetworkFeature 
            			Where RoadNetworkId = @RoadNetworkId AND @PointGeometry.STDistance(Location)<= @Distance order by @PointGeometry.STDistance(Location)
            RETURN");
            // usp_FindNeighboursRoadLinkIds lists the links that touch either end of one road
            // link. The link's bounding envelope is a cheap first filter, and the exact test is
            // intersection with its start or end point. MainLinkOrientation says which end of the
            // given link was touched. SecondLinkOrientation is 0 when the neighbour's own start
            // point is at that end, and 1 otherwise. The link itself is excluded. UNION removes
            // duplicate rows but keeps a neighbour that touches both ends, once for each end.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, $@"{(DatabaseService.StoredProcedureExists(ConnectionString, "usp_FindNeighboursRoadLinkIds") ? "ALTER" : "CREATE")} PROCEDURE [dbo].[usp_FindNeighboursRoadLinkIds]	@RoadNetworkId int, @RoadFeatureId int
                AS
                	DECLARE @Location geometry	
                	DECLARE @Envelope geometry
                
                	SELECT @Location = location FROM [RoadNetworkFeature]    WHERE    RoadNetworkId = @RoadNetworkId and RoadFeatureId = @RoadFeatureId
                	
                	SELECT @Envelope = @Location.STEnvelope()
                
                	--0 -> A 	--1 -> B
                 SELECT 0 As MainLinkOrientation, RoadLinkId, ShortRoadLinkId, LocationString, Case When Location.STStartPoint().STIntersects(@Location.STStartPoint()) = 1 THEN 0 ELSE 1 END  AS SecondLinkOrientation 
                		FROM [RoadNetworkFeature]  
                		WHERE RoadNetworkId = @RoadNetworkId AND  RoadFeatureId != @RoadFeatureId AND @Envelope.STIntersects(Location) = 1 AND  Location.STIntersects(@Location.STStartPoint()) = 1 
                	UNION
                 SELECT 1 As MainLinkOrientation, RoadLinkId, ShortRoadLinkId, LocationString, Case When Location.STStartPoint().STIntersects(@Location.STEndPoint()) = 1   THEN 0 ELSE 1 END  AS SecondLinkOrientation 
                		FROM [RoadNetworkFeature]  
                		WHERE RoadNetworkId = @RoadNetworkId AND  RoadFeatureId != @RoadFeatureId AND @Envelope.STIntersects(Location) = 1 AND  Location.STIntersects(@Location.STEndPoint()) = 1
                RETURN");
            // usp_ServiceFrequencyPerStops gives average departures per hour for each route and
            // stop. Only trip times lying wholly inside the window, of the listed vehicle types,
            // on trips valid for @WeekDay are counted, grouped by route header and stop. Suspended
            // stops are dropped. The duration converts HHMM to minutes: for 0745 to 1030 it is
            // (630 - 465) / 60 = 2.75 hours. So 11 departures averages 4.00. A window whose ends
            // are equal gives a zero duration and a divide-by-zero error.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, $@"{(DatabaseService.StoredProcedureExists(ConnectionString, "usp_ServiceFrequencyPerStops") ? "ALTER" : "CREATE")} PROCEDURE [dbo].[usp_ServiceFrequencyPerStops](
			@PTNetworkId	Int, 			
			@DepartureTime	Int, 
			@ArrivalTime	Int, 
			@WeekDay		varchar(20),
			@VehicleTypes	varchar(500),						
			@Delimiter		varchar(1)) 

            AS 
            BEGIN				
            	DECLARE @VehicleTypesTable TABLE (VehicleTypeId Int, Primary KEY(VehicleTypeId))
            	INSERT IntO @VehicleTypesTable SELECT SplitText FROM dbo.fnSplit(@VehicleTypes   ,@Delimiter)
            	
            	DECLARE @TripHeadersTable  TABLE(TripHeaderId Int, RouteHeaderId Int,  Primary KEY(TripHeaderId))	
            	INSERT IntO @TripHeadersTable 
            		SELECT [TripHeaderId], [RouteHeaderId]  FROM dbo.fnFindTripHeaders(@PTNetworkId, @WeekDay)			
            	
            	DECLARE @TripTimeStopIdAndTripHeaderId  TABLE(StopId Int, TripHeaderId Int)	--TripTimeStopIdAndTripHeaderId
            
            	DECLARE @RouteHeaderFrequencyByDepartureTime TABLE (RouteHeaderId	Int, StopId	Int, DepartureTime Int, Cnt Int,	Primary KEY(RouteHeaderId, StopId, DepartureTime))
            
            	INSERT IntO @TripTimeStopIdAndTripHeaderId 
            		SELECT StopId, TripHeaderId FROM TripTime WHERE PTNetworkId  =  @PTNetworkId 
            					AND ArrivalTime   <= @ArrivalTime AND  ArrivalTime   >= @DepartureTime   
            					AND	DepartureTime <= @ArrivalTime AND  DepartureTime >= @DepartureTime  
            					AND VehicleType   IN	(SELECT  VehicleTypeId FROM  @VehicleTypesTable)
            					AND TripHeaderId  IN	(SELECT  TripHeaderId  FROM  @TripHeadersTable)						
            		
            	INSERT IntO @RouteHeaderFrequencyByDepartureTime
            		SELECT		TripHeadersTable.RouteHeaderId, TripTimeStopIdAndTripHeaderId.StopId, @DepartureTime, COUNT(TripHeadersTable.RouteHeaderId)
            			FROM	@TripTimeStopIdAndTripHeaderId	AS TripTimeStopIdAndTripHeaderId	INNER JOIN 
            					@TripHeadersTable				AS TripHeadersTable ON TripTimeStopIdAndTripHeaderId.TripHeaderId = TripHeadersTable.TripHeaderId								
            		GROUP BY TripTimeStopIdAndTripHeaderId.StopId, TripHeadersTable.RouteHeaderId		
            
            	DELETE From @RouteHeaderFrequencyByDepartureTime WHERE [StopId] In (SELECT [StopId] FROM [Stop] WHERE  [PTNetworkId] = @PTNetworkId AND [Suspend] = 1)	 		 	
            
            	Declare @Duration Decimal(10,2)
            	SET @Duration = convert( decimal(10, 2) , (((@ArrivalTime / 100) * 60 + (@ArrivalTime % 100)) - ((@DepartureTime / 100) * 60 + (@DepartureTime % 100)) ) /60.0)	
            
            	--SELECT RouteHeaderId, StopId,  convert(decimal(10, 2), Sum(Cnt) / @Duration) As Average		FROM @RouteHeaderFrequencyByDepartureTime GROUP BY RouteHeaderId, StopId
            
            	SELECT Stop.Code, RHF.RouteHeaderId, Number, OperatorId, RHF.Average, RouteHeader.DirectionName FROM 
            					(SELECT ServiceId, OperatorId, HeadSign, Number																				FROM Service WHERE PTNetworkId = @PTNetworkId) AS Service		INNER JOIN 
            					(SELECT DISTINCT RouteHeaderId, ServiceId, Name  as DirectionName									FROM RouteHeader INNER JOIN RouteDirection ON RouteHeader.PTNetworkId = RouteDirection.PTNetworkId AND RouteHeader.RouteDirectionId = RouteDirection.RouteDirectionId  WHERE RouteHeader.PTNetworkId = @PTNetworkId) AS RouteHeader ON Service.ServiceId = RouteHeader.ServiceId 		INNER JOIN 
            					(SELECT RouteHeaderId, StopId,  convert(decimal(10, 2), Sum(Cnt) / @Duration) As Average	FROM @RouteHeaderFrequencyByDepartureTime GROUP BY RouteHeaderId, StopId) AS RHF ON RHF.RouteHeaderId = RouteHeader.RouteHeaderId INNER JOIN
            					(SELECT StopId, Code																										FROM Stop WHERE PTNetworkId = @PTNetworkId) AS Stop ON RHF.StopId = Stop.StopId
            	Order by  Stop.Code		    
            END");
            // usp_GetPTALStopsFrequency counts trip-time rows per stop, route header, direction
            // name and service. Only trips valid on @WeekDay, of the listed vehicle types, with
            // both times in [@BeginTime, @EndTime] are counted, and only at stops intersecting the
            // WKT @Extent. @EndTime comes before @BeginTime in the parameter list, so callers
            // passing values by position must follow that order. VehicleType is the smallest
            // trip-header type in each group.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, $@"{(DatabaseService.StoredProcedureExists(ConnectionString, "usp_GetPTALStopsFrequency") ? "ALTER" : "CREATE")} PROCEDURE [dbo].[usp_GetPTALStopsFrequency] 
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
            			 JOIN dbo.RouteHeader ON RouteHeader.PTNetworkId = TripHeader.PTNetworkId AND RouteHeader.RouteHeaderId = TripHeader.RouteHeaderId
            			 JOIN dbo.RouteDirection ON RouteDirection.PTNetworkId = RouteHeader.PTNetworkId AND RouteDirection.RouteDirectionId = RouteHeader.RouteDirectionId
            			 WHERE TripHeader.PTNetworkId = @PTNetworkId 
            			 	AND ArrivalTime   <= @EndTime  AND ArrivalTime   >= @BeginTime  AND 
            			 		DepartureTime <= @EndTime  AND DepartureTime >= @BeginTime  
            			 	AND TripTime.VehicleType  IN(SELECT  VehicleTypeId FROM  @VehicleTypesTable)
            			 	AND TripTime.TripHeaderId IN(SELECT  TripHeaderId  FROM  @TripHeadersTable)	
            				AND @GArea.STIntersects(STOP.Location) = 1
            			 GROUP BY RouteHeader.RouteHeaderId, TripTime.StopId,dbo.RouteDirection.Name,  ServiceId	
            			 ORDER BY TripTime.StopId
            RETURN");
            // usp_CleanUpDB empties the result, location and road-link tables, leaving their
            // definitions in place. TripTime, Origin, Destination, RoadNetworkFeatureRestriction
            // and Result are truncated. RoadNetworkFeature is emptied with DELETE instead. Header
            // tables such as OriginHeader and RoadNetwork are not touched, so their rows remain
            // after the child rows are gone.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, $@"{(DatabaseService.StoredProcedureExists(ConnectionString, "usp_CleanUpDB") ? "ALTER" : "CREATE")} PROCEDURE [dbo].[usp_CleanUpDB]
                AS				
                	Truncate Table TripTime
                	Truncate Table Origin
                	Truncate Table Destination
                	Truncate Table RoadNetworkFeatureRestriction			
                	Delete From RoadNetworkFeature
                	Truncate Table Result			
                
                RETURN");
            // usp_DeletePTNetwork removes one public transport network. When PTNetwork holds a
            // single distinct network id, TripTime is truncated outright. Otherwise only that
            // network's rows are deleted and all TripTime indexes are rebuilt. Child tables are
            // cleared before the PTNetwork row itself. The fare, DRT and accessibility tables
            // filled by usp_ImportPROD are not cleared here.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, $@"{(DatabaseService.StoredProcedureExists(ConnectionString, "usp_DeletePTNetwork") ? "ALTER" : "CREATE")} PROCEDURE [dbo].[usp_DeletePTNetwork] @PTNetworkId int
                AS				
                	If (SELECT COUNT(Distinct PTNetworkId) FROM PTNetwork)=1 
                	BEGIN 
                		TRUNCATE TABLE TripTime 		
                	END
                	ELSE
                	BEGIN		
                		Delete TripTime Where PTNetworkId= @PTNetworkId
                		ALTER INDEX ALL ON TripTime REBUILD
                	END
                	
                	Delete TripHeader Where PTNetworkId= @PTNetworkId
                	Delete RouteStop Where PTNetworkId= @PTNetworkId
                	Delete [Stop] Where PTNetworkId= @PTNetworkId	
                	Delete [Service] Where PTNetworkId= @PTNetworkId			
                	Delete RouteHeader Where PTNetworkId= @PTNetworkId
                	Delete RouteDirection Where PTNetworkId= @PTNetworkId				
                	Delete From PTNetwork Where PTNetworkId= @PTNetworkId				
                RETURN");
            // usp_RebuildSpatialIndex drops and recreates the geom_sidx spatial index on the child
            // table of a header table. fnGetEnvelope gives the data bounds, and 10 is added to
            // both maxima to form the grid's BOUNDING_BOX. For example, bounds 100,200 to 500,600
            // become '100.000000,200.000000,510.000000,610.000000'. If any bound is 0, including
            // when there is no data, the old index is left as it is. STR with 6 decimals keeps the
            // numbers in plain notation inside the dynamic SQL.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, $@"{(DatabaseService.StoredProcedureExists(ConnectionString, "usp_RebuildSpatialIndex") ? "ALTER" : "CREATE")} PROCEDURE [dbo].[usp_RebuildSpatialIndex] (@ParentTableName nvarchar(100))			
                AS
                BEGIN	
                	Declare @ChildTableName nvarchar(100)
                	Select @ChildTableName = 
                			case @ParentTableName 
                				When 'OriginHeader'			then		'Origin'				
                				When 'DestinationHeader'	then		'Destination'			
                				When 'PTNetwork'			then		'Stop'					
                				When 'RoadNetwork'			then		'RoadNetworkFeature'	
                				When 'ResultHeader'			then		'Result'	
                			    when 'CensusHeaders'		    then         'Census'					
                	End
                	
                	Declare @MinX float,@MinY float, @MaxX float, @MaxY float
                	select @MinX = MinX,@MinY = MinY, @MaxX  = MaxX + 10 , @MaxY = MaxY + 10 from [fnGetEnvelope](@ParentTableName)
                	--select @MinX,@MinY,@MaxX,@MaxY
                	IF (@MinX <> 0  AND @MinY <> 0 AND @MaxX <> 0 AND @MaxY <> 0) 
                	BEGIN
                		Declare @BoundingBox nvarchar(200) = LTRIM(STR(@MinX, 38, 6)) + ',' + LTRIM(STR(@MinY, 38, 6)) + ',' + LTRIM(STR(@MaxX, 38, 6)) + ',' + LTRIM(STR(@MaxY, 38, 6))
                		Exec('IF  EXISTS (SELECT * FROM sys.indexes WHERE object_id = OBJECT_ID(N''[dbo].['+@ChildTableName+']'') AND name = N''geom_sidx'') DROP INDEX [geom_sidx] ON [dbo].['+@ChildTableName+']')	
                		Exec('
                			CREATE SPATIAL INDEX [geom_sidx] ON ['+@ChildTableName+'] ( 	[Location]	)USING  GEOMETRY_GRID 
                			WITH (
                			BOUNDING_BOX =(' + @BoundingBox +'), GRIDS =(LEVEL_1 = LOW,LEVEL_2 = LOW,LEVEL_3 = MEDIUM,LEVEL_4 = HIGH), 
                					CELLS_PER_OBJECT = 16, PAD_INDEX  = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]')
                	END
                END");
            // usp_FindOriginsInCensusArea pairs each census area of one census header with every
            // origin of one origin header that its geometry intersects. An origin lying inside
            // several areas appears once per area, and origins in no area are left out.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, $@"{(DatabaseService.StoredProcedureExists(ConnectionString, "usp_FindOriginsInCensusArea") ? "ALTER" : "CREATE")} PROCEDURE [dbo].[usp_FindOriginsInCensusArea]	@CensusHeaderId int, @OriginHeaderId int
                AS
                	
                	SELECT Census.CensusId, Origin.OriginId
                	From Census , Origin  where Census.CensusHeaderId=@CensusHeaderId and Origin.OriginHeaderId=@OriginHeaderId and Census.Location.STIntersects (Origin.Location) = 1			
                	
                RETURN");
            // usp_ShrinkDB switches a database to SIMPLE recovery, then shrinks its data and log
            // files to 1 MB. The file sizes are read from sys.master_files in 8 KB pages and
            // converted to MB: 25600 pages × 8 / 1024 = 200. A file is shrunk only if it is larger
            // than 1 MB. The log file's name is taken to be the physical name plus '_Log'. Names
            // are wrapped with QUOTENAME before they go into the dynamic SQL.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, $@"{(DatabaseService.StoredProcedureExists(ConnectionString, "usp_ShrinkDB") ? "ALTER" : "CREATE")} PROCEDURE [dbo].[usp_ShrinkDB]  (@DatabaseName nvarchar(100),@PhysicalDatabaseName nvarchar(100)	)
                AS
                	Declare @LogicalName nvarchar (100) = @PhysicalDatabaseName + '_Log'
                	Declare @LogicalSize nvarchar(30) 
                	Declare @PhysicalSize nvarchar(30) 
                	
                	SELECT Top 1 @PhysicalSize = (size*8)/1024  FROM sys.master_files WHERE Name = @PhysicalDatabaseName
                	SELECT Top 1 @LogicalSize  = (size*8)/1024  FROM sys.master_files WHERE Name = @LogicalName	
                	
                	Declare @QuotedDatabaseName nvarchar(258) = QUOTENAME(@DatabaseName)
                	Declare @QuotedLogicalName nvarchar(258) = QUOTENAME(@LogicalName)
                	Declare @QuotedPhysicalName nvarchar(258) = QUOTENAME(@PhysicalDatabaseName)
                	Exec ('	ALTER DATABASE ' + @QuotedDatabaseName + ' SET RECOVERY SIMPLE;		
                			IF ' + @PhysicalSize + ' > 1 BEGIN DBCC SHRINKFILE (' + @QuotedPhysicalName + ', 1); END 
                			IF ' + @LogicalSize  + ' > 1 BEGIN DBCC SHRINKFILE (' + @QuotedLogicalName  + ', 1); END ')
                RETURN");
            // usp_ValidateFeatures repairs invalid geometries in one container table over a range
            // of local ids. The table name maps to its parent-id and local-id columns. Rows whose
            // id lies in [@StartIndex, @EndIndex], whose parent matches @ParentId or is -1, and
            // whose Location fails STIsValid are updated with MakeValid. This lets a caller
            // process a large table in slices. The ints are turned into text before being placed
            // in the dynamic SQL. Any table name outside the five listed leaves both column names
            // NULL.
            _dbQueryExecutorService.ExecuteNonQueryTransactional(ConnectionString, $@"{(DatabaseService.StoredProcedureExists(ConnectionString, "usp_ValidateFeatures") ? "ALTER" : "CREATE")} PROCEDURE [dbo].[usp_ValidateFeatures]	
            	@ParentId		int,
            	@ContainerTableName varchar(50),
            	@StartIndex		int,
            	@EndIndex		int
                AS
                BEGIN
                	DECLARE @ParentIdColumnName varchar(50)
                	Select @ParentIdColumnName = 
                			case @ContainerTableName 
                				When 'Origin'				then	'OriginHeaderId'
                				When 'Destination'			then	'DestinationHeaderId'
                				When 'Stop'					then	'PTNetworkId'
                				When 'RoadNetworkFeature'	then	'RoadNetworkId'
                				When 'Result'				then	'ResultHeaderId'
                	End
                	DECLARE @LocalIdColumnName varchar(50)
                	Select @LocalIdColumnName = 
                			case @ContainerTableName 
                				When 'Origin'				then	'OriginId'
                				When 'Destination'			then	'DestinationId'
                				When 'Stop'					then	'StopId'
                				When 'RoadNetworkFeature'	then	'RoadFeatureId'
                				When 'Result'				then	'ResultId'
                				
                	End
                	
                	DECLARE @StartIndexText varchar(11) = @StartIndex, @EndIndexText varchar(11) = @EndIndex, @ParentIdText varchar(11) = @ParentId
                	EXEC('UPDATE '+ @ContainerTableName +' SET [Location] = [Location].MakeValid() 
                					WHERE ('+ @LocalIdColumnName +' >= '+ @StartIndexText +' AND '+ @LocalIdColumnName +' <= '+ @EndIndexText +') AND ('+ @ParentIdColumnName +' = '+ @ParentIdText +' Or '+ @ParentIdColumnName +' = -1) AND [Location].STIsValid() = 0') ;
                END");
        }
        #endregion MigrateStoredProcedures        
    }
}
