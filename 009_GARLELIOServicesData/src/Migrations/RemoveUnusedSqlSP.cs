using System;
using System.Data.Entity.Migrations;

namespace GARLELIO.Services.Data.Migrations
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.4.4")]
    public sealed class RemoveUnusedSqlSP : DbMigration, System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata
    {
        private const string fnFindStopsPath = "TRACC.Services.Data.SqlResources._202211091051506_MinStopFrequency.fnFindStops.sql";
        private const string usp_GetTripTimesPath = "TRACC.Services.Data.SqlResources._202211091051506_MinStopFrequency.usp_GetTripTimes.sql";

        private readonly System.Resources.ResourceManager Resources = new System.Resources.ResourceManager(typeof(RemoveUnusedSqlSP));

        public override void Up()
        {
            DropStoredProcedure("usp_ImportPROD");
            DropStoredProcedure("usp_GetTripTimes");
            DropStoredProcedure("usp_GetLAStops");
            DropStoredProcedure("usp_GetStopsFrequency");
            DropStoredProcedure("usp_GetPTALStopsFrequency");
            Sql(@"DROP FUNCTION fnFindStops");
            Sql(@"DROP FUNCTION fnFindTripHeaders");

        }
        
        public override void Down()
        {
            Sql(@"CREATE PROCEDURE [dbo].[usp_ImportPROD] (@DataBaseName nvarchar(50), @Type nvarchar(20), @Ids Nvarchar(Max), @Delimiter nchar(1))	
AS
Begin
	DECLARE @Id nvarchar(6)	
	DECLARE IdCursor CURSOR FOR Select SplitText from  dbo.fnSplit(@Ids,@Delimiter)	
	OPEN IdCursor FETCH NEXT FROM IdCursor INTO @Id	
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
			EXEC(' Insert into RoadNetwork			Select [Name]		,[Description]      ,[Path]		 ,[Extent]		,[CreatedOn] From [' +@DataBaseName +']..RoadNetwork Where RoadNetworkId=' + @Id )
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
																	,[SecondLinkEffectedHead]									From [' +@DataBaseName +']..RoadNetworkFeatureRestriction Where RoadNetworkId=' + @Id)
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
	EXEC	(' [dbo].[usp_RebuildSpatialIndex] @ParentTableName = '+ @ParentTableName );
	                    		
    return
End");
        Sql(@"CREATE FUNCTION [dbo].[fnFindTripHeaders](
			@PTNetworkId	INT, 			
			@WeekDay varchar(20)) 
            RETURNS
            @table TABLE
            (
                [TripHeaderId] INT, 
            	[RouteHeaderId] INT	
            )
            AS 
            BEGIN				
            	INSERT INTO @table
            		SELECT [TripHeaderId], [RouteHeaderId]  FROM [TripHeader] WHERE PTNetworkId=@PTNetworkId AND			
            			(@WeekDay != 'Monday'		OR  [Monday]    = '1') AND
            			(@WeekDay != 'Tuesday'		OR	[Tuesday]   = '1') AND
            			(@WeekDay != 'Wednesday'	OR	[Wednesday] = '1') AND
            			(@WeekDay != 'Thursday'		OR	[Thursday]  = '1') AND
            			(@WeekDay != 'Friday'		OR	[Friday]    = '1') AND
            			(@WeekDay != 'Saturday'		OR	[Saturday]  = '1') AND
            			(@WeekDay != 'Sunday'		OR	[Sunday]    = '1')
            
            	DELETE From @table WHERE [TripHeaderId] In
            			(SELECT TripHeader.TripHeaderId FROM 
            					[TripHeader] INNER JOIN 
            					[RouteHeader] ON [TripHeader].PTNetworkId =  [RouteHeader].PTNetworkId AND [TripHeader].RouteHeaderId = [RouteHeader].RouteHeaderId INNER JOIN
            					[Service]	  ON [RouteHeader].PTNetworkId = [Service].PTNetworkId     AND [RouteHeader].ServiceId =    [Service].ServiceId
            		     WHERE  [Service].PTNetworkId = @PTNetworkId AND ([Service].Suspend = 1 OR [RouteHeader].Suspend = 1 OR [TripHeader].Suspend = 1))
                RETURN
            END");
            SqlResource(fnFindStopsPath);
            Sql(@"CREATE PROCEDURE [dbo].[usp_GetPTALStopsFrequency] 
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
            Sql(@"CREATE PROCEDURE [dbo].[usp_GetStopsFrequency] 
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
            Sql(@"CREATE PROCEDURE [dbo].[usp_GetLAStops] 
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
            Sql(@"CREATE PROCEDURE [dbo].[usp_GetTripTimes] 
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
            SqlResource(usp_GetTripTimesPath);

        }
        
        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Id
        {
            get { return "202302171555502_RemoveUnusedSqlSP"; }
        }
        
        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
    }
}
