/*
 * T-SQL bodies for scalar and table-valued database functions, each held as a string constant that
 * starts at the FUNCTION keyword with no CREATE or ALTER verb, so it is not a complete statement
 * on its own. fnFindStops calls dbo.fnSplit and dbo.fnFindTripHeaders, so those two must already
 * exist in the database when it runs. Two constants carry the Obsolete attribute, which needs the
 * System namespace.
 */
using System;

namespace GARLELIO.Services.Data.Migrations.RawScripts
{
    /// <summary>
    /// Holds only constant strings and no state, so the values can be read in any order.
    /// </summary>
    internal class FunctionsScripts
    {
        public const string fnHasTurnRestrictions = @"FUNCTION [dbo].[fnHasTurnRestrictions]
                (
                    @RoadNetworkId		int,
                	@RoadFeatureId		int,
                	@Instruction		int
                )
                RETURNS tinyint 
                AS
                BEGIN	
                	IF NOT EXISTS(	SELECT * FROM [RoadNetworkFeatureRestriction]   WHERE (RoadNetworkId = @RoadNetworkId AND RoadFeatureId = @RoadFeatureId AND Instruction <> @Instruction) )
                	BEGIN
                		RETURN 0
                	END
                	RETURN 1    
                END";


        #region Public methods TripHeader       

        [Obsolete("The function is removed from SQL engine")]
        public const string fnFindTripHeaders = @"FUNCTION [dbo].[fnFindTripHeaders](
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
            END";

        #endregion

        #region Public methods Stops
        [Obsolete("The function is removed from SQL engine")]
        public const string fnFindStops = @"FUNCTION [dbo].[fnFindStops](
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
            END";

        #endregion

        public const string fnSplit = @"FUNCTION [dbo].[fnSplit](@text  nvarchar(Max), @Delimiter nchar(1)) 
                RETURNS
                @table TABLE
                (
                    [Index] int Identity(0,1),
                    [SplitText] nvarchar(Max)
                )
                AS 
                BEGIN
                    declare @current varchar(Max)
                    declare @endIndex int
                    declare @textlength int
                    declare @startIndex int
                 
                    set @startIndex = 1 
                    if(@text is not null)
                    begin
                        set @textlength = datalength(@text)
                 
                        while(1 = 1)
                        begin
                            set @endIndex = charindex(@Delimiter, @text, @startIndex)
                 
                            if(@endIndex != 0)
                            begin
                                set @current = substring(@text,@startIndex, @endIndex - @startIndex)
                                Insert Into @table ([SplitText]) values(@current)
                                set @startIndex = @endIndex + 1   
                            end
                            else
                            begin
                                set @current = substring(@text, @startIndex, datalength(@text)-@startIndex+1)
                                Insert Into @table ([SplitText]) values(@current)
                                break
                            end
                        end 
                    end 
                    return
                END";

        /// <summary>
        /// Each WHERE compares the parameter to a fixed name, so only the matching table
        /// contributes rows. UNION drops duplicate Extent texts. Each extent is parsed as
        /// well-known text with SRID 0, made valid and reduced to its bounding rectangle, whose
        /// points 1 and 3 are opposite corners. Taking min and max over all corners gives one box
        /// covering every row. Envelopes (0,0)-(10,5) and (4,-2)-(12,3) give MinX 0, MinY -2, MaxX
        /// 12 and MaxY 5. An unknown name still inserts one row, with all four values null, because
        /// the aggregates run over no rows.
        /// </summary>
        public const string fnGetEnvelope = @"FUNCTION [dbo].[fnGetEnvelope](@ParentTableName nvarchar(100))
                RETURNS
                @table TABLE
                (
                	[MinX] float, 
                	[MinY] float, 
                	[MaxX] float, 
                	[MaxY] float
                    
                )
                AS 
                BEGIN
                
                	WITH envelope_viewy as 
                	  (
                		SELECT  geometry::STGeomFromText(Extent,0).MakeValid().STEnvelope() as envelope from 
                		(
                			SELECT  Extent FROM RoadNetwork			WHERE   @ParentTableName = 'RoadNetwork'				UNION
                			SELECT  Extent FROM OriginHeader		WHERE   @ParentTableName = 'OriginHeader'				UNION
                			SELECT  Extent FROM DestinationHeader	WHERE   @ParentTableName = 'DestinationHeader'			UNION
                			SELECT  Extent FROM PTNetwork			WHERE   @ParentTableName = 'PTNetwork'					UNION
                			SELECT  Extent FROM ResultHeader		WHERE   @ParentTableName = 'ResultHeader'				UNION
                			SELECT  Extent FROM CensusHeaders		WHERE   @ParentTableName = 'CensusHeaders'		
                				
                			
                		) as a
                	  ),
                	  corner_viewy as 
                	  (
                		SELECT envelope.STPointN(1) as point FROM envelope_viewy  union all 
                		SELECT envelope.STPointN(3) FROM envelope_viewy
                	  )	  
                	  Insert Into @table(MinX, MinY, MaxX, MaxY)
                			SELECT min(point.STX) , min(point.STY) , max(point.STX) , max(point.STY) FROM corner_viewy			
                
                    return
                END";
    }
}
